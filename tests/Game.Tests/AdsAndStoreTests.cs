/*
 * Drives the game's ads, purchase and backend paths through the EngineHost scene runner and judges
 * them by what they leave: lines in Host.Log, PlayerPrefs values, the AdMob banner's visibility
 * and label text. Every test opens with Scenes.Start, most then Boot, click buttons by name and
 * advance frames or seconds before asserting, and every one closes with Scenes.NoErrors. Banner
 * and Ads depend on exact names: the private bannerView field and the text of the interstitial
 * display log line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BackendStandIn;
using EngineHost;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AdsAndStoreTests
    {
        // The ads test menu (MenuStart.ButtonTest loads it): each button wired to the method of its name.
        static void LayoutMenuTest()
        {
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            MenuTest mt = canvas.AddComponent<MenuTest>();
            mt.t_time = StartScenes.Label(canvas, "TextTime");
            mt.MenuStartName = StartScenes.Start;
            mt.BtnStartGame = StartScenes.Button(canvas, "ButtonStartGame", null);
            foreach (string n in new[] { "ButtonAdmobShow", "ButtonAdmobHide", "ButtonAdmobInterstitial", "ButtonShowInterstitial" })
            {
                // m is declared inside the loop, so each button's lambda captures its own method
                // and not the last one.
                MethodInfo m = typeof(MenuTest).GetMethod(n);
                StartScenes.Button(canvas, n, () => m.Invoke(mt, null));
            }
        }

        static BannerView BannerOf(AdMob admob)
        {
            // The field is private, so it needs NonPublic | Instance; a renamed field makes
            // GetField return null and GetValue throw.
            FieldInfo f = typeof(AdMob).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance);
            return (BannerView)f.GetValue(admob);
        }

        static bool Banner() { return BannerOf(AdsManager.Instance.AdsAdMob).IsVisible; }

        /// <summary>
        /// Each log line with this display-callback prefix counts as one fullscreen ad shown.
        /// </summary>
        static int Ads() { return Host.Log.Count(l => l.StartsWith("[Log] CB: didDisplayInterstitial")); }

        static void Click(string name) { FacebookTests.Click(name); }

        /// <summary>
        /// A product carrying only an id; tests pass it straight to ProcessPurchase to stand for a
        /// payment the store reported.
        /// </summary>
        static PurchaseEventArgs Paid(string id) { return new PurchaseEventArgs(new Product(new ProductDefinition(id))); }

        [Fact]
        public void AdsTestMenuShowsAndHidesBannerAndTimesFullscreenAds()
        {
            Scenes.Start();
            Host.RegisterScene("MenuTestScene", LayoutMenuTest);
            Scenes.Boot();
            Assert.True(Banner());
            Scenes.Find<MenuStart>().ButtonTest();
            Host.RunFrames(2);
            Click("ButtonAdmobHide");
            Assert.False(Banner());
            Click("ButtonAdmobShow");
            Assert.True(Banner());

            // The first request is refused because the 30-second interval has not passed; after 30
            // s the label reads "30s / 30", the ad shows, and the label restarts at "0s / 30".
            Click("ButtonShowInterstitial");
            Assert.Equal(0, Ads());
            Host.RunSeconds(30);
            Assert.Equal("30s / 30", Scenes.Find<MenuTest>().t_time.text);
            Click("ButtonShowInterstitial");
            Assert.Equal(1, Ads());
            Assert.Equal("0s / 30", Scenes.Find<MenuTest>().t_time.text);
            Click("ButtonAdmobInterstitial");
            Assert.Contains("[Log] AdMob: Interstitial OnAdLoaded event received.", Host.Log);
            Assert.True(AdsManager.ADS_HasRewardedVideo());

            Click("ButtonStartGame");
            Assert.Equal("MenuStart", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void FullscreenAdShowsAtMostOncePerBackendInterval()
        {
            Scenes.Start();
            Scenes.Backend().AdsFullscreenTime = 5;
            Scenes.Play(0, 0);
            Host.RunSeconds(5);
            Assert.Equal(5, AdsManager.Instance.DurationOfAds);
            Click("ButtonPause");
            Assert.Equal(1, Ads());
            Click("ButtonPause");
            Host.RunSeconds(2);
            Click("ButtonPause");
            Assert.Equal(1, Ads());
            Click("ButtonPause");
            Host.RunSeconds(4);
            Click("ButtonPause");
            Assert.Equal(2, Ads());
            Scenes.NoErrors();
        }

        [Fact]
        public void OnIPhoneTheAdsUseTheIOSIdsEachInterstitialIsNewAndTheBannerGoesWithAdMob()
        {
            // The Android ids are copied into the iOS fields and then nulled, so a successful load
            // and Chartboost start can only have used the iOS fields.
            Scenes.Start();
            Host.Platform = RuntimePlatform.IPhonePlayer;
            Host.LoadScene(StartScenes.Intro);
            AdMob admob = Scenes.Find<AdMob>();
            admob.AdUnitIdIOS = admob.AdUnitIdAndroid;
            admob.InterstitialAdUnitIdIOS = admob.InterstitialAdUnitIdAndroid;
            admob.AdUnitIdAndroid = admob.InterstitialAdUnitIdAndroid = null;
            ChartboostManager cb = Scenes.Find<ChartboostManager>();
            cb.ChartboostIdIOS = cb.ChartboostIdAndroid;
            cb.ChartboostSignatureIOS = cb.ChartboostSignatureAndroid;
            cb.ChartboostIdAndroid = null;
            Assert.True(Host.RunUntil(() => Host.ActiveScene == StartScenes.Start));
            Assert.Contains("[Log] AdMob: OnAdLoaded event received.", Host.Log);
            Assert.True(ChartboostSDK.Chartboost.isInitialized());
            admob.ShowInterstitial();
            admob.ShowInterstitial();
            Assert.Equal(2, Host.Log.Count(l => l == "[Log] AdMob: Interstitial OnAdClosed event received."));

            // The banner is taken while AdMob still exists; one frame carries out Destroy, after
            // which that banner must be hidden.
            BannerView banner = BannerOf(admob);
            Object.Destroy(admob);
            Host.Frame();
            Assert.False(banner.IsVisible);
            Scenes.NoErrors();
        }

        [Fact]
        public void RemovedAdsStayRemovedInTheNextRunButRewardedVideoPlays()
        {
            Scenes.Start();
            Scenes.Boot();
            Scenes.Find<PurchaseManager>().ProcessPurchase(Paid(PurchaseManager.kProductIDRemoveAds));

            Scenes.Start(keepPrefs: true);
            GameController gc = Scenes.Play(0, 0);
            Assert.False(Banner());
            Host.RunSeconds(31);
            Click("ButtonPause");
            Assert.False(Banner());
            Assert.Equal(0, Ads());
            Button video = Scenes.Find<MenuPause>().buttonWatchVideo;
            Assert.True(video.gameObject.activeSelf);
            video.onClick.Invoke();
            Assert.Equal(4, gc.Life);
            Scenes.NoErrors();
        }

        [Fact]
        public void RemoveAdsBuyStartsStoreFailsUnpaidAndAProcessedPurchaseRemovesAds()
        {
            Scenes.Start();
            Scenes.Boot();
            PurchaseManager pm = Scenes.Find<PurchaseManager>();
            List<string> failed = new List<string>(), bought = new List<string>();
            pm.OnFailed += (p, r) => failed.Add(p.definition.id);
            pm.OnSuccess += e => bought.Add(e.purchasedProduct.definition.id);
            string id = PurchaseManager.kProductIDRemoveAds;

            Scenes.Find<MenuStart>().buttonRemoveAds.onClick.Invoke();
            Assert.Contains("[Log] OnInitialized: SUCCESS", Host.Log);
            Assert.Equal(new[] { id }, failed);
            Assert.Equal("", PlayerPrefs.GetString(id));
            Assert.True(Banner());

            pm.ProcessPurchase(Paid(id));
            Assert.Equal(new[] { id }, bought);
            Assert.Equal("purchased", PlayerPrefs.GetString(id));
            Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
            Assert.False(Banner());
            Scenes.NoErrors();
        }

        [Fact]
        public void UnpaidWorldStaysForSaleWhenBoughtAgain()
        {
            Scenes.Start();
            Scenes.Boot();
            Scenes.Open("MenuWorld");
            MenuSelectWorld desert = Object.FindObjectsOfType<MenuSelectWorld>().Single(c => c.worldNum == 1);
            int failed = 0;
            Scenes.Find<PurchaseManager>().OnFailed += (p, r) => failed++;
            desert.SelectWorld();
            desert.SelectWorld();
            Host.RunFrames(2);
            Assert.Equal(2, failed);
            Assert.Single(Host.Log, l => l == "[Log] OnInitialized: SUCCESS");
            Assert.Equal("", PlayerPrefs.GetString(PurchaseManager.kProductIDWorld01));
            Assert.Equal("BUY", desert.textButtonSelectWorld.text);
            Assert.Equal("MenuWorld", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void RestoreRunsOnlyOnApplePlatformsOnceTheStoreIsUp()
        {
            Scenes.Start();
            Scenes.Boot();
            PurchaseManager pm = Scenes.Find<PurchaseManager>();
            pm.RestorePurchases();
            Assert.Contains("[Log] RestorePurchases FAIL. Not initialized.", Host.Log);
            pm.BuyWorld02();
            pm.RestorePurchases();
            Assert.Contains("[Log] RestorePurchases FAIL. Not supported on this platform. Current = Android", Host.Log);
            foreach (RuntimePlatform p in new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.OSXPlayer })
            {
                Host.Platform = p;
                pm.RestorePurchases();
            }
            Assert.Equal(2, Host.Log.Count(l => l == "[Log] RestorePurchases started ..."));
            Assert.Equal(2, Host.Log.Count(l => l.StartsWith("[Log] RestorePurchases continuing: True")));
            Scenes.NoErrors();
        }

        [Fact]
        public void BackendPollsDataTakesWonStateAndScoreAndAnotherDeviceReadsStateBack()
        {
            Scenes.Start();
            BackendStore store = Scenes.Backend();
            store.AdsFullscreenTime = 12;
            Scenes.FacebookUser(1);
            Scenes.Boot();
            Host.RunFrames(2);
            Assert.Equal(12, AdsManager.Instance.DurationOfAds);
            Assert.Equal("{\"ads_fullscreen_time\":12}", PlayerPrefs.GetString("BrasariaApiData"));

            FacebookTests.SignIn();
            // levelNum is static, so it must be set before the game scene opens.
            GameController.levelNum = 0;
            Scenes.Open(Scenes.GameScene);
            FacebookTests.WinLevel();
            ScoreEntry score = store.Scores.Single();
            Assert.Equal("100", score.FbUserId);
            Assert.Equal(400f, score.Score);
            string state = store.GetState("100");
            Assert.Contains("\"levelNum\":1", state);
            GameController.instance.mGameOver.buttonBackToMenu.onClick.Invoke();
            Host.RunFrames(2);
            Click("ButtonLeaderboard");
            Assert.Equal("400", Scenes.Find<FacebookManager>().TextScore.text);

            // Start without keepPrefs leaves nothing local, so the saved state can only come back
            // from the backend; Continue turns on only after sign-in.
            Scenes.Start();
            Scenes.Backend().SaveState("100", state);
            Scenes.FacebookUser(1);
            Scenes.Boot();
            Host.RunFrames(2);
            Assert.False(Scenes.Find<MenuStart>().buttonContinue.interactable);
            FacebookTests.SignIn();
            Assert.True(Scenes.Find<MenuStart>().buttonContinue.interactable);
            Assert.Equal(1, GameController.lastLevelNum);
            Scenes.NoErrors();
        }

        [Fact]
        public void WithoutNetworkErrorsAreLoggedCachedDataUsedAndGameGoesOn()
        {
            Scenes.Start();
            Scenes.Backend().AdsFullscreenTime = 7;
            Scenes.Boot();
            Host.RunFrames(2);

            Scenes.Start(keepPrefs: true);
            Scenes.FacebookUser(1);
            Scenes.Boot();
            Host.RunSeconds(1.5f);
            Assert.Equal(7, AdsManager.Instance.DurationOfAds);
            Assert.Contains("[Log] BrasariaApi: errorCannot resolve destination host", Host.Log);
            Click("ButtonLeaderboard");
            Assert.Equal(0, Scenes.Find<FacebookManager>().Leaderboard.transform.childCount);
            Click("ButtonBack");
            GameController.levelNum = 0;
            Scenes.Open(Scenes.GameScene);
            FacebookTests.WinLevel();
            Assert.Equal(1, GameController.lastLevelNum);
            Scenes.NoErrors();
        }
    }
}
