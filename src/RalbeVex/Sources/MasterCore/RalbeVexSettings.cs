using System.IO;

namespace RalbeVex
{
	public static class RalbeVexSettings
	{
		/// <summary>When the game's assembly was built (UTC).</summary>
		public static string GetBuildTime ()
		{
			return File.GetLastWriteTimeUtc (typeof(RalbeVexSettings).Assembly.Location).ToString ("yyyy-MM-dd HH:mm:ss") + " UTC";
		}
	}
}
