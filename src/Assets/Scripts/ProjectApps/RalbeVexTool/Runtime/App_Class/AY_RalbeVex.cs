/*
 * Starts the app's subsystems and tracks lifecycle state in AY_Data: version changes, session
 * starts, open counts and pause times. Init wires AY_Api's response callback to DoResponse before
 * ApplicationStart, whose session start schedules the first server request. DoResponse stores the
 * reply's ads and params data and may show an update prompt. A pause/resume hook from AY_Helper
 * records the suspend time and starts a new session after a long enough pause.
 */
using UnityEngine;
using System;
using SimpleJSON;
using RalbeVex.Private;


namespace RalbeVex.Public
{
	public class AY_RalbeVex {
		static string timeSessionStart = null;

		/// <summary>
		/// Set on pause and held only in memory; while it is null, a resume always starts a new
		/// session.
		/// </summary>
		static string timeSuspend;

		/// <summary>
		/// Set by CheckVersion when the stored version differs from the config version on any
		/// launch but the first.
		/// </summary>
		static bool isJustUpdated;
		static int versionBeforeUpdate;

		/// <summary>
		/// Order matters here. Debug logging is switched on first so later init logs show.
		/// AY_Api.Init must come before ApplicationStart, because the session start it triggers
		/// sends the first request, whose reply goes to DoResponse.
		/// </summary>
		public static void Init() {
			if (GetDebug()) {
				DoDebug(true);
			}

			AY_IAPMgr.Init();
			AY_Api.Init(DoResponse);
			AY_AdsUtils.Init();
			AY_WebView.Init();
			AY_Notification.CleanNotificationForiOS();

			ApplicationStart();

			AY_Helper.AddOnSystem(onSystemCall);

			JSONNode gtaParams = JSONNode.Parse("{}");
			gtaParams["items"]["hint"].AsInt = AY_ItemMgr.GetItemCount("hint");
            AY_GTA.Init(gtaParams);
            AY_AudioMgr.Init();
        }

		/// <summary>
		/// Persists the flag so GetDebug turns logging and the FPS display on at the next Init; any
		/// value above 0 means on.
		/// </summary>
		public static void SetDebug(int debug) {
			AY_Data.SetInt("sys", "debug_log_enable", debug, true);
			DoDebug(debug > 0);
		}

		static void DoDebug(bool isDebugOn) {
			AY_Debug.SetLogEnable(isDebugOn);
			AY_FPSInfo.ShowFPS(isDebugOn);
		}

		public static bool GetDebug() {
			return AY_Data.GetInt("sys", "debug_log_enable") > 0;
		}

		public static bool IsJustUpdated() {
			return isJustUpdated;
		}

		public static int GetVersionBeforeUpdate() {
			return versionBeforeUpdate;
		}

		/// <summary>
		/// Returns the comma-separated list that CheckVersion builds, oldest version first.
		/// </summary>
		public static string[] GetHistoryVersions() {
			string vers = AY_Data.GetString("sys", "history_version");
			return vers.Split(',');
		}

		public static void ReportConversion() {
			string convId = AY_Data.GetString("appparams", "at_id");
			string label = AY_Data.GetString("appparams", "at_label");

			if (!string.IsNullOrEmpty(convId) && !string.IsNullOrEmpty(label)) {
			}
		}

		public static bool AdTagShouldShow(string adType, string adTag) {
			return AY_AdsUtils.AdTagShouldShow(adType, adTag);
		}

		public static void ShowADInterstitial(string adTag = "default") {
			AY_AdsUtils.ShowADInterstitial(adTag);
		}

		public static void ShowADBanner(string adTag = "default") {
			AY_AdsUtils.ShowADBanner(adTag);
		}

		public static void HideADBanner() {
			AY_AdsUtils.HideADBanner();
		}

		public static bool IsADBannerShow() {
			return AY_AdsUtils.IsADBannerShow();
		}

		public static bool IsADBannerWillShow(ADBannerMode adBannerMode, string adTag = "default") {
			return AY_AdsUtils.IsADBannerWillShow(adBannerMode, adTag);
		}

		public static float GetADBannerHeight() {
			return AY_AdsUtils.GetADBannerHeight();
		}

		public static void SetDebugInterval(string type, int seconds) {
			AY_Data.SetInt("sys", "debug_interval_" + type, seconds, true);
		}

		public static void SendSupportMail() {
			string title = string.Format("{0} - Support EN", AY_Data.GetString("appcfg", "target_display_name"));
			string body = string.Format(
				              "\n\n\n\n\n\n******************************\nPlease write in English.\nVersion: {0}\nDevice: {1}\n******************************",
				              AY_Data.GetString("appcfg", "ver_string"), UnityEngine.SystemInfo.deviceModel);
			
			string mail = AY_Data.GetString ("appparams", "support_mail");
			if (string.IsNullOrEmpty (mail)) {
				mail = "support@mail.example";
			}

			string url = string.Format("mailto:{0}?subject={1}&body={2}", mail, UnityEngine.WWW.EscapeURL(title).Replace("+","%20"), UnityEngine.WWW.EscapeURL(body).Replace("+","%20"));
			Application.OpenURL(url);
		}

