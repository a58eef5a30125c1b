// Stand-in for the Google Mobile Ads InterstitialAd: an ad service, not rebuilt. LoadAd answers at
// once (OnAdLoaded, or OnAdFailedToLoad for an empty ad unit id); Show of a loaded ad ends in OnAdClosed;
// a destroyed ad is no longer loaded.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                loaded = false;
                if (OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "The ad unit id is empty." });
                return;
            }
            loaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Destroy() { loaded = false; }

        // An interstitial is shown once: it is no longer loaded after it closes.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
