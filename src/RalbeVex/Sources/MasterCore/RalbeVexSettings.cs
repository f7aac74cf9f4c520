using System;
using System.IO;

namespace RalbeVex
{
	public static class RalbeVexSettings
	{
		/// <summary>When the game's assembly was built (UTC).</summary>
		public static string GetBuildTime ()
		{
			// a player built into one file has no assembly location: its executable was built with it
			string path = typeof(RalbeVexSettings).Assembly.Location;
			// This is the file's last write time, so copying or touching the file after the build
			// changes it.
			return File.GetLastWriteTimeUtc (path != "" ? path : Environment.ProcessPath).ToString ("yyyy-MM-dd HH:mm:ss") + " UTC";
		}
	}
}
