/*
 * Sends analytics events to a server and keeps those not yet confirmed in one JSON object keyed by
 * a rising sequence number. UploadEvent queues an event and posts it, and a successful reply
 * removes its key. WriteGtaLogList writes the remaining queue to a file. On the next run, Init
 * reads that file back and posts every entry again. Init runs lazily on the first upload if it has
 * not been called.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using RalbeVex.Public;

namespace RalbeVex.Private
{
	/// <summary>
	/// Sends each analytics event to the game's server; the ones not sent yet are kept
	/// (WriteGtaLogList saves them, Init loads and sends them again).
	/// </summary>
	public static class AY_GTA_Uploader
	{
		private const string serverUrl = "https://service.example/g/";
		private const string logListPath = "/gta_log.jsn";
		private const int connectTimeout = 10;

		private static JSONNode unsent = null;	// seq -> { b: base params, e: event }
		private static int seq = 0;
		private static bool isDebug = false;

		public static void Init()
		{
			string savedLog = AY_File.ReadFromFile(logListPath);
			unsent = JSON.Parse(string.IsNullOrEmpty(savedLog) ? "{}" : savedLog);
			foreach (string key in new List<string>(unsent.Keys))
			{
				int n;
				// Moves seq past the largest saved numeric key so new events never reuse one, e.g.
				// saved keys "3" and "7" leave seq at 8.
				if (int.TryParse(key, out n) && n >= seq) seq = n + 1;
				Post(key);
			}
		}

		public static void SetDebug(bool debug)
		{
			isDebug = debug;
		}

		public static void UploadEvent(JSONNode baseParams, JSONNode eventNode)
		{
			if (unsent == null) Init();
			string key = (seq++).ToString();
			// Serializing and re-parsing stores a separate copy, so later changes to the caller's
			// nodes do not alter the queued event.
			unsent[key]["b"] = JSON.Parse(baseParams.ToString());
			unsent[key]["e"] = JSON.Parse(eventNode.ToString());
			Post(key);
		}

		public static void WriteGtaLogList()
		{
			if (unsent == null) return;
			AY_File.WriteToFile(logListPath, unsent.ToString());
		}

		private static void Post(string key)
		{
			JSONNode item = unsent[key];
			if (isDebug) Debug.Log("AY_GTA_Uploader event: " + item["e"].ToString());
			WWWForm form = new WWWForm();
			form.AddField("b", item["b"].ToString());
			form.AddField("e", item["e"].ToString());
			AY_Helper.NetworkHelper(serverUrl, connectTimeout, form, (www) => {
				// Only a completed request with no error drops the key; a failed one stays in
				// unsent, to be saved by WriteGtaLogList and posted again by a later Init.
				if (www.isDone && string.IsNullOrEmpty(www.error))
				{
					unsent.Remove(key);
				}
				else if (isDebug)
				{
					Debug.Log("AY_GTA_Uploader kept event " + key + ": " + www.error);
				}
			});
		}
	}
}
