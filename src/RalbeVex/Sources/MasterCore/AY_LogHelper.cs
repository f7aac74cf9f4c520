using UnityEngine;

namespace RalbeVex
{
	/// <summary>The backdoor's answers (getdata): printed to the log.</summary>
	public static class AY_LogHelper
	{
		public static void AddLog (string log)
		{
			Debug.Log ("[AY_LogHelper] " + log);
		}
	}
}
