/*
 * Gates a rating prompt on AY_RalbeVex.AdTagShouldShow for "ar" and the given tag; when it passes,
 * Show records the current UTC time under sys/last_ad_ar_time before running the action.
 */
using System;
using UnityEngine;
using SimpleJSON;
using RalbeVex.Private;

namespace RalbeVex.Public
{
	public class AY_Rate : MonoBehaviour
	{
		public static void SetShowRateTime()
		{
			AY_Data.SetString("sys", "last_ad_ar_time", System.DateTime.UtcNow.ToString());
		}

		public static void Show(string arTag, Action action)
		{
			if (ShouldShow(arTag))
			{
				AY_Rate.SetShowRateTime();

                action();
			}
		}

		public static bool ShouldShow(string arTag = "default")
		{
			return AY_RalbeVex.AdTagShouldShow("ar", arTag);
		}
	}
}
