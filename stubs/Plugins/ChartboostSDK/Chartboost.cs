// Stand-in for the Chartboost SDK: an ad service, not rebuilt. Caching and showing are answered at
// once through the events; a completed rewarded video pays CHARTBOOST_REWARD (default 1).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        private static bool initialized;
        private static bool autoCacheAds;
        private static readonly HashSet<CBLocation> cachedMoreApps = new HashSet<CBLocation>();
        private static readonly HashSet<CBLocation> cachedRewardedVideos = new HashSet<CBLocation>();

        static Chartboost() { EngineHost.Host.Resetting += Reset; }

        private static void Reset()
        {
            initialized = false;
            autoCacheAds = false;
            cachedMoreApps.Clear();
            cachedRewardedVideos.Clear();
            didInitialize = null;
            didFailToLoadInterstitial = null; didDismissInterstitial = null; didCloseInterstitial = null;
            didClickInterstitial = null; didCacheInterstitial = null; shouldDisplayInterstitial = null;
            didDisplayInterstitial = null;
            didFailToLoadMoreApps = null; didDismissMoreApps = null; didCloseMoreApps = null;
            didClickMoreApps = null; didCacheMoreApps = null; shouldDisplayMoreApps = null; didDisplayMoreApps = null;
            didFailToRecordClick = null;
            didFailToLoadRewardedVideo = null; didDismissRewardedVideo = null; didCloseRewardedVideo = null;
            didClickRewardedVideo = null; didCacheRewardedVideo = null; shouldDisplayRewardedVideo = null;
            didCompleteRewardedVideo = null; didDisplayRewardedVideo = null;
            didCacheInPlay = null; didFailToLoadInPlay = null; didPauseClickForConfirmation = null; willDisplayVideo = null;
        }

        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation> didDismissMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didClickMoreApps;
        public static event Action<CBLocation> didCacheMoreApps;
        public static event Func<CBLocation, bool> shouldDisplayMoreApps;
        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation> didCacheInPlay;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
        public static event Action didPauseClickForConfirmation;
        public static event Action<CBLocation> willDisplayVideo;

        // Initialises only with an app id and signature; didInitialize tells which.
        public static void CreateWithAppId(string appId, string appSignature)
        {
            // Any non-empty app id and signature succeed, with no check against Chartboost's
            // servers, and didInitialize fires within this call rather than later.
            initialized = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appSignature);
            if (didInitialize != null) didInitialize(initialized);
        }

        public static bool isInitialized() { return initialized; }

        /// <summary>
        /// This only stores the flag, and nothing here reads it. With auto-caching on, the SDK
        /// caches the next ad after one is shown, but here a shown rewarded video stays uncached
        /// until cacheRewardedVideo is called again.
        /// </summary>
        public static void setAutoCacheAds(bool autoCache) { autoCacheAds = autoCache; }

        public static bool hasMoreApps(CBLocation location) { return initialized && cachedMoreApps.Contains(location); }

        public static bool hasRewardedVideo(CBLocation location) { return initialized && cachedRewardedVideos.Contains(location); }

        public static void cacheMoreApps(CBLocation location)
        {
            if (!initialized) return;
            cachedMoreApps.Add(location);
            Raise(didCacheMoreApps, location);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (!initialized) return;
            cachedRewardedVideos.Add(location);
            Raise(didCacheRewardedVideo, location);
        }

        /// <summary>
        /// The ad shows at once with no cached ad and no network. Display and close both fire
        /// within this call, whereas the SDK raises them later, as the ad is shown and then closed
        /// by the user.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            if (!initialized || !ShouldDisplay(shouldDisplayInterstitial, location)) return;
            Raise(didDisplayInterstitial, location);
            Raise(didCloseInterstitial, location);
        }

        public static void showMoreApps(CBLocation location)
        {
            if (!initialized || !ShouldDisplay(shouldDisplayMoreApps, location)) return;
            Raise(didDisplayMoreApps, location);
            Raise(didCloseMoreApps, location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!initialized) return;
            if (!cachedRewardedVideos.Contains(location))
            {
                if (didFailToLoadRewardedVideo != null) didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                return;
            }
            if (!ShouldDisplay(shouldDisplayRewardedVideo, location)) return;
            cachedRewardedVideos.Remove(location);
            Raise(didDisplayRewardedVideo, location);
            int reward;
            // The reward comes from the CHARTBOOST_REWARD environment variable, or 1 if it is
            // unset or not an integer ("5" pays 5, "x" pays 1). The SDK instead passes the reward
            // set for the app on Chartboost's side.
            string setting = Environment.GetEnvironmentVariable("CHARTBOOST_REWARD");
            if (!int.TryParse(setting, NumberStyles.Integer, CultureInfo.InvariantCulture, out reward)) reward = 1;
            if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, reward);
            Raise(didCloseRewardedVideo, location);
        }

        private static bool ShouldDisplay(Func<CBLocation, bool> ask, CBLocation location)
        {
            return ask == null || ask(location);
        }

        private static void Raise(Action<CBLocation> e, CBLocation location)
        {
            if (e != null) e(location);
        }
    }

    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;
        private CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public enum CBImpressionError { NoAdFound }

    // No click is ever recorded here, so no click error is ever raised.
    public enum CBClickError { }
}