		public static void RateApp() {
			UnityEngine.Application.OpenURL(GetRateLink());
		}

		/// <summary>
		/// Starts from the App Store form. Google Play and Amazon targets switch to a link built
		/// from the package id, and any other target type keeps the App Store link.
		/// </summary>
		public static string GetRateLink() {
			string url = "itms-apps://itunes.apple.com/app/id" + AY_Data.GetString("appcfg", "target_app_id");
			switch((TargetType)AY_Utils.GetTargetType()) {
			case TargetType.AppStore:
				url = string.Format("itms-apps://itunes.apple.com/app/id{0}",  AY_Data.GetString("appcfg", "target_app_id"));
				break;
			case TargetType.GooglePlay:
				url = string.Format("https://play.google.com/store/apps/details?id={0}", AY_Data.GetString("appcfg", "target_package_id"));
				break;
			case TargetType.Amazon:
				url = string.Format ("http://www.amazon.com/gp/mas/dl/android?p={0}", AY_Data.GetString ("appcfg", "target_package_id"));
				break;
			}
			return url;
		}
			
		/// <summary>
		/// Runs before appstarttime is first written, so a fresh install records its version
		/// without being flagged as updated. For example, stored 4, config 5 and history "3,4" give
		/// isJustUpdated true, versionBeforeUpdate 4 and history "3,4,5".
		/// </summary>
		static void CheckVersion() {
			int cfgVersion = AY_Data.GetInt("appcfg", "ver");
			int curVersion = AY_Data.GetInt("sys", "cur_ver");
			AY_Debug.Log(string.Format("CheckVersion appcfg_ver: {0} cur_ver: {1}", cfgVersion, curVersion));
			if (cfgVersion != curVersion) {
				if (!string.IsNullOrEmpty(AY_Data.GetString("sys", "appstarttime"))) {
					isJustUpdated = true;
					versionBeforeUpdate = curVersion;
					AY_BaseGameApp.OnVersionUpdateInter();
				}
				AY_Data.SetInt("sys", "cur_ver", cfgVersion, true);

				string historyVer = AY_Data.GetString("sys", "history_version");
				if (string.IsNullOrEmpty(historyVer)) {
					historyVer = cfgVersion.ToString();
				} else {
					historyVer = string.Format("{0},{1}", historyVer, cfgVersion.ToString());
				}
				AY_Data.SetString("sys", "history_version", historyVer, true);
			}
		}

		/// <summary>
		/// Returns early on an unparsable or empty reply. A section that carries an "nc" child is
		/// skipped, so the stored ads or params keep their earlier values.
		/// </summary>
		static void DoResponse(string jsonResult) {
			AY_Debug.Log("AY_RalbeVex DoResponse\n" + jsonResult);

			JSONNode responseData = JSON.Parse(jsonResult);
			if (responseData == null || responseData.Count == 0) {
				return;
			}

			if (responseData["aids"] != null) {
				AY_Data.SetString("sys", "aids", responseData["aids"].Value, true);
			}

			if (responseData["ads"] != null && responseData["ads"]["nc"] == null) {
				AY_AdsUtils.SetAdsData(responseData["ads"]);
			}

			if (responseData["params"] != null && responseData["params"]["nc"] == null) {
				AY_Debug.Log("set params...\n" + responseData["params"].ToString());
				AY_Data.SetJsonNode("appparams", responseData["params"], true);

				if (responseData["params"]["video_sort"] != null) {
				}
			}

			if (responseData["action"] != null) {
			} else {
				// An interval set through SetDebugInterval("update", ...) overrides au_interval;
				// -1 means none is set.
				int debugSeconds = AY_Data.GetInt("sys", "debug_interval_update", -1);
				int seconds = 0;

				if (debugSeconds != -1) {
					seconds = debugSeconds;
				} else {
					seconds = AY_Data.GetInt("appparams", "au_interval");
				}

				string lastTime = AY_Data.GetString("sys", "last_update_time");
				bool needShow = true;

				if (!string.IsNullOrEmpty(lastTime)) {
					// With an interval of 3600 and the last prompt 1800 seconds ago, needShow
					// becomes false. With no recorded time, the prompt may show.
					if ((DateTime.UtcNow - DateTime.Parse(lastTime)).TotalSeconds < seconds) {
						needShow = false;
					}
				}

				if (responseData["update"] != null && needShow) {
					// The time is saved before the dialog opens, so the interval counts from when
					// the prompt was shown.
					AY_Data.SetString("sys", "last_update_time", DateTime.UtcNow.ToString(), true);
					ShowUpdateApp(responseData["update"]);
				}
			}
		}

