/*
 * Coordinates the ads of AdMob and Chartboost and lives across scenes. A fullscreen ad shows at
 * most once per DurationOfAds seconds, Chartboost's first and AdMob's when Chartboost is not
 * initialised. Chartboost's messages reach this object through ChartboostManager.EventHandlers and
 * become the OnCacheMoreApps and OnCompleteRewardedVideo events. Once ads are removed (stored in
 * PlayerPrefs, so also after a restart) neither the banner nor fullscreen ads show; a rewarded
 * video that the player asks for still does.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private const string key_RemoveAds = "RemoveAds";

    private static AdsManager instance;
    public static AdsManager Instance
    {
        get
        {
            return instance;
        }
    }

    public AdMob AdsAdMob;
    public ChartboostManager AdsCB;

    public int DurationOfAds = 30;

    public delegate void OnCacheMoreAppsAction();
    public delegate void OnCompleteRewardedVideoAction(int reward);

    public event OnCacheMoreAppsAction OnCacheMoreApps;
    public event OnCompleteRewardedVideoAction OnCompleteRewardedVideo;

    private float last_show_time;

    /// <summary>
    /// Seconds since the last fullscreen ad, or since start when none has shown yet.
    /// </summary>
    public int LastShowAds
    {
        get
        {
            return (int)(Time.realtimeSinceStartup - last_show_time);
        }
    }

    public bool HasMoreApps
    {
        get
        {
            return AdsCB.HasMoreApps;
        }
    }

    private static bool IsRemoveAds
    {
        get
        {
            return PlayerPrefs.GetInt(key_RemoveAds, 0) == 1;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        last_show_time = Time.realtimeSinceStartup;
        if (IsRemoveAds)
        {
            AdsAdMob.ShowBannerAtStart = false;
        }
    }

    public void ShowFullscreen()
    {
        if (IsRemoveAds || LastShowAds < DurationOfAds)
        {
            return;
        }
        if (!AdsCB.ShowInterstitial())
        {
            AdsAdMob.ShowInterstitial();
        }
        last_show_time = Time.realtimeSinceStartup;
    }

    public void CBDidCacheMoreApps()
    {
        if (OnCacheMoreApps != null)
            OnCacheMoreApps();
    }

    public void CBDidCompleteRewardedVideo(int reward)
    {
        if (OnCompleteRewardedVideo != null)
            OnCompleteRewardedVideo(reward);
    }

    public static void ADS_ShowBanner()
    {
        if (instance != null && !IsRemoveAds)
        {
            instance.AdsAdMob.ShowBanner();
        }
    }

    public static void ADS_HideBanner()
    {
        if (instance != null)
        {
            instance.AdsAdMob.HideBanner();
        }
    }

    public static void ADS_ShowFullscreen()
    {
        if (instance != null)
        {
            instance.ShowFullscreen();
        }
    }

    public static void ADS_ShowRewardedVideo()
    {
        if (instance != null)
        {
            instance.AdsCB.ShowRewardedVideo();
        }
    }

    public static bool ADS_HasRewardedVideo()
    {
        return instance != null && instance.AdsCB.HasRewardedVideo;
    }

    public static void ADS_RemoveAds()
    {
        if (instance != null)
        {
            PlayerPrefs.SetInt(key_RemoveAds, 1);
            PlayerPrefs.Save();
            instance.AdsAdMob.HideBanner();
        }
    }
}
