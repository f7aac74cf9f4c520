/*
 * Carries the answers of native alert dialogs back to C# callbacks. A single object, created on
 * first use and kept across scene loads, lends its name as the message receiver. AddAction files a
 * one-shot callback under a dialog id, and OnAlertDialogResult parses "id|status" to run it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalbeVex.Private
{
	/// <summary>
	/// Receives the native alerts' answers: the plugin calls UnitySendMessage(unityReceiver, "OnAlertDialogResult", "id|status")
	/// and the action registered for that id runs.
	/// </summary>
	public class AY_DialogHelper : MonoBehaviour
	{
		private static AY_DialogHelper instance = null;
		private Dictionary<string, Action<int>> actions = new Dictionary<string, Action<int>> ();

		public static string unityReceiver {
			get {
				return GetInstance ().gameObject.name;
			}
		}

		public static void AddAction (string dialogId, Action<int> action)
		{
			// Registering an id again replaces its earlier action.
			GetInstance ().actions [dialogId] = action;
		}

		private static AY_DialogHelper GetInstance ()
		{
			if (!instance) {
				GameObject go = new GameObject ("AY_DialogHelper");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<AY_DialogHelper> ();
			}
			return instance;
		}

		void OnAlertDialogResult (string message)
		{
			string[] parts = message.Split ('|');
			int status;
			Action<int> action;
			if (parts.Length < 2 || !int.TryParse (parts [1], out status) || !actions.TryGetValue (parts [0], out action)) {
				return;
			}
			// Removed before running, so each action fires at most once and may register a new one
			// under the same id.
			actions.Remove (parts [0]);
			if (action != null) {
				action (status);
			}
		}
	}
}
