// Stand-in for the Google Mobile Ads BannerView: an ad service, not rebuilt. LoadAd answers at once
// (OnAdLoaded, or OnAdFailedToLoad for an empty ad unit id); Show/Hide keep the visible state; Destroy
// removes the banner.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        // Host-only (tests): whether the banner is shown, as the last Show/Hide left it.
        public bool IsVisible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                if (OnAdFailedToLoad != null)
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "The ad unit id is empty." });
            }
            else if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public void Show() { IsVisible = true; }

        public void Hide() { IsVisible = false; }

        public void Destroy() { IsVisible = false; }
    }
}
