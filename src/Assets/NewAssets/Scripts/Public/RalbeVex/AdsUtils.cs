/*
 * Decides whether a banner or interstitial ad may be shown and which ad source serves it. Show
 * calls first pass AdTagShouldShow, which applies the remove-ads, warm-up, cooldown and per-tag
 * frequency rules stored in AY_Data. They then pick a source by weighted random choice from
 * priority lists loaded from a saved file or a bundled resource, and forward to AY_AdMob only for
 * the matching method. It also owns a lazily created background object, placed under the first
 * Canvas found, that sits behind the banner. Init must run before any show call, because both
 * priority lists start empty and GetRandomAd returns null until they are set.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using RalbeVex.Public;
using UnityEngine.UI;

/**
	 * config ads
	 * 
	 */
namespace RalbeVex.Private
{
	public class AY_AdsUtils
	{
		/// <summary>
		/// Relative path of the ads config that SetAdsData writes and SetAdsPriorityData reads
		/// back.
		/// </summary>
		private static string adsFilePath =  "/ads.jsn";
		
		private class AdsMethod
		{
			JSONNode adsData;
			List<string> supportAds = new List<string> ();

			/// <summary>
			/// Duplicate method names in the arguments are dropped.
			/// </summary>
			public AdsMethod (params string[] mSupportAds) {
				foreach (var adMethod in mSupportAds) {
						if (!supportAds.Contains (adMethod))
								supportAds.Add (adMethod);
				}
			}

			public void SetAdsData(JSONNode mAdsData){
				adsData = mAdsData;
			}

			public JSONNode GetRandomAd(){
								if (adsData == null || adsData.Count <= 0) {
									AY_Debug.Log ("GetRandomAd adsData null");
									return null;
								}
								// Weighted pick: priorities of supported entries are summed, an
								// int in [0,sum) is drawn, then the running sum is rebuilt until
								// it exceeds the draw. Priorities 3 and 1 give sum 4, and a draw
								// of 3 skips the first entry (3>3 is false) and picks the second.
								// If no supported entry has a priority, the sum is 0 and the first
								// list entry is returned.
								JSONNode retAdData = adsData [0];
								int prioritySum = 0;
								for(int i = 0; i < adsData.Count; i++){
									if(adsData[i]["ad_method"] != null && supportAds.Contains(adsData[i]["ad_method"].Value) && adsData[i]["priority"] != null){
										prioritySum += adsData[i]["priority"].AsInt;
									}
								}
								int randomPick = UnityEngine.Random.Range (0, prioritySum);
								prioritySum = 0;
								for(var i = 0; i < adsData.Count; i++){
									if(adsData[i]["ad_method"] != null && supportAds.Contains(adsData[i]["ad_method"].Value)){
										if(adsData[i]["priority"] != null){
										   prioritySum += adsData[i]["priority"].AsInt;
										}
										if(prioritySum > randomPick){
											retAdData = adsData[i];
											break;
										}
									}
								}
								
								AY_Debug.Log ("GetRandomAd retAdData: "+retAdData.ToString());
								return retAdData;
				
				
		}
		}
		
		/// <summary>
		/// The banner slot accepts only "bam" entries and the screen slot only "sam", matching the
		/// checks in the show methods.
		/// </summary>
		private static AdsMethod bannerAds = new AdsMethod ("bam");
		private static AdsMethod screenAds = new AdsMethod ("sam");
		
		public static void Init(){
			SetAdsPriorityData ();
			AY_AdMob.Init();
			AY_Chartboost.Init();
		}

		#region AdsUtils part
		public static bool IsRemoveAds(){
			if (RalbeVex.Public.AY_Data.GetInt ("sys", "is_removeads", 0) == 1) {
				return true;
			}
			return false;
		}

