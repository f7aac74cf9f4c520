using System;
using System.Text;
using UnityEngine;
using System.Linq;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using RalbeVex.Public;

namespace RalbeVex.Private
{
	public class GoogleMobileAdsHandler: IInAppPurchaseHandler{
		private readonly string[] validSkus = AY_IAPMgr.GetAllIapKeys ().ToArray ();
		private string googlePublicKey = AY_Data.GetString ("appcfg", "google_key", null);

		public void OnInAppPurchaseFinished (IInAppPurchaseResult result){
			result.FinishPurchase ();
		}
		
		public bool IsValidPurchase (string sku) {
			foreach (var item in validSkus) {
				if(sku == item){
					return true;
				}
			}
			return false;
		}

		#if UNITY_ANDROID
		public string AndroidPublicKey {
			get {
				return googlePublicKey;
			}
		}
		#endif
	}

public class AY_AdMob {

		static InterstitialAd interstitial;
		static string mAdBannerUnitId;
		static string mAdInterstitialUnitId;

		private static string adBannerUnitId {
			get{
				if (mAdBannerUnitId == null) {
					mAdBannerUnitId = AY_Data.GetString ("appparams", "ad_admob_id", string.Empty);
				}
				return mAdBannerUnitId;
			}
		}
		
		private static string adInterstitialUnitId{
			get{
				if (mAdInterstitialUnitId == null) {
					mAdInterstitialUnitId = AY_Data.GetString ("appparams", "ad_admob_int_id", string.Empty);
				}
				return mAdInterstitialUnitId;
			}
		}

		private static BannerView bannerView;

		static bool isBannerShow = false;
		static bool  bannerViewShow = false;

		static bool adBannerLoading = false;
		static float lastBannerRequestTime;
		private static int bannerRequestTimeout = 120;

		static bool interstitialLoading = false;
		static float lastInterstitialRequestTime ;
		private static int interstitialRequestTimeout = 120;
		private static int interstitialLoadFailedTime = 0;
		private static int interstitialLoadFailMaxTime = 5;

		public static void Init(){
			RequestInterstitial ();
		}

		public static void ShowBanner( ){
			if(isBannerShow){
				AY_Debug.Log("AY_AdMob ShowBanner: Already shown");
				return;
			}
			if (adBannerLoading) {
				if ((Time.time - lastBannerRequestTime < bannerRequestTimeout)) {
					AY_Debug.Log("AY_AdMob ShowBanner: Loading");
					if(bannerView != null){
						bannerView.Show();
						bannerViewShow = true;
					}
					return;
				}else{
					RequestBanner();
				}
			}else if(bannerView != null){
				AY_GTA.TrackeventAdView("banner","admob");
				bannerView.Show();
				AY_AdsUtils.ShowADBannerBG();
				isBannerShow = true;
				AY_EventDispatcher.Instance.Dispatch("adbanner_show",(int)GetSmartAdBannerHeightPx());
			}else{
				RequestBanner();
			}

		}

		public static void HideBanner(){
			if (bannerView != null) {
				if(isBannerShow || adBannerLoading){
					bannerView.Hide();
					bannerViewShow = false;
					isBannerShow = false;

					AY_AdsUtils.HideADBannerBG();
					AY_EventDispatcher.Instance.Dispatch("adbanner_hide");
				}
			}
		}

		public static bool IsBannerShow(){
			if (adBannerLoading) {
				return bannerViewShow;
			}
			return isBannerShow;
		}
		public static void ShowInterstitial( ){
			if (interstitial != null && interstitial.IsLoaded ()) {
				interstitial.Show ();
				AY_GTA.TrackeventAdView("screen","admob");
				AY_EventDispatcher.Instance.Dispatch("adinterstitial_show");
			} else {
				RequestInterstitial();
			}
		}

		static Canvas canvasRoot;
		public static float  GetSmartAdBannerHeightPx(){
			float height = AY_Android.GetSmartBannerHeightPixel ();
			#if UNITY_ANDROID
			if (height < 0) {
				return 0;
			}
			#endif
			if (canvasRoot == null)
						canvasRoot = UnityEngine.Object.FindObjectOfType (typeof(Canvas)) as Canvas;
			if (canvasRoot != null) {
				height = height * canvasRoot.GetComponent<RectTransform> ().sizeDelta.y / Screen.height;
			}
			return height;
		}


		private static void RequestBanner(){
			adBannerLoading = true;
			lastBannerRequestTime = Time.time;

			if(bannerView != null){
				bannerView.Destroy();
				bannerView = null;
			}
			
			bannerView = new BannerView (adBannerUnitId, AdSize.SmartBanner, AdPosition.Bottom);
			
			// Called when an ad request has successfully loaded.
			bannerView.AdLoaded += HandleBannerLoaded;
			// Called when an ad request failed to load.
			bannerView.AdFailedToLoad += HandleBannerFailedToLoad;
			// Called when an ad is clicked.
			bannerView.AdOpened += HandleBannerOpened;
			// Called when the user is about to return to the application after clicking on an ad.
			bannerView.AdClosing += HandleBannerClosing;
			// Called when the user returned from the app after an ad click.
			bannerView.AdClosed += HandleBannerClosed;
			// Called when the ad click caused the user to leave the application.
			bannerView.AdLeftApplication += HandleBannerLeftApplication;

			bannerViewShow = true;
			// Load the banner with the request.
			bannerView.LoadAd (createAdRequest ());
		}

