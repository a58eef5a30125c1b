/*
 * End-to-end tests of the game scene's pause, game-over, end-of-world, invite-lock and save-me
 * flows, driven through the engine host. Each test starts with Scenes.Start for a clean engine,
 * prefs and statics. It then uses the PlayTests helpers to start a level, presses buttons by
 * invoking their onClick listeners and advances simulated time with RunSeconds, RunFrames or
 * Frame. Its assertions check time scale, menu visibility, HUD text, log lines and statics. A
 * scene reload replaces GameController.instance, so tests that cross one use Reloaded and keep the
 * controller it returns. Each test ends with Scenes.NoErrors, so any script exception fails it.
 */
using System.Reflection;
using EngineHost;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PauseAndEndTests
    {
        /// <summary>
        /// GameObject.Find only sees active objects, so the button's panel must be showing or the
        /// lookup comes back null and the call fails. Where several active objects share a name,
        /// such as ButtonNoThanks in the save-me and end-world menus, only one of them is clicked.
        /// </summary>
        static void Click(string button)
        {
            GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        // Runs until the game scene has been loaded again; returns its controller.
        static GameController Reloaded()
        {
            // The current controller is kept so the wait can tell the newly loaded scene's
            // controller from the old one.
            GameController old = GameController.instance;
            // Asserting on RunUntil's result turns a scene that never reloads into a failure;
            // requiring non-null as well as different keeps a cleared instance from counting as
            // the new one.
            Assert.True(Host.RunUntil(() => GameController.instance != old && GameController.instance != null));
            // One more frame, as in Scenes.Open, so the new scene's Start methods have run before
            // callers read its menus and HUD.
            Host.Frame();
            return GameController.instance;
        }

        [Fact]
        public void PausingStopsTimeAndResumingRampsItBack()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            Host.RunSeconds(30f);
            MenuPause pause = GameController.instance.mPause;
            Click("ButtonPause");
            Assert.True(pause.panelPaused.activeSelf);
            // Pausing stops the game clock completely rather than slowing it.
            Assert.Equal(0f, Time.timeScale);
            // bannerView is a non-public instance field of AdMob, read by reflection to see
            // whether pausing showed the banner; if it is renamed or made static, GetField finds
            // nothing and this line fails.
            BannerView banner = (BannerView)typeof(AdMob).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(AdsManager.Instance.AdsAdMob);
            Assert.True(banner.IsVisible);
            // Ad and analytics calls are checked only through lines written to the host log.
            Assert.Contains(Host.Log, l => l.Contains("CB: didDisplayInterstitial"));
            pause.buttonTakeScreenshot.onClick.Invoke();
            // A frame passes before the log is checked for the screenshot's app event.
            Host.Frame();
            Assert.Contains(Host.Log, l => l.Contains("FB: app event TakeScreenshot"));

            // Pressing and releasing the Menu key over two frames resumes the game just as the
            // resume button would.
            Host.Key(KeyCode.Menu, true);
            Host.RunFrames(2);
            Host.Key(KeyCode.Menu, false);
            Assert.False(pause.panelPaused.activeSelf);
            Assert.False(banner.IsVisible);
            // Time comes back gradually: 0.05 just after resuming, 0.1 about 1.1 s later and full
            // speed by about 3.1 s. Three decimals absorb float rounding.
            Assert.Equal(0.05f, Time.timeScale, 3);
            Host.RunSeconds(1.1f);
            Assert.Equal(0.1f, Time.timeScale, 3);
            Host.RunSeconds(2f);
            Assert.Equal(1f, Time.timeScale);

            Click("ButtonPause");
            pause.buttonTestEndLevel.onClick.Invoke();
            // While paused, the test end-level button clears every block within four simulated
            // seconds.
            Host.RunSeconds(4f);
            Assert.Empty(PlayTests.Tagged("Block"));
            Click("ButtonPause");
            Click("ButtonBackToMenu");
            // Leaving for the menu restores a time scale of 1 before the next frame runs, so the
            // menu scene is not left frozen.
            Assert.Equal(1f, Time.timeScale);
            Host.Frame();
            Assert.Equal("MenuStart", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void GameOverShowsTheResultAndNextPlaysTheNextLevel()
        {
            Scenes.Start();
            PlayTests.Win(PlayTests.Ball(0, 0));
            MenuGameOver m = GameController.instance.mGameOver;
            // Only the start of the time text is checked, leaving the exact elapsed seconds free.
            Assert.StartsWith("Time: 00:0", m.textTime.text);
            Assert.Equal("Score: 600", m.textScore.text);
            Assert.Equal("Score level: 600", m.textScoreLevel.text);
            Assert.Equal("Best score: 600", m.textBestScore.text);
            Assert.Equal("Life: 4", m.textLife.text);
            Assert.Equal("World: 0", m.textWorld.text);
            Assert.Equal("Level: 1", m.textLevel.text);
            // Next reloads the game scene, so the old controller is stale afterwards and the one
            // from Reloaded is used.
            m.buttonNext.onClick.Invoke();
            GameController gc = Reloaded();
            Assert.Equal("Level: 2", gc.mInfo.textLevel.text);
            // Lives and score carry over into the next level of the same world.
            Assert.Equal("04", HUD.Instance.textLife.text);
            Assert.Equal(600, HUD.Instance.Score);
            Scenes.NoErrors();
        }

        [Fact]
        public void TheEndOfWorldZeroOffersWorldOne()
        {
            Scenes.Start();
            // In NextLevelFollowsTheWorldOrder, level 1 is where world 0 moves on to world 1. So
            // Next here opens the end-of-world menu in the same scene, offering Desert to buy.
            PlayTests.Win(PlayTests.Ball(0, 1));
            GameController.instance.mGameOver.buttonNext.onClick.Invoke();
            Host.Frame();
            MenuEndWorld end = GameController.instance.mEndWorld;
            Assert.True(end.gameObject.activeSelf);
            Assert.Equal("Desert", end.textWorldName.text);
            Assert.Equal("BUY", end.textButtonSelectWorld.text);
            // In this setup the purchase fails: OnFailed is logged, the menu stays open and the
            // button still reads BUY.
            Click("ButtonSelect");
            Host.RunFrames(5);
            Assert.Contains(Host.Log, l => l.Contains("OnFailed"));
            Assert.True(end.gameObject.activeSelf);
            Assert.Equal("BUY", end.textButtonSelectWorld.text);
            // Declining reloads at world 0, level 0, the same wrap-around NextLevel gives when
            // Desert is not bought.
            Click("ButtonNoThanks");
            Reloaded();
            Assert.Equal(0, GameController.worldNum);
            Assert.Equal(0, GameController.levelNum);
            Scenes.NoErrors();
        }

        [Fact]
        public void AnInviteLockedNextLevelAsksForInvites()
        {
            Scenes.Start();
            // With Ice.Invite at 1, Next after world 2 level 0 shows a message instead of loading.
            // Its second button leads to 0/0, matching the NextLevel row for the same inputs.
            PlayerPrefs.SetInt("Ice.Invite", 1);
            PlayTests.Win(PlayTests.Ball(2, 0));
            GameController.instance.mGameOver.buttonNext.onClick.Invoke();
            // The message is found by type because the game scene layout adds one MenuMessage to
            // its canvas.
            MenuMessage mm = Scenes.Find<MenuMessage>();
            Assert.True(mm.Content.activeSelf);
            Assert.StartsWith("Invite friends", mm.TextMessage.text);
            mm.Button2.onClick.Invoke();
            Reloaded();
            Assert.Equal(0, GameController.worldNum);
            Assert.Equal(0, GameController.levelNum);
            Scenes.NoErrors();
        }

        [Fact]
        public void NextLevelFollowsTheWorldOrder()
        {
            Scenes.Start();
            string desert = PurchaseManager.kProductIDWorld01;
            // Each row holds world, level, Desert bought (1 = yes), Ice.Invite, then the expected
            // world and level. Traced: 0/0 goes to 0/1; 0/1 without Desert wraps to 0/0; 0/1 with
            // Desert goes to 1/0; 0/1 without Desert but Ice.Invite 2 goes to 2/0.
            int[][] cases = {
                new[] { 0, 0, 0, 0, 0, 1 }, new[] { 0, 1, 0, 0, 0, 0 }, new[] { 0, 1, 1, 0, 1, 0 },
                new[] { 0, 1, 0, 2, 2, 0 }, new[] { 2, 0, 0, 1, 0, 0 }, new[] { 1, 1, 1, 2, 2, 0 } };
            foreach (int[] c in cases)
            {
                PlayerPrefs.SetString(desert, c[2] == 1 ? "purchased" : "");
                PlayerPrefs.SetInt("Ice.Invite", c[3]);
                GameController.worldNum = c[0];
                GameController.levelNum = c[1];
                // NextLevel runs on the statics alone, with no scene load.
                GameController.NextLevel();
                Assert.Equal(c[4] + "/" + c[5], GameController.worldNum + "/" + GameController.levelNum);
            }
            GameController.worldNum = GameController.levelNum = 1;
            Assert.Equal("Ice", GameController.GetNextWorld().name);
        }

        [Fact]
        public void SaveMeStopsTimeAndARewardedVideoAddsLives()
        {
            Scenes.Start();
            PlayTests.Ball(0, 0);
            Click("ButtonPause");
            // The pause panel offers the rewarded video, and the HUD reads 04 lives straight after
            // it is clicked.
            Assert.True(GameController.instance.mPause.buttonWatchVideo.gameObject.activeSelf);
            GameController.instance.mPause.buttonWatchVideo.onClick.Invoke();
            Assert.Equal("04", HUD.Instance.textLife.text);
            Click("ButtonResume");
            // Four seconds cover the resume ramp, which the first test shows reaching full speed
            // by about 3.1 s.
            Host.RunSeconds(4f);

            GameController gc = GameController.instance;
            // Activating save-me directly stops time. Declining restores it, hides the menu and
            // leaves the game-over Again button showing.
            gc.mSaveMe.gameObject.SetActive(true);
            Assert.Equal(0f, Time.timeScale);
            Click("ButtonNoThanks");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(gc.mSaveMe.gameObject.activeSelf);
            Assert.True(gc.mGameOver.buttonAgain.gameObject.activeSelf);
            // Again replays the same level with one life fewer and all four blocks back.
            gc.mGameOver.buttonAgain.onClick.Invoke();
            gc = Reloaded();
            Assert.Equal(0, GameController.levelNum);
            Assert.Equal("03", HUD.Instance.textLife.text);
            Assert.Equal(4, PlayTests.Tagged("Block").Length);
            Scenes.NoErrors();
        }
    }
}
