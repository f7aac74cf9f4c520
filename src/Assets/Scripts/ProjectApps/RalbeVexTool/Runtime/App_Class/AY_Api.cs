/*
 * Sends requests to a remote service as UnityEngine WWW forms through AY_Helper.NetworkHelper and
 * returns the results by callback. RequestSend posts app and device details and is guarded by
 * shared static state: a sending flag stops overlapping sends, and a failure counter drives
 * delayed retries. Each successful reply body goes to the callback registered in Init. The other
 * methods post to a second endpoint to read or write per-user name/value pairs. The leaderboard
 * methods build sorted lists from AY_Facebook's friends and the locally recorded score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using System.Text;
using System.Security.Cryptography;
using RalbeVex.Private;


namespace RalbeVex.Public
{
	public class AY_Api {
		/// <summary>
		/// Number of consecutive failures after which automatic retries stop; see DoRequestFailed.
		/// </summary>
		const int requestFailedMaxCount = 10;

		/// <summary>
		/// Set by Init and called with the raw response text on each successful RequestSend.
		/// </summary>
		static Action<string> doResponseCallback;
		/// <summary>
		/// True while a RequestSend is in flight. DoRequestFailed and DoRequestSuccess both clear
		/// it, so a second call made before the reply arrives is dropped, not queued.
		/// </summary>
		static bool sendingFlag;
		static int requestFailedCount = 0;

		/// <summary>
		/// Resets the in-flight flag and replaces the response callback; with a null callback,
		/// successful replies are only logged. The failure counter is not reset here.
		/// </summary>
		public static void Init(Action<string> callback = null) {
			sendingFlag = false;
			doResponseCallback = callback;
		}

		public static void RequestSend() {
			if (sendingFlag) {
				return;
			}
			sendingFlag = true;

			string url = "https://service.example/a/";
			WWWForm form = GetBaseParam();
			// The callback treats a WWW that is not done as a timeout and a non-empty error as a
			// failure. Both go to DoRequestFailed, which clears the flag and may schedule a retry.
			AY_Helper.NetworkHelper(url, 10, form, (WWW www) => {
				if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
					if (!www.isDone) {
						AY_Debug.LogError("RequestSend timeout.");
					} else {
						AY_Debug.LogError("RequestSend failed. Response error:\n" + www.error);
					}
					DoRequestFailed();
                    return;
                }
                AY_Debug.Log("RequestSend: Success.");
                DoRequestSuccess(www.text);
            });
        }

        /// <summary>
        /// Each list is joined with commas into one form value, so ids ["1","2"] become "1,2". The
        /// callback runs in every case, with null on a network error or the raw response text
        /// otherwise, so it must not be null.
        /// </summary>
        public static void GetFBData(List<string> fbIds, List<string> fields, Action<string> callback) {
            string url = "https://service.example/fb2/";
            WWWForm form = new WWWForm();
            string fbIdStr = string.Join(",", fbIds.ToArray());
            string fieldStr = string.Join(",", fields.ToArray());
            form.AddField("fbu", fbIdStr);
            form.AddField("n", fieldStr);
            form.AddField("aid", AY_Data.GetString("appcfg", "aid"));
            form.AddField("a", "get");

            AY_Helper.NetworkHelper(url, form, (WWW www) => {
				if (!string.IsNullOrEmpty(www.error)) {
					AY_Debug.LogError("GetFBData failed. Response code: " + www.error);
					callback(null);
					return;
				}

				AY_Debug.Log("GetFBData: " + www.text);
				callback(www.text);
			});
		}

		/// <summary>
		/// Same request as GetFBData, for one id and with the field list "*". The callback gets
		/// null on error or the raw text.
		/// </summary>
		public static void GetAllFBData(string fbId, Action<string> callback) {
			WWWForm form = new WWWForm();
			form.AddField("fbu", fbId);
			form.AddField("aid", AY_Data.GetString("appcfg", "aid"));
			form.AddField("n", "*");
			form.AddField("a", "get");

			string url = "https://service.example/fb2/";
			AY_Helper.NetworkHelper(url, form, (WWW www) => {
				if (!string.IsNullOrEmpty(www.error)) {
					AY_Debug.LogError("GetAllFBData failed. Response code: " + www.error);
					callback(null);
					return;
				}

				AY_Debug.Log("GetAllFBData: " + www.text);
				callback(www.text);
			});
		}

		/// <summary>
		/// Pairs are numbered in the dictionary's enumeration order: the first uses n/v and later
		/// ones use nN/vN, so three entries give n,v then n1,v1 then n2,v2. An empty dictionary
		/// sends no pairs. The outcome is only logged.
		/// </summary>
		public static void SetFBData(string fbId, Dictionary<string, string> values) {
			AY_Debug.Log("SetFBData " + fbId);

			string url = "https://service.example/fb2/";
			WWWForm form = new WWWForm();
			form.AddField("fbu", fbId);
			form.AddField("aid", AY_Data.GetString("appcfg", "aid"));
			form.AddField("a", "set");

			int i = 0;
			foreach (var kv in values) {
				if (i == 0) {
					form.AddField("n", kv.Key);
					form.AddField("v", kv.Value);
				}
				else {
					form.AddField("n" + i.ToString(), kv.Key);
					form.AddField("v" + i.ToString(), kv.Value);
				}

				i++;
			}

			AY_Helper.NetworkHelper(url, form, (WWW www) => {
				AY_Debug.Log("SetFBData: " + www.text);

				if (!string.IsNullOrEmpty(www.error)) {
					AY_Debug.LogError("SetFBData failed. Response code: " + www.error);
				} else {
					AY_Debug.Log("SetFBData: " + www.text);
				}
			});
		}

		/// <summary>
		/// Uses the same numbering as SetFBData, with integer values, and each pair also gets a
		/// matching t/tN field set to "large".
		/// </summary>
		public static void SetLargeFBData(string fbId, Dictionary<string, int> values) {
			string url = "https://service.example/fb2/";
			WWWForm form = new WWWForm();
			form.AddField("fbu", fbId);
			form.AddField("aid", AY_Data.GetString("appcfg", "aid"));
			form.AddField("a", "set");

			int i = 0;
			foreach (var kv in values) {
				if (i == 0) {
					form.AddField("n", kv.Key);
					form.AddField("v", kv.Value);
					form.AddField("t", "large");
				} else {
					form.AddField("n" + i.ToString(), kv.Key);
					form.AddField("v" + i.ToString(), kv.Value);
					form.AddField("t" + i.ToString(), "large");
				}

				i++;
			}

			AY_Debug.Log("SetLargeFBData\n" + Encoding.UTF8.GetString(form.data));

			AY_Helper.NetworkHelper(url, form, (WWW www) => {
				if (!string.IsNullOrEmpty(www.error)) {
					AY_Debug.LogError("SetLargeFBData failed. Response code: " + www.error);
				}
				else {
					AY_Debug.Log("SetLargeFBData: " + www.text);
				}
			});
		}

		/// <summary>
		/// Returns without calling back when AY_Facebook is not connected. Otherwise it asks for
		/// one key for every friend id plus the player's own id. The callback gets null on a
		/// network error, or a list sorted by score with the highest first.
		/// </summary>
		public static void GetLeaderBoards(string key, Action<List<FBFriend>> callback, bool addZero = true) {
			if (!AY_Facebook.IsConnected()) {
				return;
			}

			AY_Debug.Log("GetLeaderBoards: " + key);

			List<FBFriend> lFriends = new List<FBFriend>();
			// Ids are the keys of AY_Facebook.fbFriends followed by the player's own id, so
			// friends a,b and player c give "a,b,c".
			string userIdsStr = string.Join(",", AY_Facebook.fbFriends.Keys.ToArray());
			userIdsStr += "," + AY_Facebook.me.fbId;

			string url = "https://service.example/fb2/";
			WWWForm form = new WWWForm();
			form.AddField("fbu", userIdsStr);
			form.AddField("aid", AY_Data.GetString("appcfg", "aid"));
			form.AddField("n", key);
			form.AddField("a", "get");

			AY_Debug.Log("GetLeaderBoards\n" + Encoding.UTF8.GetString(form.data));

			AY_Helper.NetworkHelper(url, form, (WWW www) => {
				AY_Debug.Log("GetLeaderBoards: " + www.text);

				if (!string.IsNullOrEmpty(www.error)) {
					AY_Debug.LogError("GetLeaderBoards: " + www.error);
					if (callback != null) {
						callback(null);
					}
					return;
				}

				AY_Debug.Log("AY_Api GetLeaderBoards: " + www.text);
				// The locally recorded score seeds the player's entry, and a higher server score
				// replaces it below: local 120 with server 90 keeps 120, while local 50 with
				// server 80 gives 80.
				int recorderScore = AY_Data.GetInt("apprecorder", key);
				AY_Debug.Log("AY_Api my local score: " + recorderScore);

				JSONNode jsonData = JSONNode.Parse(www.text);
				if (jsonData["response"] != null && jsonData["response"].Keys.Count() > 0) {
					foreach (string uid in jsonData["response"].Keys) {
						int value = 0;
						// The player's own row is skipped here and added once after the loop,
						// carrying the merged score.
						if (uid == AY_Facebook.me.fbId) {
							Int32.TryParse(jsonData["response"][uid][key].Value, out value);
							AY_Debug.Log("AY_Api my server score: " + value);
							if (value > recorderScore) {
								recorderScore = value;
							}
							continue;
						} else {
							// Changes the shared FBFriend held in AY_Facebook.fbFriends: its
							// property map is cleared, so after this call it holds only this key.
							// A value that does not parse as an int counts as 0.
							var friend = AY_Facebook.fbFriends[uid];
							friend.property.Clear();
							friend.property.Add(key, jsonData["response"][uid][key].Value);

							Int32.TryParse(friend.property[key], out value);
							// With addZero false, entries whose score is 0 or unparsable are left
							// out, and the player is treated the same way below.
							if (addZero || value > 0) {
								lFriends.Add(friend);
							}
						}
					}
				}

				AY_Facebook.me.property.Clear();
				AY_Facebook.me.property.Add(key, recorderScore.ToString());

				if (addZero || recorderScore > 0) {
					lFriends.Add(AY_Facebook.me);
				}

				if (lFriends.Count > 0) {
					// Comparing y to x gives descending order. Every entry in the list had the key
					// set above, so these lookups find a value.
					lFriends.Sort((FBFriend x, FBFriend y) => {
						int scoreX = 0;
						int scoreY = 0;
						Int32.TryParse(x.property[key], out scoreX);
						Int32.TryParse(y.property[key], out scoreY);

						return scoreY.CompareTo(scoreX);
					});
				}

				if (callback != null) {
					callback(lFriends);
				}
			});
		}


		/// <summary>
		/// Works like GetLeaderBoards but also asks for a per-user timestamp under "&lt;key&gt;_dt"
		/// (form field d=1) and uses it to break score ties.
		/// </summary>
		public static void GetNewLeaderBoards(string key, Action<List<FBFriend>> callback, bool addZero = true) {
			if (!AY_Facebook.IsConnected()) {
				return;
			}

			AY_Debug.Log("GetNewLeaderBoards: " + key);

			List<FBFriend> lFriends = new List<FBFriend>();
			// For example, key "level" gives "level_dt".
			string timeKey = string.Format("{0}_dt", key);

			string userIdsStr = string.Join(",", AY_Facebook.fbFriends.Keys.ToArray());
			userIdsStr += "," + AY_Facebook.me.fbId;

			AY_Debug.Log("GetNewLeaderBoards userIdsStr: " + userIdsStr + " key: " + key);

			string url = "https://service.example/fb2/";
			var form = new WWWForm();
			form.AddField("fbu", userIdsStr);
			form.AddField("aid", AY_Data.GetString("appcfg", "aid"));
			form.AddField("n", key);
			form.AddField("d", 1);
			form.AddField("a", "get");

			AY_Helper.NetworkHelper(url, form, (WWW www) => {
				AY_Debug.Log("GetNewLeaderBoards: " + www.text);

				if (!string.IsNullOrEmpty(www.error)) {
					AY_Debug.LogError("GetNewLeaderBoards: " + www.error);
					if (callback != null) {
						callback(null);
					}
					return;
				}

				AY_Debug.Log("AY_Api GetNewLeaderBoards: " + www.text);
				int recorderScore = AY_Data.GetInt("apprecorder", key);
				AY_Debug.Log("AY_Api my local score: " + recorderScore);

				JSONNode jsonData = JSONNode.Parse(www.text);
				if (jsonData["response"] != null && jsonData["response"].Keys.Count() > 0) {
					foreach (string uid in jsonData["response"].Keys) {
						int scoreValue = 0;
						if (uid == AY_Facebook.me.fbId) {
							Int32.TryParse(jsonData["response"][uid][key].Value, out scoreValue);
							AY_Debug.Log("AY_Api my server score: " + scoreValue);
							if (scoreValue > recorderScore) {
								recorderScore = scoreValue;
							}
							continue;
						} else {
							var friend = AY_Facebook.fbFriends[uid];
							friend.property.Clear();
							friend.property.Add(key, jsonData["response"][uid][key].Value);
							friend.property.Add(timeKey, jsonData["response"][uid][timeKey].Value);

							Int32.TryParse(friend.property[key], out scoreValue);
							if (addZero || scoreValue > 0) {
								lFriends.Add(friend);
							}
						}
					}
				}

				AY_Facebook.me.property.Clear();
				AY_Facebook.me.property.Add(key, recorderScore.ToString());
				// The player's time comes from AY_Utils.GetUtcDtSec when the reply arrives, not
				// from the server.
				AY_Facebook.me.property.Add(timeKey, AY_Utils.GetUtcDtSec().ToString());

				if (addZero || recorderScore > 0) {
					lFriends.Add(AY_Facebook.me);
				}

				if (lFriends.Count > 0) {
					lFriends.Sort((FBFriend x, FBFriend y) => {
						int scoreX = 0;
						int scoreY = 0;
						int timeX = 0;
						int timeY = 0;

						Int32.TryParse(x.property[key], out scoreX);
						Int32.TryParse(y.property[key], out scoreY);

						Int32.TryParse(x.property[timeKey], out timeX);
						Int32.TryParse(y.property[timeKey], out timeY);

						// Equal scores are ordered by time, larger first: two scores of 50 with
						// times 100 and 200 put the 200 entry ahead. A time that fails to parse as
						// an int counts as 0.
						if (scoreX == scoreY) {
							return timeY.CompareTo(timeX);
						} else {
							return scoreY.CompareTo(scoreX);
						}
					});
				}

				if (callback != null) {
					callback(lFriends);
				}
			});
		}

		/// <summary>
		/// Builds the form for RequestSend from app config in AY_Data, device details from AY_Utils
		/// and SystemInfo, and fixed values (100 and a run of zeros).
		/// </summary>
		static WWWForm GetBaseParam() {
			WWWForm form = new WWWForm();
			form.AddField("a", AY_Data.GetString("appcfg", "aid"));
			form.AddField("v", AY_Data.GetString("appcfg", "ver"));
			form.AddField("av", 100);
			form.AddField("d", AY_Utils.GetDeviceId());
			form.AddField("t", AY_Utils.GetTargetType());
			form.AddField("dv", AY_Utils.GetDeviceType());
			form.AddField("ot", AY_Utils.GetOrientationType());
			form.AddField("m", SystemInfo.deviceModel);
			form.AddField("ln", AY_Utils.GetLanguage());
			form.AddField("ai", AY_Data.GetInt("appparams", "timestamp"));
			form.AddField("ps", 0);
			form.AddField("ml", 0);
			form.AddField("lc", 0);
			form.AddField("lb", 0);
			form.AddField("pc", 0);
			form.AddField("pa", 0);
			form.AddField("as", 0);
			form.AddField("ss", 0);
			return form;
		}

		/// <summary>
		/// Clears the in-flight flag and retries after a delay of 20 while fewer than
		/// requestFailedMaxCount consecutive failures have occurred. Failures 1 to 9 each schedule
		/// a retry; the 10th does not. A later manual RequestSend or RequestDelaySend call still
		/// goes out.
		/// </summary>
		static void DoRequestFailed() {
			sendingFlag = false;
			requestFailedCount++;
			if (requestFailedCount < requestFailedMaxCount) {
				RequestDelaySend(20f);
			}
		}

		/// <summary>
		/// A success resets the failure count, so the next run of failures gets the full retry
		/// budget again.
		/// </summary>
		static void DoRequestSuccess(string response) {
			sendingFlag = false;
			requestFailedCount = 0;
			if (doResponseCallback != null) {
				doResponseCallback(response);
			}
		}

		/// <summary>
		/// Schedules RequestSend through AY_Helper.PerformWithDelay. RequestSend checks the
		/// in-flight flag when it runs, so a delayed call that fires during another send does
		/// nothing.
		/// </summary>
		public static void RequestDelaySend(float time = 2) {
			AY_Helper.PerformWithDelay(time, RequestSend, 1);
		}
	}
}