		public static bool AdTagShouldShow(string adType,string adTag,bool isQuery = false){
			bool ret = false;
			// Types in this list ignore the remove-ads flag; every other type is refused once ads
			// are removed.
			if (!(new List<string> ()
			      {
				"ax", "am", "at", "ar", "ams", "amc", "ae"
				}).Contains (adType) && IsRemoveAds ()) {
				return false;
			}
			// These two types always show and skip the timing and frequency rules.
			if(new List<string>(){"at","am"}.Contains(adType)){
				return true;
			}
			int noFirstSeconds = -1;
			// A debug value under sys overrides the appparams value; -1 means unset.
			int debugNoFirstSeconds = AY_Data.GetInt ("sys","debug_no_first_seconds_"+adType,-1);
			if(debugNoFirstSeconds != -1){
				noFirstSeconds = debugNoFirstSeconds;
			}else{
				noFirstSeconds = RalbeVex.Public.AY_Data.GetInt ("appparams",adType+"_until",-1);
			}
			if(noFirstSeconds != -1){
				int playseconds = AY_Utils.GetPlaySeconds();
				AY_Debug.Log("AY_AdsUtils "+adType+"no first seconds--===="+playseconds+" "+noFirstSeconds+" "+(playseconds < noFirstSeconds));
				// Warm-up: the type stays blocked until play time reaches the configured number of
				// seconds.
				if(playseconds < noFirstSeconds){
					return false;
				}
			}

			int interval = -1;
			int debugInterval = AY_Data.GetInt("sys","debug_interval_"+adType,-1);
			if(debugInterval != -1){
				interval = debugInterval;
			}else{

				interval = RalbeVex.Public.AY_Data.GetInt ("appparams",adType+"_interval",-1);
			}
			if(interval != -1){
				// The cooldown measures UTC seconds since the last show, which the Show methods
				// record, not this method.
				int lastAdTime = AY_Data.GetInt("sys","last_ad_"+adType+"_time",-1);
				
				if(lastAdTime != -1){
					AY_Debug.Log("AY_AdsUtils "+adType+"_interval_second "+lastAdTime+" "+AY_Utils.GetUtcDtSec()+" "+interval);
					
					if(AY_Utils.GetUtcDtSec() - lastAdTime < interval){
						return false;
					}
				}
			}
				

			if(string.IsNullOrEmpty(adTag)){
				adTag = "default";
			}
			string paramName = adType + "_" + adTag;
			// With no entry for this tag, the key falls back to the text before the first dash
			// plus "_default". For example, "level-3" becomes "level_default", without the ad type
			// prefix.
			if(RalbeVex.Public.AY_Data.GetString ("appparams",paramName,null) == null){ 
				 paramName = GetAdTagDefault(adTag);
			}
			int showPerTime = RalbeVex.Public.AY_Data.GetInt ("appparams",paramName,0);
			AY_Debug.LogFormat("AY_AdsUtils paramName {0} showPerTime {1}",paramName,showPerTime);
			if (showPerTime == 0) {
				return false;
			}
			// The counter starts at 1. Unless this is a query, the incremented value is stored,
			// but the checks below use the value read before that.
			int callTimes = RalbeVex.Public.AY_Data.GetInt ("sys",paramName + "_times", 1);
			if (!isQuery) {
				AY_Data.SetInt ("sys",paramName + "_times", callTimes + 1,true);
			}

			// This key uses the raw tag, not the fallback name.
			int showTimesUntil = RalbeVex.Public.AY_Data.GetInt ("appparams",adType+"_"+adTag+"_until", 0);
			AY_Debug.Log("AY_AdsUtils calltimes < showtimes_until "+callTimes+" "+showTimesUntil+" "+(callTimes < showTimesUntil));
			if (callTimes < showTimesUntil) {
				return false;
			}
			// Shows on every showPerTime-th call. With showPerTime 3, calls 1 and 2 are refused
			// and call 3 shows.
			if (showPerTime != 0 && callTimes % showPerTime == 0) {
				ret = true;
			}
			AY_Debug.Log("AY_AdsUtils ad should show "+paramName+" "+ret);
			return ret;
		}
		
		public static void ShowADInterstitial(string adTag="default")
		{
			string adType = "as";
			if(AY_AdsUtils.AdTagShouldShow(adType,adTag)){
				AY_Debug.Log("AY_AdsUtils ShowInterstitial: should show");
				// The show time is recorded before a source is chosen, so the cooldown starts even
				// if no source matches.
				RalbeVex.Public.AY_Data.SetInt("sys","last_ad_"+adType+"_time",AY_Utils.GetUtcDtSec(),true);
				JSONNode adData = screenAds.GetRandomAd();
				if(adData != null && adData["ad_method"] != null && adData["ad_method"].Value == "sam"){
					AY_AdMob.ShowInterstitial();
				}
			}else{
				AY_Debug.Log("AY_AdsUtils ShowInterstitial: should not show "+adType+" "+adTag);
			}

		}
		public static void ShowADBanner(string adTag="default")
		{
			string adType = "ab";
			if(AY_AdsUtils.AdTagShouldShow(adType,adTag)){
				AY_Debug.Log("AY_AdsUtils ShowBanner: should show");
				RalbeVex.Public.AY_Data.SetInt("sys","last_ad_"+adType+"_time",AY_Utils.GetUtcDtSec(),true);
				JSONNode bannerData = bannerAds.GetRandomAd ();
				if(bannerData != null && bannerData["ad_method"] != null && bannerData["ad_method"].Value == "bam"){
					AY_AdMob.ShowBanner();
				}
			}else{
				AY_Debug.Log("AY_AdsUtils ShowBanner: should not show "+adType+" "+adTag);
			}
		}
		
