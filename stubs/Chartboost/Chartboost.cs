// Stand-in for the Chartboost SDK (ChartboostSDK): ads show nothing; showInterstitial raises, for its location,
// shouldDisplayInterstitial, then (if allowed) didDisplayInterstitial, didCloseInterstitial and
// didDismissInterstitial, synchronously. The settings are kept in memory.
using System;

namespace ChartboostSDK
{
    /// <summary>
    /// Both error enums are empty here, whereas the SDK's enums name the failure causes.
    /// </summary>
    public enum CBClickError { }
    public enum CBImpressionError { }

    public class CBLocation
    {
        readonly string name;

        private CBLocation(string name) { this.name = name; }

        public static CBLocation locationFromName(string name) => new CBLocation(name ?? "");

        public override string ToString() => name;
    }

    public class CBSettings : UnityEngine.ScriptableObject
    {
        static string iosAppId = "", iosAppSecret = "", androidAppId = "", androidAppSecret = "", amazonAppId = "", amazonAppSecret = "";
        static int androidPlatformIndex;

        public void SetIOSAppId(string id) => iosAppId = id;
        public void SetIOSAppSecret(string secret) => iosAppSecret = secret;
        public void SetAndroidAppId(string id) => androidAppId = id;
        public void SetAndroidAppSecret(string secret) => androidAppSecret = secret;
        public void SetAmazonAppId(string id) => amazonAppId = id;
        public void SetAmazonAppSecret(string secret) => amazonAppSecret = secret;
        public void SetAndroidPlatformIndex(int index) => androidPlatformIndex = index;

        public static string getIOSAppId() => iosAppId;
        public static string getIOSAppSecret() => iosAppSecret;
        // Platform index 0 is Google Play, 1 Amazon.
        public static string getSelectAndroidAppId() => androidPlatformIndex == 1 ? amazonAppId : androidAppId;
        public static string getSelectAndroidAppSecret() => androidPlatformIndex == 1 ? amazonAppSecret : androidAppSecret;
    }

    public class Chartboost
    {
        static Chartboost instance;

        private Chartboost() { }

        public static Chartboost Create() => instance ?? (instance = new Chartboost());

        /// <summary>
        /// Apart from the four interstitial events that showInterstitial raises, no event here is
        /// ever raised by this stub, whereas the SDK raises them as ads cache, fail, are clicked or
        /// reward.
        /// </summary>
        public static event Action didPauseClickForConfirmation;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay, didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCacheInPlay, didCacheInterstitial, didCacheMoreApps, didCacheRewardedVideo;
        public static event Action<CBLocation> didClickInterstitial, didClickMoreApps, didClickRewardedVideo;
        public static event Action<CBLocation> didCloseInterstitial, didCloseMoreApps, didCloseRewardedVideo;
        public static event Action<CBLocation> didDismissInterstitial, didDismissMoreApps, didDismissRewardedVideo;
        public static event Action<CBLocation> didDisplayInterstitial, didDisplayMoreApps, didDisplayRewardedVideo, willDisplayVideo;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial, shouldDisplayMoreApps, shouldDisplayRewardedVideo;

        public static void showInterstitial(CBLocation location)
        {
            if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
            didDisplayInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
            didDismissInterstitial?.Invoke(location);
        }
    }
}
