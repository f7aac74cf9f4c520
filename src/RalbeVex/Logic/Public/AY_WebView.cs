/*
 * Builds the support link from the app id stored in AY_Data and AY_GTA's escaped support params,
 * passes it to Application.OpenURL and marks the page shown. HideSupport tracks a close once per
 * show, and Init clears the mark silently.
 */
using UnityEngine;

namespace RalbeVex.Public
{
	/// <summary>The support page: opened with the player's base64 params (AY_GTA), closed by the game (Back).</summary>
	public static class AY_WebView
	{
		private const string supportUrl = "https://service.example/support/?aid={0}&p={1}";
		private static bool isShown = false;

		public static void Init()
		{
			isShown = false;
		}

		public static void ShowSupport()
		{
			string url = string.Format(supportUrl, AY_Data.GetString("appcfg", "aid"), WWW.EscapeURL(AY_GTA.GetBase64ParamsForSupport()));
			Application.OpenURL(url);
			isShown = true;
			AY_GTA.TrackeventSupportView();
		}

		public static void HideSupport()
		{
			// A second hide, or one with no page shown, sends no close event.
			if (!isShown) return;
			isShown = false;
			AY_GTA.TrackeventSupportClose();
		}

		public static bool IsWebViewShown()
		{
			return isShown;
		}
	}
}
