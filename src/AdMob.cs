/*
 * Shows a top-of-screen smart banner and on-demand interstitial ads through the Google Mobile Ads
 * API, taking per-platform ad unit ids from CConfig when it is set and from this component's own
 * fields otherwise. Start requests the banner at once, and show_banner keeps the wanted visibility
 * so that a banner that loads later still matches the latest ShowBanner or HideBanner call. An
 * interstitial is requested only when ShowInterstitial finds none, is shown as soon as it loads,
 * and is destroyed after it closes or fails, so the next call starts a new request. Interstitial
 * events are passed on by SendMessage to the EventHandlers objects, and OnDestroy unhooks and
 * destroys whichever ads remain.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMob : MonoBehaviour
{
    /// <summary>
    /// When assigned, its ad unit ids take precedence over the four string fields below.
    /// </summary>
    public BRASARIA.CustomConfig CConfig;

    /// <summary>
    /// Each entry receives the interstitial events by method name; objects without a matching
    /// method are skipped because of DontRequireReceiver.
    /// </summary>
    public GameObject[] EventHandlers;

	public string AdUnitIdAndroid;
	public string AdUnitIdIOS;
	public string InterstitialAdUnitIdAndroid;
	public string InterstitialAdUnitIdIOS;
    /// <summary>
    /// Added to every ad request as a test device id, next to "SIMULATOR".
    /// </summary>
    public string TestDevice;
    private BannerView bannerView;
    private InterstitialAd interstitial;

	public bool ShowBannerAtStart = true;
	/// <summary>
	/// Wanted banner visibility, kept apart from bannerView because ShowBanner or HideBanner may
	/// run before the banner has loaded.
	/// </summary>
	private bool show_banner;

    private void Awake()
    {
        // Whatever name the object had in the scene, it is renamed "AdMob" before Start runs.
        gameObject.name = "AdMob";
    }

    void Start()
	{
		Debug.Log("AdMob: Start");

		// Requesting first means bannerView is already set when ShowBanner runs; HandleOnAdLoaded
		// applies show_banner again once loading ends.
		RequestBanner();

		if (ShowBannerAtStart) {
			ShowBanner();
		}
    }

    /// <summary>
    /// These three forwarders relay the interstitial events under the same method names to each
    /// EventHandlers entry, in array order.
    /// </summary>
    public void AdMobInterstitialHandleOnAdLoaded()
    {
        foreach (GameObject go in EventHandlers)
        {
            go.SendMessage("AdMobInterstitialHandleOnAdLoaded", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void AdMobInterstitialHandleOnAdFailedToLoad()
    {
        foreach (GameObject go in EventHandlers)
        {
            go.SendMessage("AdMobInterstitialHandleOnAdFailedToLoad", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void AdMobInterstitialHandleOnAdClosed()
    {
        foreach (GameObject go in EventHandlers)
        {
            go.SendMessage("AdMobInterstitialHandleOnAdClosed", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// With no interstitial, this only starts a load, and the ad then appears from
    /// InterstitialHandleOnAdLoaded rather than from here; with one present, it is shown directly.
    /// </summary>
    public void ShowInterstitial()
	{
        if (interstitial == null)
        {
            RequestInterstitial();
        }
        else
        {
            interstitial.Show();
        }
	}

	public void ShowBanner()
	{
		show_banner = true;
		if (bannerView != null) {
			bannerView.Show();
		}
	}

	public void HideBanner()
	{
		show_banner = false;
		if (bannerView != null) {
			bannerView.Hide();
		}
	}

	/// <summary>
	/// Example: on RuntimePlatform.IPhonePlayer with CConfig set this returns CConfig.AdUnitIdIOS;
	/// on every other platform, the editor included, it returns the Android id.
	/// </summary>
	private string GetAdBannerId()
	{
		string AdId = string.Empty;
        if (CConfig != null)
        {
            AdId = Application.platform == RuntimePlatform.IPhonePlayer ? CConfig.AdUnitIdIOS : CConfig.AdUnitIdAndroid;
        }
        else
        {
            AdId = Application.platform == RuntimePlatform.IPhonePlayer ? AdUnitIdIOS : AdUnitIdAndroid;
        }
		return AdId;
	}

	private string GetAdInterstitialId()
	{
        string AdId = string.Empty;
        if (CConfig != null)
        {
            AdId = Application.platform == RuntimePlatform.IPhonePlayer ? CConfig.InterstitialAdUnitIdIOS : CConfig.InterstitialAdUnitIdAndroid;
        }
        else
        {
            AdId = Application.platform == RuntimePlatform.IPhonePlayer ? InterstitialAdUnitIdIOS : InterstitialAdUnitIdAndroid;
        }
        return AdId;
	}

    public void RequestBanner()
	{
		string id = GetAdBannerId();
		
		// Handlers are attached before LoadAd, so the load result always reaches HandleOnAdLoaded
		// or HandleOnAdFailedToLoad.
		bannerView = new BannerView(id, AdSize.SmartBanner, AdPosition.Top);
		bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		bannerView.OnAdLoaded += HandleOnAdLoaded;

		AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice(TestDevice).Build();

		bannerView.LoadAd(request);
    }

    public void RequestInterstitial()
	{		
		string id = GetAdInterstitialId();
		
		// Replaces the interstitial reference; the three handlers attached below drive showing it
		// and clearing it afterwards.
		interstitial = new InterstitialAd(id);
		interstitial.OnAdFailedToLoad += InterstitialHandleOnAdFailedToLoad;
		interstitial.OnAdLoaded += InterstitialHandleOnAdLoaded;
		interstitial.OnAdClosed += InterstitialHandleOnAdClosed;
		
		AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice(TestDevice).Build();
		
		interstitial.LoadAd(request);
    }

    #region Banner callback handlers

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("AdMob: OnAdLoaded event received.");
		// Applies whatever visibility was last requested, since ShowBanner or HideBanner may have
		// been called while the load was still pending.
		if (show_banner) {
			bannerView.Show ();
		} else {
			bannerView.Hide ();
		}
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("AdMob: Failed to load: " + args.Message);
    }
    #endregion


    #region Interstitial callback handlers

    public void InterstitialHandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("AdMob: Interstitial OnAdLoaded event received.");
		// Showing on load is what makes a single ShowInterstitial call enough to display an ad.
		interstitial.Show();
        AdMobInterstitialHandleOnAdLoaded();
    }

    public void InterstitialHandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("AdMob: Interstitial Failed to load: " + args.Message);
        // Destroying and clearing the failed ad lets the next ShowInterstitial start a new request
        // instead of calling Show on it.
        interstitial.Destroy();
        interstitial = null;
        AdMobInterstitialHandleOnAdFailedToLoad();
    }

    public void InterstitialHandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("AdMob: Interstitial OnAdClosed event received.");
        // An interstitial shows once: the next ShowInterstitial requests a new one.
        interstitial.Destroy();
        interstitial = null;
        AdMobInterstitialHandleOnAdClosed();
    }
    #endregion



    void OnDestroy()
	{
        #region Dispose BannerView object
        // Handlers are removed before Destroy so that no further ad event calls into this
        // component.
        if (bannerView != null)
		{
            bannerView.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
            bannerView.OnAdLoaded -= HandleOnAdLoaded;
            bannerView.Destroy();
        }
        #endregion
        #region Dispose InterstitialAd object
        if (interstitial != null)
        {
            interstitial.OnAdFailedToLoad -= InterstitialHandleOnAdFailedToLoad;
            interstitial.OnAdLoaded -= InterstitialHandleOnAdLoaded;
            interstitial.OnAdClosed -= InterstitialHandleOnAdClosed;
            interstitial.Destroy();
		}
		#endregion
		interstitial = null;
        bannerView = null;
        MonoBehaviour.print("AdMob: Was destroyed");
	}
}