		/// <summary>
		/// A pause saves the suspend time and play seconds. A resume records a new session start
		/// but counts a new session only if no pause was seen in this run or more than 120 seconds
		/// passed. A 90-second pause keeps the session; a 150-second pause starts a new one and
		/// sends a request.
		/// </summary>
		static void onSystemCall(bool pauseStatus) {
			if (pauseStatus) {
				timeSuspend = DateTime.UtcNow.ToString();
				int playSec = AY_Utils.GetPlaySeconds();
				AY_Data.SetInt("sys", "playseconds", playSec, true);
				AY_Data.SetString("sys", "time_suspend", timeSuspend, true);
				AY_Debug.Log("AY_RalbeVex applicationSuspend end");
			} else {
				timeSessionStart = DateTime.UtcNow.ToString();
				AY_Data.SetString("sys", "time_session_start", timeSessionStart, true);
				if (timeSuspend == null || (DateTime.UtcNow - DateTime.Parse(timeSuspend)).TotalSeconds > 120) {
					AY_Debug.Log("AY_RalbeVex applicationResume time\n" + timeSuspend);
					DoSessionStart();
				}
			}
		}

		/// <summary>
		/// appstarttime is written only once, after CheckVersion has read it, and it marks every
		/// later launch as not the first.
		/// </summary>
		static void ApplicationStart() {
            CheckVersion();
            ReportConversion();
            timeSessionStart = DateTime.UtcNow.ToString();
			AY_Data.SetString("sys", "time_session_start", timeSessionStart, true);
			DoSessionStart();

			if (string.IsNullOrEmpty(AY_Data.GetString("sys", "appstarttime"))) {
				AY_Data.SetString("sys", "appstarttime", timeSessionStart, true);
			}
		}

		/// <summary>
		/// Each new session increments open_times, stores today's UTC date as yyyyMMdd when it
		/// differs from the stored date, and schedules AY_Api's request after a delay of 2.
		/// </summary>
		static void DoSessionStart() {
			int openTimes = AY_Data.GetInt ("sys", "open_times") + 1;
			AY_Data.SetInt ("sys", "open_times", openTimes, true);
			
			timeSessionStart = DateTime.UtcNow.ToString();
			string lastDatetime = AY_Data.GetString("sys", "last_open_date");
			string curDateTime = DateTime.UtcNow.ToString("yyyyMMdd");
			
			if(string.IsNullOrEmpty(lastDatetime)) {
				AY_Data.SetString("sys", "last_open_date", curDateTime, true);
			}

			if (lastDatetime != curDateTime) {
				AY_Data.SetString("sys", "last_open_date", curDateTime, true);
			}

			AY_Api.RequestDelaySend(2f);
		}

		/// <summary>
		/// Missing fields become empty strings. A button whose command has "updateapp" as its first
		/// comma-separated token calls AY_Utils.OpenAdUrl with adid 0; any other button gets a null
		/// action.
		/// </summary>
		static void ShowUpdateApp(JSONNode jsonData) {
			AY_Debug.Log("AY_RalbeVex ShowUpdateApp\n" + jsonData.ToString());

			string title = string.Empty;
			if (jsonData["title"] != null) {
				title = jsonData["title"].Value;
			}

			string info = string.Empty;
			if (jsonData["content"] != null) {
				info = jsonData["content"].Value;
			}

			string button1_title = string.Empty;
			if (jsonData["button1_title"] != null) {
				button1_title = jsonData["button1_title"].Value;
			}

			string button2_title = string.Empty;
			if (jsonData["button2_title"] != null) {
				button2_title = jsonData["button2_title"].Value;
			}

			Action updateCallback = () => {
				AY_Debug.Log("AY_RalbeVex updateApp action");
				AY_Utils.OpenAdUrl(new System.Collections.Generic.Dictionary<string, string>(){
					{"adid", "0"},
					{"aid", AY_Data.GetString("appcfg", "aid")},
					{"ad_method", string.Empty}
				});
			};

			Action positiveAction = null;
			Action negativeAction = null;

			if (jsonData["button1_cmd"] != null && jsonData["button1_cmd"].Value.Split(',')[0] == "updateapp") {
				positiveAction = updateCallback;
			}

			if (jsonData["button2_cmd"] != null && jsonData["button2_cmd"].Value.Split(',')[0] == "updateapp") {
				negativeAction = updateCallback;
			}

			AY_Utils.OpenAlertDialogNoBlod(title, info, button1_title, button2_title, positiveAction, negativeAction);
		}
	}
}
