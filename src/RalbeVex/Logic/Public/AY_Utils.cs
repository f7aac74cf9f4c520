using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	/// <summary>Device and store facts for the SDK; native parts go through AY_Android (the game is built for Google Play).</summary>
	public static class AY_Utils
	{
		public static string GetStoreTarget()
		{
			return "google";
		}

		/// <summary>1 App Store, 2 Google Play, 3 Amazon.</summary>
		public static int GetTargetType()
		{
			return (int)TargetType.GooglePlay;
		}

		/// <summary>0 unknown; 1 iphone; 2 ipad; 4 ipod; 5 android tablet; 6 android phone.</summary>
		public static int GetDeviceType()
		{
			// Only the Android codes 5 and 6 are ever returned.
			return GetDevice() == "pad" ? 5 : 6;
		}

		/// <summary>"phone" or "pad" (the ads priority file's suffix).</summary>
		public static string GetDevice()
		{
			if (Screen.dpi <= 0) return "phone";
			// Uses the shorter side in inches: 1080 px at 300 dpi is 3.6 in, so a pad. An
			// unreported dpi (0 or less) counts as a phone.
			return Mathf.Min(Screen.width, Screen.height) / Screen.dpi >= 3.5f ? "pad" : "phone";
		}

		/// <summary>1 portrait, 2 landscape.</summary>
		public static int GetOrientationType()
		{
			// A square screen counts as portrait.
			return Screen.width > Screen.height ? 2 : 1;
		}

		public static string GetLanguage()
		{
			return Application.systemLanguage.ToString();
		}

		public static string GetDeviceId()
		{
			return AY_Android.GetDeviceId();
		}

		public static string GetDeviceUuid()
		{
			return AY_Android.GetDeviceUuid();
		}

		public static string GetCountryCode()
		{
			return AY_Android.GetCountryCode();
		}

		public static bool isEditor()
		{
			return Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor;
		}

		public static int GetUtcDtSec()
		{
			return AY_GTA.GetUtcDtSec();
		}

		/// <summary>Seconds played since install: the saved total plus the running session.</summary>
		public static int GetPlaySeconds()
		{
			// If time_session_start does not parse as a date, only the saved total counts. A clock
			// behind the start adds 0 rather than a negative amount.
			int seconds = AY_Data.GetInt("sys", "playseconds");
			DateTime start;
			if (DateTime.TryParse(AY_Data.GetString("sys", "time_session_start"), out start))
			{
				seconds += Math.Max(0, (int)(DateTime.UtcNow - start).TotalSeconds);
			}
			return seconds;
		}

		public static string Md5Sum(string text)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
			// Lowercase hex without dashes: 32 characters for MD5's 16 bytes.
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		}

		public static void OpenAlertDialog(string title, string message, string cancelLabel, Action actionCancel = null)
		{
			AY_Android.OpenAlertDialog(title, message, cancelLabel, actionCancel);
		}

		public static void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
		{
			AY_Android.OpenAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
		}

		/// <summary>The server's notice (e.g. a new version): the same native alert, with or without a second button.</summary>
		public static void OpenAlertDialogNoBlod(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel)
		{
			// A null or empty cancel label gives a one-button dialog, and actionCancel is then
			// never passed on.
			if (string.IsNullOrEmpty(cancelLabel))
			{
				AY_Android.OpenAlertDialog(title, message, okLabel, actionOK);
			}
			else
			{
				AY_Android.OpenAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
			}
		}

		/// <summary>Opens the store page the ad (or the update notice) points to.</summary>
		public static void OpenAdUrl(Dictionary<string, string> adInfo)
		{
			string url = AY_RalbeVex.GetRateLink();
			// The referrer is added only when both adid and aid are present. It is escaped as one
			// value, e.g. adid=7&aid=9 becomes adid%3D7%26aid%3D9.
			if (adInfo != null && adInfo.ContainsKey("adid") && adInfo.ContainsKey("aid"))
			{
				url += "&referrer=" + WWW.EscapeURL(string.Format("adid={0}&aid={1}", adInfo["adid"], adInfo["aid"]));
			}
			Application.OpenURL(url);
		}
	}
}
