/*
 * Builds share links and hands sharing to AY_Android for Facebook, Twitter, email and SMS. Link
 * overloads add the GetShareLink URL, while image overloads pass the image path with an empty link
 * or the plain message.
 */
using System;
using UnityEngine;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	public class AY_Share
	{
		public static void ShareWithFacebook(Action<bool> callback = null, string mode = "app", int level = 0)
		{
			string link = GetShareLink(mode, level);
			AY_Android.ShareWithFacebook(link, null, callback);
		}

		public static void ShareWithFacebook(string imagePath, Action<bool> callback = null)
		{
			AY_Android.ShareWithFacebook(string.Empty, imagePath, callback);
		}

		public static void ShareWithTwitter(string message, Action<bool> callback = null, string mode = "app", int level = 0)
		{	
			// The link goes on its own line after the message.
			AY_Android.ShareWithTwitter(message + "\n" + GetShareLink(mode, level), null, callback);
		}

		public static void ShareWithTwitter(string message, string imagePath, Action<bool> callback = null)
		{
			AY_Android.ShareWithTwitter(message, imagePath, callback);
		}

		public static void ShareWithEMail(string subject, string message, string imagePath)
		{
			AY_Android.ShareWithEMail(subject, message, imagePath);
		}

		public static void ShareWithEMail(string subject, string message, string link, string imagePath)
		{
			AY_Android.ShareWithEMail(subject, message, link, imagePath);
		}

		public static void ShareWithSMS(string message, string imagePath)
		{
			AY_Android.ShareWithSMS(message, imagePath);
		}

		public static string GetShareLink(string mode = "app", int level = 0)
		{
			// Slots are filled with aid, ver, target type, mode and level, plus rt as the
			// URL-escaped AY_GTA.GetBase64Params; e.g. aid 12, ver 3, target 1, mode app and level
			// 0 give the page a12_v3_t1_mapp_l0.html.
			string link = "http://share.example/nfs/a{0}_v{1}_t{2}_m{3}_l{4}.html?rt={5}";
			string url = string.Format(link,
				                 AY_Data.GetString("appcfg", "aid", string.Empty),
				                 AY_Data.GetString("appcfg", "ver", string.Empty),
				                 AY_Utils.GetTargetType(),
				                 mode,
				                 level,
				                 WWW.EscapeURL(AY_GTA.GetBase64Params()));

			return url;
		}

		public static string GetBaseShareLink(string mode = "app", int level = 0)
		{
			// Same page as GetShareLink, without the rt query.
			string link = "http://share.example/nfs/a{0}_v{1}_t{2}_m{3}_l{4}.html";
			string url = string.Format(link,
				AY_Data.GetString("appcfg", "aid", string.Empty),
				AY_Data.GetString("appcfg", "ver", string.Empty),
				AY_Utils.GetTargetType(),
				mode,
				level);

			return url;
		}
	}
}
