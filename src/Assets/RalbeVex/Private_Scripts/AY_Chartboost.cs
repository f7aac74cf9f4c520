/*
 * Sets up Chartboost ads from an app parameter and logs the SDK's callbacks. Init reads an
 * "id|secret" pair and writes it into the ChartboostSettings asset for the current store target.
 * Only after that does it create the SDK and subscribe every handler below. showInterstitial then
 * requests ads by location name. Most handlers only log; interstitial display and click are also
 * sent to AY_GTA, and the three should-display handlers always return true.
 */
using RalbeVex.Public;
using UnityEngine;

namespace RalbeVex.Private
{
	public class AY_Chartboost
	{
		/// <summary>
		/// Cache for the settings asset, shared by all writes in Init so each setter works on the
		/// same loaded object.
		/// </summary>
		private static ChartboostSDK.CBSettings cbInstance;

		private static ChartboostSDK.CBSettings CBInstance
		{
			get
			{
				// The load is retried on every access while the cache is null: a missing asset, or
				// one that is not a CBSettings (the 'as' cast gives null), leaves it null, and the
				// following setter call throws a NullReferenceException.
				if(cbInstance == null)
					cbInstance = Resources.Load("ChartboostSettings") as ChartboostSDK.CBSettings;
				return cbInstance;
			}
		}

		/// <summary>
		/// Nothing happens, not even SDK creation, unless the parameter is present and holds at
		/// least two '|'-separated parts.
		/// </summary>
		public static void Init ()
		{
			string idstr = AY_Data.GetString ("appparams", "ad_chartboost_id", string.Empty);
			if(!(string.IsNullOrEmpty (idstr))) {
				// Example: "abc|def" gives ids = {"abc", "def"}, so app id "abc" and secret "def";
				// "abc|def|x" also works, and the third part is ignored.
				string[] ids = idstr.Split ('|');
				// A value with no '|', such as "abc", splits into one part and skips setup
				// entirely.
				if(ids.Length >= 2) {
					string currentAppId = ids [0];
					string currentAppSecret = ids [1];
					
					int targetType = AY_Utils.GetTargetType ();
					// Any target outside these three cases writes no settings, but execution still
					// reaches Create and SetupDelegates below.
					switch ((TargetType)targetType) {
						case TargetType.AppStore:
							CBInstance.SetIOSAppId (currentAppId);
							CBInstance.SetIOSAppSecret (currentAppSecret);
							break;
			
						case TargetType.GooglePlay:
							CBInstance.SetAndroidAppId (currentAppId);
							CBInstance.SetAndroidAppSecret (currentAppSecret);
							// GooglePlay and Amazon both write the Android platform index, 0 here
							// and 1 in the Amazon branch, so the chosen case decides which value
							// the settings hold.
							CBInstance.SetAndroidPlatformIndex (0);
							break;
			
						case TargetType.Amazon:
							CBInstance.SetAmazonAppId (currentAppId);
							CBInstance.SetAmazonAppSecret (currentAppSecret);
							CBInstance.SetAndroidPlatformIndex (1);
							break;
					}
					
					// The id and secret are written before Create, so the settings asset already
					// holds them when the SDK is created; handlers are attached only on this
					// successful path.
					ChartboostSDK.Chartboost.Create ();
					SetupDelegates();
				}
			}
		}

		/// <summary>
		/// Does no check that Init has run; the name is turned into an SDK location with
		/// locationFromName.
		/// </summary>
		public static void showInterstitial (string locationName) 
		{
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName(locationName));
		}

        /// <summary>
        /// Uses +=, so handlers stay subscribed once for every Init call that reaches this point; a
        /// second successful Init would make each handler run twice per event.
        /// </summary>
        private static void SetupDelegates () {
            
            ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
            ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
            ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
            ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
            ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
            ChartboostSDK.Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
            ChartboostSDK.Chartboost.didDismissMoreApps += didDismissMoreApps;
            ChartboostSDK.Chartboost.didCloseMoreApps += didCloseMoreApps;
            ChartboostSDK.Chartboost.didClickMoreApps += didClickMoreApps;
            ChartboostSDK.Chartboost.didCacheMoreApps += didCacheMoreApps;
            ChartboostSDK.Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
            ChartboostSDK.Chartboost.didDisplayMoreApps += didDisplayMoreApps;
            ChartboostSDK.Chartboost.didFailToRecordClick += didFailToRecordClick;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
            ChartboostSDK.Chartboost.didCacheInPlay += didCacheInPlay;
            ChartboostSDK.Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
            ChartboostSDK.Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
            ChartboostSDK.Chartboost.willDisplayVideo += willDisplayVideo;
        }

