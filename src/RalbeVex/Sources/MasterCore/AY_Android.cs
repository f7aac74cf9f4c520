using UnityEngine;
using System;
using System.Collections.Generic;
using RalbeVex.Private;

namespace RalbeVex.Private
{
	public class AY_Android
	{
		private static AndroidJavaObject currentActivity = null;

		/**
		 * Native audio
		 */
		private static string nativeAudioClassName = "com.selberix.nativeaudio.NativeAudio";
		private static AndroidJavaObject nativeAudioObject = null;
		private static Dictionary<string, int> soundsDic = new Dictionary<string, int>();

		/**
		 * Native dialog
		 */
		private static string nativeDialogClassName = "com.unity.nativedialog.NativeDialog";
		private static AndroidJavaClass nativeDialogClass = null;

		/**
		 * Native share
		 */
		private static string nativeShareClassName = "com.unity.nativeshare.NativeShare";
		private static AndroidJavaClass nativeShareClass = null;

		/**
		 * AdSize
		 */
		private static string AdSizeClassName = "com.google.android.gms.ads.AdSize";

		/**
		 * Native info
		 */
		private static string nativeInfoClassName = "com.unity.nativeinfo.NativeInfo";

		static AY_Android ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}

		/**
		 * ADMOB HELPERS
		 */
	
		/**
		 * Get "smart banner" height (in pixel)
		 */
		public static int GetSmartBannerHeightPixel ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass sizeClass = new AndroidJavaClass (AdSizeClassName);
				AndroidJavaObject size = sizeClass.GetStatic<AndroidJavaObject> ("SMART_BANNER");

				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject _cls = jc.GetStatic<AndroidJavaObject> ("currentActivity");

