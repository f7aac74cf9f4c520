// Stand-in for the Adjust SDK (com.adjust.sdk): analytics are accepted and dropped; no attribution is reported.
using System;

namespace com.adjust.sdk
{
    public class Adjust : UnityEngine.MonoBehaviour
    {
        public static void start(AdjustConfig adjustConfig) { }
        public static void trackEvent(AdjustEvent adjustEvent) { }
    }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment) { }
        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust") { }
        public void setLogLevel(AdjustLogLevel logLevel) { }
        public void setStartAutomatically(bool startAutomatically) { }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { }
        public void setRevenue(double amount, string currency) { }
    }

    public class AdjustAttribution
    {
        /// <summary>
        /// Both properties lack setters and stay null here; in the SDK they carry the reported
        /// attribution.
        /// </summary>
        public string trackerName { get; }
        public string clickLabel { get; }
    }

    public enum AdjustEnvironment { Production }
    public enum AdjustLogLevel { Info }
}
