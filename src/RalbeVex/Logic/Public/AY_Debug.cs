/*
 * Holds a single on/off switch for the SDK's log output: ordinary, warning and formatted messages
 * are printed only while it is on, and errors are always printed.
 */
using UnityEngine;

namespace RalbeVex.Public
{
	/// <summary>The SDK's log: Log/LogWarning/LogFormat only while logging is on (backdoor "debuglog"), errors always.</summary>
	public static class AY_Debug
	{
		private static bool logEnable = false;

		public static void SetLogEnable(bool enable)
		{
			logEnable = enable;
		}

		public static void Log(object message)
		{
			if (logEnable) Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			// Warnings go out through Debug.Log with a text prefix, not at warning level.
			if (logEnable) Debug.Log("Warning: " + message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			if (logEnable) Debug.Log(string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Debug.LogError(message);
		}
	}
}
