/*
 * Drives the game's settings menu, debug menu, level list and config files through the test host,
 * and checks what each one shows, stores and writes. Every test starts with Scenes.Start and ends
 * with Scenes.NoErrors. In between, it sets up state through PlayerPrefs, registered resources and
 * button clicks. Click fires a named button's onClick directly, so that object has to be active in
 * the loaded scene. InTempDir runs the file-writing tools in a throwaway working directory. The
 * written file is then registered as a resource, so a later Load reads what was saved even after
 * the folder is gone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EngineHost;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsAndToolsTests
    {
        static void Click(string name)
        {
            // GameObject.Find returns only active objects, so a wrong or inactive name gives null
            // and this line throws.
            GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        }

        // Runs the body with a fresh temp folder as the current directory (the tools write relative paths).
        static void InTempDir(string dir, Action<string> body)
        {
            // The old directory is kept so the finally block can restore it even when an assertion
            // inside body throws. The "N" Guid format gives a unique folder name without dashes.
            string old = Directory.GetCurrentDirectory();
            string tmp = Path.Combine(Path.GetTempPath(), "bb-tools-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(tmp, dir));
            Directory.SetCurrentDirectory(tmp);
            // The working directory is restored before the recursive delete, so the folder being
            // removed is no longer the current directory.
            try { body(tmp); }
            finally { Directory.SetCurrentDirectory(old); Directory.Delete(tmp, true); }
        }

        [Fact]
        public void SettingsStoredReadBackAndSavedOnBack()
        {
            Scenes.Start();
            // The high score is stored before Boot so that the settings menu can show it as "500".
            PlayerPrefs.SetInt("HI_SCORE", 500);
            Scenes.Boot();
            Host.Frame();
            Click("ButtonSettings");
            Host.RunFrames(2);
            MenuSettings ms = Scenes.Find<MenuSettings>();
            // With no saved settings, the expected defaults are full volume and vibration on.
            Assert.Equal(1f, ms.soundVolume.value);
            Assert.True(ms.vibrate.isOn);
            Assert.Equal("500", ms.TextHiScore.text);
            // The slider changes AudioListener.volume at once. The vibrate toggle only shows up in
            // MenuSettings.isVibrate after Back is pressed.
            ms.soundVolume.value = 0.3f;
            ms.vibrate.isOn = false;
            Assert.Equal(0.3f, AudioListener.volume);
            Click("ButtonBack");
            Host.Frame();
            Assert.Equal("MenuStart", Host.ActiveScene);
            Assert.False(MenuSettings.isVibrate);

            // Reopening the scene gives a new component, which proves the values were saved and
            // not just held on the old instance.
            Scenes.Open("MenuSettings");
            ms = Scenes.Find<MenuSettings>();
            Assert.Equal(0.3f, ms.soundVolume.value);
            Assert.False(ms.vibrate.isOn);
            Scenes.NoErrors();
        }

        [Fact]
        public void HighScoreRefreshedFromServerState()
        {
            Scenes.Start();
            // The server copy has hi_score 900, above any local value. The test expects login to
            // pull that state, so the settings text shows 900.
            Scenes.Backend().SaveState("100", JsonUtility.ToJson(new GameState { levelNum = 0, hi_score = 900 }));
            Scenes.FacebookUser(1);
            Scenes.Boot();
            FacebookController.Instance.FBLogin();
            Scenes.Open("MenuSettings");
            Host.Frame();
            Assert.Equal("900", Scenes.Find<MenuSettings>().TextHiScore.text);
            Scenes.NoErrors();
        }

        [Fact]
        public void DebugMenuUnlocksLocksAndInforms()
        {
            Scenes.Start();
            Scenes.Open("Empty");
            MenuGameTestInfo info = null;
            // The debug menu is built in code with buttons wired to MenuGameTest handlers. The
            // info panel starts inactive so that ButtonInfo's activation can be checked.
            Host.Build(() =>
            {
                GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
                MenuGameTest mgt = canvas.AddComponent<MenuGameTest>();
                GameObject infoObject = StartScenes.Child(canvas, "MenuGameTestInfo");
                info = mgt.m_info = infoObject.AddComponent<MenuGameTestInfo>();
                info.t = StartScenes.Label(infoObject, "Text");
                infoObject.SetActive(false);
                StartScenes.Button(canvas, "ButtonUnlockAll", mgt.ButtonUnlockAllLevel);
                StartScenes.Button(canvas, "ButtonLockAll", mgt.ButtonLockAllLevel);
                StartScenes.Button(canvas, "ButtonClearInvite", mgt.ButtonClearInviteLevel);
                StartScenes.Button(canvas, "ButtonInfo", mgt.ButtonShowInfoAboutLevels);
                StartScenes.Button(canvas, "ButtonBack", mgt.ButtonBackToMenu);
            });
            Host.Frame();
            // The invite level is stored after the scene is built, and the info text then reports
            // it as LevelForInvite:2.
            PlayerPrefs.SetInt("Ice.Invite", 2);

            Click("ButtonUnlockAll");
            // World indices 0 to 2 match the three worlds in the level list. Unlocking all sets
            // each one to 2, which equals the maxLevel:2 the info text reports.
            for (int w = 0; w < 3; w++) Assert.Equal(2, GameController.UnlockedLevel(w));
            Click("ButtonInfo");
            Assert.True(info.gameObject.activeSelf);
            Assert.Contains("Ice LevelForInvite:2 maxLevel:2\r\nUnlockedLevel:2\r\n", info.t.text);
            Click("ButtonClearInvite");
            Assert.Equal(0, PlayerPrefs.GetInt("Ice.Invite"));
            Click("ButtonLockAll");
            for (int w = 0; w < 3; w++) Assert.Equal(0, GameController.UnlockedLevel(w));
            Click("ButtonInfo");
            // After locking, the text starts with the first world and no world shows
            // UnlockedLevel:2 any more.
            Assert.StartsWith("Spring LevelForInvite:0 maxLevel:2\r\nUnlockedLevel:0\r\n", info.t.text);
            Assert.DoesNotContain("UnlockedLevel:2", info.t.text);

            Click("ButtonBack");
            Host.Frame();
            Assert.Equal("MenuStart", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void LevelListSavedAndLoadedBack()
        {
            Scenes.Start();
            // Load reads from resources rather than disk, so the saved AllLevels.xml is read back
            // and registered as Levels/AllLevels before the temp folder is deleted.
            InTempDir("Assets/BRASARIA_GAME/Resources/Levels", tmp =>
            {
                AllLevelsXML alx = AllLevelsXML.Load();
                alx.worlds[0].maxLevel = 7;
                alx.worlds[2].levels.Add("Level03");
                alx.Save();
                string file = Path.Combine(tmp, "Assets/BRASARIA_GAME/Resources/Levels/AllLevels.xml");
                Host.RegisterResource("Levels/AllLevels", new TextAsset(File.ReadAllText(file)));
            });
            AllLevelsXML back = AllLevelsXML.Load();
            Assert.Equal(new[] { "Spring", "Desert", "Ice" }, back.worlds.ConvertAll(w => w.name));
            Assert.Equal(7, back.worlds[0].maxLevel);
            Assert.Equal(PurchaseManager.kProductIDWorld01, back.worlds[1].inApp);
            Assert.True(back.worlds[2].isAvailableForInvite);
            Assert.Equal(new[] { "Level01", "Level02", "Level03" }, back.worlds[2].levels);
            Scenes.NoErrors();
        }

        [Fact]
        public void ConfigPerPlatformWrittenBack()
        {
            Scenes.Start();
            // Entries can carry a sys platform attribute, and one has none. On the default
            // platform the Android value wins, and the IOS-only APPLE_ID comes back null.
            Host.RegisterResource("Config", new TextAsset("<config><!-- ids --><SKU>bb</SKU><APPLE_ID sys=\"IOS\">42</APPLE_ID>"
                + "<ADS_CHARTBOOST_APP_ID sys=\"Android\">cb-a</ADS_CHARTBOOST_APP_ID>"
                + "<ADS_CHARTBOOST_APP_ID sys=\"IOS\">cb-i</ADS_CHARTBOOST_APP_ID><ADS_CHARTBOOST_APP_ID>cb</ADS_CHARTBOOST_APP_ID></config>"));
            Assert.Equal("cb-a", Config.ADS_CHARTBOOST_APP_ID);
            Assert.Null(Config.APPLE_ID);
            Assert.Equal("http://brasaria.example/index.php?refid=bb.link.Android&v=1.0&p=Android", Config.getUrl("link"));
            // loadConfig groups keys by platform and puts entries without a sys attribute under
            // "All".
            Dictionary<string, Dictionary<string, string>> all = Config.Instance.loadConfig("Android");
            Assert.Equal("bb", all["All"]["SKU"]);
            Assert.Equal("42", all["IOS"]["APPLE_ID"]);
            Assert.Equal("cb-i", all["IOS"]["ADS_CHARTBOOST_APP_ID"]);

            InTempDir("Assets/BRASARIA/Resources", tmp =>
            {
                string file = Path.Combine(tmp, "Assets/BRASARIA/Resources/Config.xml");
                Config.Instance.createEmpty();
                Assert.DoesNotContain("SKU", File.ReadAllText(file));
                // The dictionary written here must come back unchanged when the file is read in as
                // the Config resource and loaded again.
                Config.Instance.saveConfig(all);
                Config.Instance.createEmpty();
                Host.RegisterResource("Config", new TextAsset(File.ReadAllText(file)));
            });
            Dictionary<string, Dictionary<string, string>> back = Config.Instance.loadConfig("Android");
            Assert.Equal(all, back);
            // Once the platform is switched to iPhone, fresh instances pick the IOS values for
            // both keys.
            Host.Platform = RuntimePlatform.IPhonePlayer;
            Assert.Equal("42", new FreshConfig()["APPLE_ID"]);
            Assert.Equal("cb-i", new FreshConfig()["ADS_CHARTBOOST_APP_ID"]);
            Scenes.NoErrors();
        }

        /// <summary>
        /// Gives a new Config instance for the indexer after the platform has changed.
        /// </summary>
        class FreshConfig : Config { }

        [Fact]
        public void HiScoreOnlyRisesTotalAddsUp()
        {
            Scenes.Start();
            // The HI_SCORE setter keeps the maximum: 300 then 200 stays 300, and 301 replaces it.
            // The TOTAL_SCORE setter adds instead, so 300 then 200 gives 500.
            GlobalHelper.HI_SCORE = 300;
            GlobalHelper.HI_SCORE = 200;
            Assert.Equal(300, GlobalHelper.HI_SCORE);
            GlobalHelper.HI_SCORE = 301;
            Assert.Equal(301, GlobalHelper.HI_SCORE);
            GlobalHelper.TOTAL_SCORE = 300;
            GlobalHelper.TOTAL_SCORE = 200;
            Assert.Equal(500, GlobalHelper.TOTAL_SCORE);
            Scenes.NoErrors();
        }
    }
}
