/*
 * Gives static code a persistent MonoBehaviour that runs coroutines and hears application pause
 * and quit. GetInstance creates the object on first use. The NetworkHelper overloads start a WWW
 * and poll it each frame until it is done or timed out. PerformWithDelay repeats an action on a
 * timer, and the AddOn lists are called back from Unity's pause and quit messages.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace RalbeVex.Private
{
	/// <summary>The SDK's scene object: runs its coroutines (requests, delays) and passes on pause/quit.</summary>
	public class AY_Helper : MonoBehaviour
	{
		private static AY_Helper instance = null;
		private List<Action<bool>> onSystem = new List<Action<bool>> ();
		private List<Action> onQuit = new List<Action> ();

		public static AY_Helper GetInstance ()
		{
			if (!instance) {
				GameObject go = new GameObject ("AY_Helper");
				DontDestroyOnLoad (go);
				instance = go.AddComponent<AY_Helper> ();
			}
			return instance;
		}

		public static void NetworkHelper (string url, WWWForm form, Action<WWW> callback)
		{
			NetworkHelper (url, 0, form, callback);
		}

		/// <summary>Posts the form; after timeout seconds (0: none) the callback gets the WWW not done.</summary>
		public static void NetworkHelper (string url, int timeout, WWWForm form, Action<WWW> callback)
		{
			GetInstance ().StartCoroutine (WaitResponse (new WWW (url, form), timeout, callback));
		}

		/// <summary>Posts a raw body (e.g. JSON).</summary>
		public static void NetworkHelper (string url, string body, Action<WWW> callback, Dictionary<string, string> headers)
		{
			WWW www = new WWW (url, Encoding.UTF8.GetBytes (body), headers ?? new Dictionary<string, string> ());
			GetInstance ().StartCoroutine (WaitResponse (www, 0, callback));
		}

		static IEnumerator WaitResponse (WWW www, int timeout, Action<WWW> callback)
		{
			float endTime = Time.time + timeout;
			// Polls once a frame; with timeout 5 started at time 10, the loop ends at time 15 even
			// if isDone is still false, so the callback must check isDone itself. Time.time is
			// scaled, so while timeScale is 0 a timeout never runs out.
			while (!www.isDone && (timeout <= 0 || Time.time < endTime)) {
				yield return null;
			}
			if (callback != null) {
				callback (www);
			}
		}

		/// <summary>Runs action after delay seconds, repeat times (-1: every delay seconds, for ever).</summary>
		public static void PerformWithDelay (float delay, Action action, int repeat = 1)
		{
			GetInstance ().StartCoroutine (Perform (delay, action, repeat));
		}

		static IEnumerator Perform (float delay, Action action, int repeat)
		{
			// A repeat of 0 runs nothing; a negative repeat loops until the helper object is
			// destroyed.
			for (int i = 0; repeat < 0 || i < repeat; i++) {
				yield return new WaitForSeconds (delay);
				action ();
			}
		}

		public static void AddOnSystem (Action<bool> onPause)
		{
			GetInstance ().onSystem.Add (onPause);
		}

		public static void AddOnQuit (Action onQuitAction)
		{
			GetInstance ().onQuit.Add (onQuitAction);
		}

		void OnApplicationPause (bool pauseStatus)
		{
			// Iterates a copy, so a callback may add listeners without breaking the loop.
			foreach (Action<bool> action in onSystem.ToArray ()) {
				action (pauseStatus);
			}
		}

		void OnApplicationQuit ()
		{
			foreach (Action action in onQuit.ToArray ()) {
				action ();
			}
		}
	}
}
