using UnityEngine;
using System.IO;

namespace RalbeVex
{
	/// <summary>Read-only data from Resources; the saved files under Application.persistentDataPath.</summary>
	public static class AY_File
	{
		public static string ReadFromResources (string path)
		{
			TextAsset asset = Resources.Load<TextAsset> (path);
			return asset != null ? asset.text : null;
		}

		public static string ReadFromFile (string path)
		{
			string fullPath = GetFullPath (path);
			return File.Exists (fullPath) ? File.ReadAllText (fullPath) : null;
		}

		/// <summary>safeWrite: write beside, then replace, so a cut-off write leaves the old file.</summary>
		public static void WriteToFile (string path, string content, bool safeWrite = true)
		{
			string fullPath = GetFullPath (path);
			Directory.CreateDirectory (Path.GetDirectoryName (fullPath));
			if (safeWrite) {
				File.WriteAllText (fullPath + ".tmp", content);
				File.Move (fullPath + ".tmp", fullPath, true);
			} else {
				File.WriteAllText (fullPath, content);
			}
		}

		private static string GetFullPath (string path)
		{
			return Path.Combine (Application.persistentDataPath, path.TrimStart ('/'));
		}
	}
}