        //////////////////  Delegates  ///////////////////////


        private static void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
            
            // The failure is logged only; no retry or reload is requested here.
            AY_Debug.Log (string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
        }
        
        private static void didDismissInterstitial(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didDismissInterstitial: " + location);
        }
        
        private static void didCloseInterstitial(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didCloseInterstitial: " + location);
            
        }
        private static void didClickInterstitial(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didClickInterstitial: " + location);
            // Interstitial click is one of only two events in this class that are reported to
            // AY_GTA, both tagged "screen" and "chartboost".
            AY_GTA.TrackeventAdClick ("screen", "chartboost");

        }
        
        private static void didCacheInterstitial(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didCacheInterstitial: " + location);
        }
        
        /// <summary>
        /// Returning true lets the SDK go ahead with every interstitial; returning false here would
        /// block display at all locations.
        /// </summary>
        private static bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("shouldDisplayInterstitial @" + location + " : " + true);
            return true;
        }
        
        private static void didDisplayInterstitial(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didDisplayInterstitial: " + location);
            // The display callback, not the cache or will-display callback, is where an ad view is
            // counted.
            AY_GTA.TrackeventAdView ("screen", "chartboost");
        }

        private static void didFailToLoadMoreApps(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
            
            AY_Debug.Log (string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
        }
        
        private static void didDismissMoreApps(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log (string.Format("didDismissMoreApps at location: {0}", location));
        }
        
        private static void didCloseMoreApps(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log (string.Format("didCloseMoreApps at location: {0}", location));
        }

        private static void didClickMoreApps(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log (string.Format("didClickMoreApps at location: {0}", location));
        }
        
        private static void didCacheMoreApps(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log (string.Format("didCacheMoreApps at location: {0}", location));
        }
        
        /// <summary>
        /// Same rule as for interstitials: always true, so More Apps display is never blocked.
        /// </summary>
        private static bool shouldDisplayMoreApps(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log (string.Format("shouldDisplayMoreApps at location: {0}: {1}", location, true));
            return true;
        }
        
        private static void didDisplayMoreApps(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didDisplayMoreApps: " + location);
        }

        /// <summary>
        /// Carries a CBClickError rather than a CBImpressionError and is only logged.
        /// </summary>
        private static void didFailToRecordClick(ChartboostSDK.CBLocation location, ChartboostSDK.CBClickError error) {
            AY_Debug.Log (string.Format("didFailToRecordClick: {0} at location: {1}", error, location));
        }

        private static void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
            
            AY_Debug.Log (string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
        }
        
        private static void didDismissRewardedVideo(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didDismissRewardedVideo: " + location);
        }
        
        private static void didCloseRewardedVideo(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didCloseRewardedVideo: " + location);
            
        }
        private static void didClickRewardedVideo(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didClickRewardedVideo: " + location);
            
        }
        
        private static void didCacheRewardedVideo(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didCacheRewardedVideo: " + location);
        }
        
        /// <summary>
        /// Always true, so rewarded videos are never blocked at any location.
        /// </summary>
        private static bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("shouldDisplayRewardedVideo @" + location + " : " + true);
            return true;
        }
        
        /// <summary>
        /// The reward amount is logged only; no reward is granted in this handler.
        /// </summary>
        private static void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward) {
            
            AY_Debug.Log (string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        }
        
        private static void didDisplayRewardedVideo(ChartboostSDK.CBLocation location) {
            
            AY_Debug.Log ("didDisplayRewardedVideo: " + location);
        }
        private static void didCacheInPlay(ChartboostSDK.CBLocation location) {
            AY_Debug.Log ("didCacheInPlay called: " + location);
        }
        private static void didFailToLoadInPlay(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
            AY_Debug.Log (string.Format("didFailToLoadInPlay: {0} at location: {1}",error, location));
        }
        /// <summary>
        /// Unlike the other handlers it receives no location, so the log line has none.
        /// </summary>
        private static void didPauseClickForConfirmation() {
            AY_Debug.Log ("didPauseClickForConfirmation called");
        }
        private static void willDisplayVideo(ChartboostSDK.CBLocation location) {
            // Logs the location ahead of video display; no tracking is sent from this event.
            AY_Debug.Log ("willDisplayVideo: " + location);
        }
	}
}