		private static void RequestInterstitial(){
			if (interstitialLoading) {
				if ((Time.time - lastInterstitialRequestTime < interstitialRequestTimeout)) {
					AY_Debug.LogWarning("AY_AdMob RequestInterstitial load busying!");
					return;
				}
			}
			interstitialLoading = true;
			lastInterstitialRequestTime = Time.time;

			if(interstitial != null){
				interstitial.Destroy();
				interstitial = null;
			}
			// Initialize an InterstitialAd.
			interstitial = new InterstitialAd(adInterstitialUnitId);
			
			// Called when an ad request has successfully loaded.
			interstitial.AdLoaded += HandleInterstitialLoaded;
			// Called when an ad request failed to load.
			interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
			// Called when an ad is clicked.
			interstitial.AdOpened += HandleInterstitialOpened;
			// Called when the user is about to return to the application after clicking on an ad.
			interstitial.AdClosing += HandleInterstitialClosing;
			// Called when the user returned from the app after an ad click.
			interstitial.AdClosed += HandleInterstitialClosed;
			// Called when the ad click caused the user to leave the application.
			interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

			var gattron = new GoogleMobileAdsHandler();
			interstitial.SetInAppPurchaseHandler(gattron);

			// Load an interstitial ad
			interstitial.LoadAd(createAdRequest());
		}

		// Returns a default ad request.
		private static AdRequest createAdRequest()
		{
			return new AdRequest.Builder ().Build();
		}

		#region Banner callback handlers
		
		private static void HandleBannerLoaded(object sender, EventArgs args)
		{
			if (adBannerLoading) {
				if(bannerViewShow){
					AY_GTA.TrackeventAdView("banner","admob");
						AY_AdsUtils.ShowADBannerBG();
					
					AY_EventDispatcher.Instance.Dispatch("adbanner_show",(int)GetSmartAdBannerHeightPx());
					isBannerShow = true;
				}
				adBannerLoading = false;
			}

			AY_Debug.Log("AY_AdMob HandleAdLoaded event received.");
		}
		
		private static void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			AY_Debug.Log("AY_AdMob HandleFailedToReceiveAd event received with message: "+ args.Message);
			adBannerLoading = false;
			bannerViewShow = false;
			bannerView.Destroy();
			bannerView = null;
		}
		
		private static void HandleBannerOpened(object sender, EventArgs args)
		{
			AY_Debug.Log("AY_AdMob HandleAdOpened event received");
		}
		
		private static void HandleBannerClosing(object sender, EventArgs args)
		{
			AY_Debug.Log("AY_AdMob HandleAdClosing event received");
		}
		
		private static void HandleBannerClosed(object sender, EventArgs args)
		{
			AY_Debug.Log("AY_AdMob HandleAdClosed event received");
		}
		
		private static void HandleBannerLeftApplication(object sender, EventArgs args)
		{
			AY_GTA.TrackeventAdClick("banner","admob");
			AY_Debug.Log("AY_AdMob HandleAdLeftApplication event received");
		}
		
		#endregion
		
		#region Interstitial callback handlers
		
		private static void HandleInterstitialLoaded(object sender, EventArgs args)
		{
			interstitialLoading = false;
			interstitialLoadFailedTime = 0;
			AY_Debug.Log("AY_AdMob HandleInterstitialLoaded event received.");
		}
		
		private static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			interstitialLoading = false;
			AY_Debug.Log("AY_AdMob HandleInterstitialFailedToLoad event received with message: "+ args.Message);
			if(interstitialLoadFailedTime < interstitialLoadFailMaxTime){
				RequestInterstitial();
				interstitialLoadFailedTime++;
			}
		}
		
		private static void HandleInterstitialOpened(object sender, EventArgs args)
		{
			AY_Debug.Log("AY_AdMob HandleInterstitialOpened event received");
		}
		
		private static void HandleInterstitialClosing(object sender, EventArgs args)
		{
			AY_Debug.Log("AY_AdMob HandleInterstitialClosing event received");
		}
		
		private static void HandleInterstitialClosed(object sender, EventArgs args)
		{
			AY_EventDispatcher.Instance.Dispatch("adinterstitial_hide");
			AY_Debug.Log("AY_AdMob HandleInterstitialClosed event received");
			RequestInterstitial();
		}
		
		private static void HandleInterstitialLeftApplication(object sender, EventArgs args)
		{
			AY_GTA.TrackeventAdClick("screen","admob");
			AY_Debug.Log("AY_AdMob HandleInterstitialLeftApplication event received");
		}
		
		#endregion
}
}
