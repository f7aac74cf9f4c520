// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): ads load and show nothing, raising the events
// the callers listen to, synchronously: LoadAd raises AdLoaded; an interstitial's Show raises AdOpened, then AdClosed.
using System;

namespace GoogleMobileAds
{
    // Only so that the namespace named by `using GoogleMobileAds;` exists.
    internal static class StandIn { }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        private AdSize() { }
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }
    }

    public interface IInAppPurchaseHandler { }

    public interface IInAppPurchaseResult
    {
        void FinishPurchase();
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public void LoadAd(AdRequest request) => AdLoaded?.Invoke(this, EventArgs.Empty);
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        // An interstitial shows once: it is no longer loaded after Show.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
        public void SetInAppPurchaseHandler(IInAppPurchaseHandler handler) { }
    }
}
