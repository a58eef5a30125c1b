/*
 * Test menu that wires buttons to ad, Facebook and scene-start actions. Start takes the AdMob and
 * Chartboost managers from the AdsManager singleton when it is present, and hides the start button
 * if no scene name is set. Update keeps the ads timer text current.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuTest : MonoBehaviour {
    public AdsManager Ads;
    public AdMob AdsAdMob;
    public ChartboostManager AdsCB;
    public iADBanner AdsIAd;

    public Text t_time;

    public Button BtnStartGame;
    public string MenuStartName;

    // Use this for initialization
    void Start ()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Ads = AdsManager.Instance;
        if (Ads != null)
        {
            // The inspector-assigned ad fields are overwritten only when the singleton exists;
            // otherwise they keep their serialized values.
            AdsAdMob = Ads.AdsAdMob;
            AdsCB = Ads.AdsCB;
        }

        if (BtnStartGame != null)
        {
            if (string.IsNullOrEmpty(MenuStartName))
            {
                BtnStartGame.gameObject.SetActive(false);
            }
            else
            {
                BtnStartGame.onClick.AddListener(ButtonStartGame);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (Ads != null && t_time != null)
        {
            // E.g. LastShowAds 12 and DurationOfAds 30 display as "12s / 30".
            t_time.text = Ads.LastShowAds + "s / " + Ads.DurationOfAds;
        }
    }

    public void ButtonStartGame()
    {
        SceneManager.LoadScene(MenuStartName);
    }

    public void ButtonAdmobShow()
    {
        // Like the other ad handlers below, this needs its manager field to be set, either from
        // Start or in the inspector.
        AdsAdMob.ShowBanner ();
    }

    public void ButtonAdmobHide()
    {
        AdsAdMob.HideBanner ();
    }

    public void ButtonIAdShow()
    {
    }

    public void ButtonIAdHide ()
    {
    }

    public void ButtonAdmobInterstitial()
    {
        AdsAdMob.RequestInterstitial ();
    }

    public void ButtonCBInterstitial()
    {
        AdsCB.ShowInterstitial ();
    }

    public void ButtonShowInterstitial ()
    {
        Ads.ShowFullscreen ();
    }

    public void ButtonFBInvite ()
    {
        // The Facebook handlers go through FacebookController.Instance, which must exist when the
        // button is pressed.
        FacebookController.Instance.FBInvite ();
    }

    public void ButtonFBLogout ()
    {
        FacebookController.Instance.FBLogout ();
    }

    public void ButtonFBInit()
    {
        FacebookController.Instance.FBInit ();
    }
}