				return size.Call<int> ("getHeightInPixels", _cls);
			} else {
				return -1;
			}
		}

		/**
		 * NATIVE INTERFACE
		 */

		/**
		 * Native Dialog
		 */
		
		/**
		 * Open Alert Dialog
		 */
		public static void OpenAlertDialog (string title,
												string message,
												string okLabel,
												string cancelLabel,
												string neutralLabel,
												System.Action actionOK,
												System.Action actionCancel,
												System.Action actionNeutral)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
				int dialogID = nativeDialogClass.CallStatic<int> ("OpenAlertDialog",
						title, message, okLabel, cancelLabel, neutralLabel, AY_DialogHelper.unityReceiver);

				AY_DialogHelper.AddAction (dialogID.ToString (), delegate(int statusCode) {
					if (statusCode == 0) {
						if (actionCancel != null) {
							actionCancel ();
						}
					} else if (statusCode == 1) {
						if (actionOK != null) {
							actionOK ();
						}
					} else if (statusCode == 2) {
						if (actionNeutral != null) {
							actionNeutral ();
						}
					}
				});
			}
		}

		/**
		 * Open Alert Dialog
		 */
		public static void OpenAlertDialog (string title,
												string message,
												string okLabel,
												string cancelLabel,
												System.Action actionOK,
												System.Action actionCancel)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
				int dialogID = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", 
						title, message, okLabel, cancelLabel, AY_DialogHelper.unityReceiver);

				AY_DialogHelper.AddAction (dialogID.ToString (), delegate(int statusCode) {
					if (statusCode == 0) {
						if (actionCancel != null) {
							actionCancel ();
						}
					} else if (statusCode == 1) {
						if (actionOK != null) {
							actionOK ();
						}
					}
				});
			}
		}

		public static void OpenAlertDialog (string title,
											string message,
											string cancelLabel,
											System.Action actionCancel)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
					
				int dialogID = nativeDialogClass.CallStatic<int> ("OpenAlertDialog", 
						title, message, cancelLabel, AY_DialogHelper.unityReceiver);

				AY_DialogHelper.AddAction (dialogID.ToString (), delegate(int statusCode) {
					if (actionCancel != null) {
						actionCancel ();
					}
				});
			}
		}


		public static void ShowToastText(string message)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				if (nativeDialogClass == null) {
					nativeDialogClass = new AndroidJavaClass (nativeDialogClassName);
				}
				
				nativeDialogClass.CallStatic ("ShowToastText", message);
			}
		}
            
		/**
         * Native Audio: the first call loads the sound,
         * later calls play the loaded sound
         */
		public static void PlaySound (string soundName)
		{
			if (nativeAudioObject == null) {
				if (Application.platform != RuntimePlatform.OSXEditor &&
					Application.platform != RuntimePlatform.WindowsEditor) {
					AndroidJavaClass unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					AndroidJavaObject _cls = unityClass.GetStatic<AndroidJavaObject> ("currentActivity");
					nativeAudioObject = new AndroidJavaObject (nativeAudioClassName, _cls);
				} else {
					Debug.Log ("PlaySound would not play sound in editor");
				}
			}
                
			if (nativeAudioObject != null) {
				if (!soundsDic.ContainsKey (soundName)) {
					int soundID = LoadSound (soundName);
					if (soundID != -1) {
						soundsDic.Add (soundName, soundID);
					}
				} else {
					nativeAudioObject.Call ("PlaySound", soundsDic [soundName]);
				}
			}
		}

		private static int LoadSound (string soundName)
		{
			if (nativeAudioObject == null) {
				if (Application.platform != RuntimePlatform.OSXEditor &&
					Application.platform != RuntimePlatform.WindowsEditor) {
					AndroidJavaClass unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
					AndroidJavaObject _cls = unityClass.GetStatic<AndroidJavaObject> ("currentActivity");
					nativeAudioObject = new AndroidJavaObject (nativeAudioClassName, _cls);
				} else {
					Debug.Log ("LoadSound would not load sound in editor");
				}
			}
                
			if (nativeAudioObject != null) {
				string soundFormat = "Resources/{0}.mp3";
				return nativeAudioObject.Call<int> ("LoadSound", String.Format (soundFormat, soundName));
			}
                
			return -1;
		}

		public static void NativeMail (string[] to,
										string subject,
										string body)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject> ("setType", "message/rfc822");

				/**
				 * putExtra array to set TO
				 */
				if (to != null && to.Length >= 1) {
					intentObject.Call<AndroidJavaObject> ("putExtra", 
					                                      intentClass.GetStatic<string> ("EXTRA_EMAIL"), 
                                                          to);
				}

				/**
				 * putExtra to set subject
				 */
				if (!String.IsNullOrEmpty (subject)) {
					intentObject.Call<AndroidJavaObject> ("putExtra",
					                                      intentClass.GetStatic<string> ("EXTRA_SUBJECT"),
					                                      subject);
				}

				/**
				 * put message to body
				 */
				if (!String.IsNullOrEmpty (body)) {
					intentObject.Call<AndroidJavaObject> ("putExtra",
														intentClass.GetStatic<string> ("EXTRA_TEXT"),
														body);
                }
                
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Send Mail");
				currentActivity.Call ("startActivity", chooser);
			}
		}
	
		/**
		 * Native Share
		 */
	
		#if UNITY_ANDROID
		public static void ShareWithFacebook (string message,
		                                      string imagePath,
		                                      System.Action<bool> callback)
		{
			string bundleID = "com.facebook.katana";
			if (IsAppInstalled (bundleID)) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithFacebook", message, imagePath);
				}

				if (callback != null) {
					callback (true);
				}
			} else {
				string title = "Notice";
				string msg = "Please set up your account in Facebook app.";
				string ok = "OK";
				
				OpenAlertDialog (title, msg, ok, delegate() {
					if (callback != null) {
						callback (false);
					}
				});
			}
		}

		public static void ShareWithTwitter (string message,
		                                     string imagePath,
		                                     System.Action<bool> callback)
		{
			string bundleID = "com.twitter.android";
			if (IsAppInstalled (bundleID)) {
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}

				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithTwitter", message, imagePath);
				}

				if (callback != null) {
					callback (true);
				}

			} else {
				string title = "Notice";
				string msg = "Please set up your account in Twitter app.";
				string ok = "OK";
				
				OpenAlertDialog (title, msg, ok, delegate() {
					if (callback != null) {
						callback (false);
					}
				});
			}
		}

		public static void ShareWithEMail (string subject,
		                                   string message,
		                                   string imagePath)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {

				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}

				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithEMail", 
					                             subject, 
					                             message, 
					                             imagePath, 
					                             "Choose to share...");
				}
			}
		}

		public static void ShareWithEMail (string subject,
											string message,
											string link,
											string imagePath)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithEMail", subject, message, link, imagePath, "Choose to share...");
				}
			}
		}

		
		public static void ShareWithSMS (string message,
		                                 string imagePath)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				
				if (nativeShareClass == null) {
					nativeShareClass = new AndroidJavaClass (nativeShareClassName);
				}
				
				if (nativeShareClass != null) {
					nativeShareClass.CallStatic ("ShareWithSMS", 
					                             message, 
					                             imagePath, 
					                             "Choose to share...");
				}
			}
		}

		/**
		 * Return device country code: e.g. GB
		 */
		public static string GetCountryCode ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {

				AndroidJavaClass clazz = new AndroidJavaClass ("java/util/Locale");
				AndroidJavaObject obj = clazz.CallStatic<AndroidJavaObject> ("getDefault");
				return obj.Call<string> ("getCountry");
			} else {
				return "Simulate US";
			}
		}

		public static string GetDeviceId ()
		{
			string deviceId = String.Empty;
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass clazz = new AndroidJavaClass (nativeInfoClassName);
				deviceId = clazz.CallStatic<string> ("GetAndroidID", new object[]{});
			}

			if (String.IsNullOrEmpty (deviceId)) {
				deviceId = "UnKnown";
			}

			return deviceId;
		}

		/**
		 * How to get Android Advertising ID:
		 * http://stackoverflow.com/questions/31994239/upgrade-always-shows-android-studios-advertising-id-callback-status
		 * http://forum.unity3d.com/threads/playerprefs-using-with-google-play-game-services.361311/
		 * http://answers.unity3d.com/questions/830404/how-to-get-android-advertising-id-in-unity-.html
		 * http://stackoverflow.com/questions/31070065/android-how-do-i-get-advertisingid-in-unity3d
		 * https://stackoverflow.com/questions/35014043/google-advertising-id-limit-ad-tracking-enabled-lat
		 * https://support.google.com/google-ads/answer/6219878?hl=en&utm_medium=link&utm_source=AdsApiPlatform#limitadtracking
		 */
		public static string GetDeviceUuid ()
		{
			string deviceUuid = String.Empty;
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass clazz = new AndroidJavaClass (nativeInfoClassName);
				deviceUuid = clazz.CallStatic<string> ("GetGoogleAdvertiseID", new object[]{});
			}

			return deviceUuid;
		}

		public static string GetInternalStoragePath ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
                
				AndroidJavaClass unityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaObject context = currentActivity.Call<AndroidJavaObject> ("getApplicationContext");
				AndroidJavaObject internalFolder = context.Call<AndroidJavaObject> ("getFilesDir");
				string path = internalFolder.Call<string> ("getAbsolutePath");
				return path;
			}
			return Application.persistentDataPath;
		}
	
		private static void NativeShare (string[] packageNames,
		                                string message,
		                                string subject = "Choose to Share")
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
				intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
				intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
		
				if (!String.IsNullOrEmpty (message)) {
					intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), message);
				}

				if (packageNames != null) {
					for (int i = 0; i < packageNames.Length; i ++) {
						intentObject.Call<AndroidJavaObject> ("setPackage", packageNames [i]);
					}
				}
				
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, subject);
				currentActivity.Call ("startActivity", chooser);
			}
		}

		private static bool IsAppInstalled (string bundleID)
		{
			if (Application.platform != RuntimePlatform.OSXEditor &&
				Application.platform != RuntimePlatform.WindowsEditor) {
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
				AndroidJavaObject launchIntent = null;
				try {
					launchIntent = packageManager.Call<AndroidJavaObject> (
						"getLaunchIntentForPackage", 
						bundleID);
				} catch {
					Debug.Log (bundleID + " is not installed");
				}
				if (launchIntent == null) {
					return false;
				} else {
					return true;
				}
			}

			return false;
		}
		#endif
	}
}
