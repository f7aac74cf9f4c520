/*
 * Schedules local notifications on Android through the Java class
 * com.unity.notification.UnityNotification, keeping every added notification in a static
 * dictionary keyed by id. AddNotification records a notification and schedules it only while
 * notifications are enabled. SetEnable replays or cancels every recorded one, so disabling keeps
 * the records for a later re-enable. SendNotification turns a day offset and time of day into a
 * delay in seconds, and the internal senders convert it to milliseconds for the Java call. The
 * iOS-named members do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalbeVex.Public
{
	public class AY_Notification
	{
		private class AY_NotificationData
		{
			public string androidTitle;
			public string androidMessage;
			public string androidTicker;
			public string iosMessage;

			public int afterDays;
			public int hour;
			public int minute;
			public bool isRepeat;

			public AY_NotificationData(string mAndroidTitle, string mAndroidMessage, string mAndroidTicker, string mIosMessage, 
				int mId, int mAfterDays, int mHour, int mMinute, bool mIsRepeat)
			{
				// Null texts become empty strings so the values later passed to the Java call are
				// not null.
				androidTitle = mAndroidTitle == null ? string.Empty : mAndroidTitle;
				androidMessage = mAndroidMessage == null ? string.Empty : mAndroidMessage;
				androidTicker = mAndroidTicker == null ? string.Empty : mAndroidTicker;
				iosMessage = mIosMessage == null ? string.Empty : mIosMessage;
				afterDays = mAfterDays;
				hour = mHour;
				minute = mMinute;
				isRepeat = mIsRepeat;
			}
		}

		/// <summary>
		/// Shared switch read by AddNotification and set by SetEnable; starts enabled.
		/// </summary>
		private static bool notificationEnable = true;
		private static Dictionary<int, AY_NotificationData> notificationDatas = new Dictionary<int, AY_NotificationData>();

		private static string unityNotificationClassName = "com.unity.notification.UnityNotification";
		/// <summary>
		/// Created lazily on the first send or cancel outside the Windows and macOS editors; in
		/// those editors it stays null, so each call only writes a log line.
		/// </summary>
		private static AndroidJavaClass unityNotificationClass = null;

		public static void SetEnable(bool isEnable)
		{
			notificationEnable = isEnable;

			if (notificationEnable)
			{
				foreach(int id in notificationDatas.Keys)
				{
					AY_NotificationData data = notificationDatas[id];
					SendNotification(data.androidTitle, data.androidMessage, data.androidTicker, id, data.afterDays, data.hour, data.minute, data.isRepeat);
				}
			}
			else
			{
				foreach(int id in notificationDatas.Keys)
				{
					CancelNotification(id);
				}
			}
		}

		public static void AddNotification(string androidTitle, string androidMessage, string androidTicker, 
			string iosMessage, int id, int afterDays, int hour, int minute, bool isRepeat)
			
		{
			AY_NotificationData data = new AY_NotificationData(androidTitle, androidMessage, androidTicker, iosMessage,
				id, afterDays, hour, minute, isRepeat);

			// An existing id is replaced, so the latest data for that id is what SetEnable
			// replays.
			notificationDatas[id] = data;

			if (notificationEnable)
			{
				SendNotification(androidTitle, androidMessage, androidTicker, id, afterDays, hour, minute, isRepeat);
			}
		}

		public static void RemoveNotification(int id)
		{
			if (notificationDatas.ContainsKey(id))
			{
				// Ids that were never added are ignored and nothing is cancelled for them.
				notificationDatas.Remove(id);
				CancelNotification(id);
			}
		}

		public static void CleanNotificationForiOS()
		{
		}

		public static void MarkRegisterLocalRequstShown()
		{
		}

		/// <summary>
		/// Reports 1 without checking any state.
		/// </summary>
		public static int IsRegisterLocalRequestShown()
		{
			return 1;
		}

		public static int IsLocalRegistered()
		{
			return 1;
		}

		public static void RegisterLocal()
		{
		}

		#region ANDROID NOTIFICATION

		private static void SendNotification(string title, string message, string ticker, int id, 
			int afterDays,  int hour, int minute, bool isRepeat, bool sound = true, bool vibrate = false, bool lights = true)
		{
			// Negative offsets count as today.
			if (afterDays < 0)
			{
				afterDays = 0;
			}

			int year = System.DateTime.Now.Year;
			int month = System.DateTime.Now.Month;
			int day = System.DateTime.Now.Day;

			// hour must be 0-23 and minute 0-59, otherwise the DateTime constructor throws
			// ArgumentOutOfRangeException.
			System.DateTime setTime = new System.DateTime(year, month, day, hour, minute, 0);
			setTime = setTime.AddDays(afterDays);

			// A target that is not in the future moves one day later; e.g. at 20:00 with hour 9,
			// minute 0 and afterDays 0, today 09:00 has passed, so 09:00 tomorrow gives a delay of
			// 46800 seconds.
			if (setTime <= System.DateTime.Now)
			{
				setTime = setTime.AddDays(1);
			}

			int timeDelta = System.Convert.ToInt32((setTime - System.DateTime.Now).TotalSeconds);

			if (isRepeat)
			{
				// Repeating notifications pass a repeat interval of 0 seconds to the Java side.
				SendRepeatingNotificationInternal(id, timeDelta, 0, title, message, ticker, sound, vibrate, lights);
			}
			else
			{
				SendNotificationInternal(id, timeDelta, title, message, ticker, sound, vibrate, lights);
			}
		}


		private static void SendNotificationInternal(int id, int delay, string title, string message, string ticker, 
			bool sound, bool vibrate, bool lights)
		{
			if (unityNotificationClass == null)
			{
				if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
				{
					unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
				}
				else
				{
					Debug.Log("SendNotificationInternal would not show a notification in editor");
				}
			}	

			if (unityNotificationClass != null)
			{
				// delay * 1000L multiplies as long, so 46800 seconds becomes 46800000 milliseconds
				// without int overflow.
				unityNotificationClass.CallStatic("SetNotification", id, delay * 1000L, title, message, ticker, sound, vibrate, lights);
			}
		}
	
		private static void SendRepeatingNotificationInternal(int id, int delay, int repeatTime, string title, string message, string ticker, 
			bool sound, bool vibrate, bool lights)
		{
			if (unityNotificationClass == null)
			{
				if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
				{
					unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
				}
				else
				{
					Debug.Log("SendNotificationInternal would not show a notification in editor");
				}
			}	

			if (unityNotificationClass != null)
			{
				unityNotificationClass.CallStatic("SetRepeatingNotification", id, delay * 1000L, repeatTime * 1000L, title, message, ticker, sound, vibrate, lights);
			}
		}


		private static void CancelNotification(int id)
		{
			if (unityNotificationClass == null)
			{
				if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
				{
					unityNotificationClass = new AndroidJavaClass(unityNotificationClassName);
				}
				else
				{
					Debug.Log("CancelNotification would not do in editor");
				}
			}

			if (unityNotificationClass != null)
			{
				unityNotificationClass.CallStatic("CancelNotification", id);
			}
		}
		#endregion
	}
}