		public static void HideADBanner()
		{
			AY_AdMob.HideBanner ();
		}
		
		public static bool IsADBannerShow()
		{
			return AY_AdMob.IsBannerShow ();
		}

		/// <summary>
		/// In show mode this reports the current state and in hide mode false. Any other mode
		/// reports true if a banner is already up, otherwise it queries the banner rule without
		/// advancing its counter.
		/// </summary>
		public static bool IsADBannerWillShow(ADBannerMode adBannerMode,string adTag="default"){
			if (adBannerMode == ADBannerMode.show) {
				return AY_AdsUtils.IsADBannerShow();
			} else if (adBannerMode == ADBannerMode.hide) {
				return false;
			}
			if (AY_AdsUtils.IsADBannerShow ()) {
				return true;
			}
			return AdTagShouldShow("ab",adTag,true);
		}

		public static float GetADBannerHeight(){
			return AY_AdMob.GetSmartAdBannerHeightPx ();
		}
#endregion

#region ADBannerBG

		static Canvas canvasRoot;
		static GameObject adBannerBG = null;

		public static void ShowADBannerBG(){
			// Does nothing when the app turns the background off. The object is created once and
			// reused afterwards.
			if (!AY_BaseGameApp.IsADBannerBGShow ()) {
				return;
			}
			if (canvasRoot == null)
				canvasRoot = UnityEngine.Object.FindObjectOfType (typeof(Canvas)) as Canvas;
			if (canvasRoot != null) {
				if (adBannerBG == null) {
					adBannerBG = new GameObject("ADBannerBG",typeof(AY_ADBannerBG));
					// worldPositionStays false keeps the new object's local layout relative to the
					// canvas.
					adBannerBG.transform.SetParent (canvasRoot.transform,false);
					adBannerBG.GetComponent<Graphic>().color = AY_BaseGameApp.GetADBannerBGColor();
				}
				if(adBannerBG != null){
					adBannerBG.SetActive(true);
				}
			}
		}

		public static  void HideADBannerBG(){
			if (adBannerBG != null) {
				adBannerBG.SetActive(false);
			}
		}

#endregion
		public static void SetAdsData(JSONNode adsData){
			// Null becomes an empty object, which is persisted before it is applied.
			if(adsData == null){
				adsData = JSONNode.Parse("{}");
			}
			AY_File.WriteToFile (adsFilePath, adsData.ToString(), true);
			SetAdsPriorityData (adsData);
		}
		
		
		private static void SetAdsPriorityData(JSONNode adsData = null){
			if (adsData == null) {
				// With no argument, the saved file is used, falling back to the bundled resource
				// chosen by store and device.
				string adsDataString = AY_File.ReadFromFile(adsFilePath);
				if (string.IsNullOrEmpty(adsDataString)) {
					string store = AY_Utils.GetStoreTarget ();
					string device = AY_Utils.GetDevice ();
					string resourcePath = string.Format ("AdsData/ads_{0}_{1}", store, device);
					adsDataString = AY_File.ReadFromResources (resourcePath);
				}
				adsData = JSONNode.Parse (adsDataString);
			}
			
			if (adsData != null) {
				AY_Debug.Log ("SetAdsPriorityData: " + adsData.ToString ());
			}
			// A missing banner or screen key leaves that slot's previous list in place.
			if (adsData != null && adsData ["banner"] != null) {
				bannerAds.SetAdsData (adsData ["banner"]);
			}
			if (adsData != null && adsData ["screen"] != null) {
				screenAds.SetAdsData (adsData ["screen"]);
			}
		}

		private static string GetAdTagDefault(string adTag){
			// Keeps the text before the first dash; a tag without a dash is used whole.
			return adTag.Split('-')[0]+"_default";
		}

	}
}
