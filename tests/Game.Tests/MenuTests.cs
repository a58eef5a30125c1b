/*
 * Exercises the menu flow from boot to a running level. It covers the intro scene that keeps the
 * shared managers alive, the start menu buttons, continuing a recorded or imported game and
 * choosing a difficulty. It also covers the sliding world cards with their free, invite and store
 * unlock rules, the level grid, the loading panel and the loading screen. Tests reset with
 * Scenes.Start and seed PlayerPrefs, GameController statics or a backend save before Boot where a
 * flow depends on them. Click here runs no frames, so each test advances time itself before
 * checking the scene, static game state, PlayerPrefs or the log.
 */
using System;
using EngineHost;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Only invokes onClick; callers must run frames or seconds afterwards for scene loads and
        /// slides to happen.
        /// </summary>
        static void Click(string name)
        {
            GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// Finds a world card by its displayed name. Array.Find returns null when no card matches,
        /// so a later member access on the result throws.
        /// </summary>
        static MenuSelectWorld Card(string world)
        {
            return Array.Find(UnityEngine.Object.FindObjectsOfType<MenuSelectWorld>(), c => c.textWorldName.text == world);
        }

        /// <summary>
        /// One frame after opening lets the world menu's startup code run before a test reads the
        /// cards.
        /// </summary>
        static void OpenWorlds()
        {
            Scenes.Open("MenuWorld");
            Host.Frame();
        }

        /// <summary>
        /// Stores a GameState as JSON under player id 100, signs in a user with six friends and
        /// boots. It then logs in explicitly, so the import happens only after the start menu
        /// already exists.
        /// </summary>
        static void SignedInWithState(GameState state)
        {
            Scenes.Backend().SaveState("100", JsonUtility.ToJson(state));
            Scenes.FacebookUser(6);
            Scenes.Boot();
            Host.Frame();
            FacebookController.Instance.FBLogin();
        }

        [Fact]
        public void FirstSceneOpensStartMenuAndKeepsManagers()
        {
            Scenes.Start();
            Scenes.Boot();
            // Boot is expected to stop the screen from sleeping.
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            Scenes.Open("MenuSettings");
            // The intro and every manager are still found after moving to another scene, so they
            // survive scene loads.
            Assert.NotNull(Scenes.Find<MenuIntro>());
            Assert.NotNull(Scenes.Find<MusicManager>());
            Assert.NotNull(Scenes.Find<FacebookController>());
            Assert.NotNull(Scenes.Find<BrasariaApi>());
            Assert.NotNull(Scenes.Find<AdsManager>());
            Assert.NotNull(Scenes.Find<LoadingScreen>());
            // Escape on the settings scene is expected to request that the application quit.
            Host.Key(KeyCode.Escape, true);
            Host.Frame();
            Assert.True(Host.QuitRequested);
            Scenes.NoErrors();
        }

        [Fact]
        public void EmptyStartSceneNameWarnsAndStays()
        {
            Scenes.Start();
            Scenes.Open("Empty");
            // The fresh intro has no start scene name, so it logs a warning and the host stays on
            // the current scene.
            Host.Build(() => new GameObject("MenuIntro").AddComponent<MenuIntro>());
            Host.RunFrames(3);
            Assert.Contains("[Warning] MenuIntro: MenuStart null", Host.Log);
            Assert.Equal("Empty", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void StartMenuButtons()
        {
            Scenes.Start();
            // The volume and the last world and level are set before boot so the start menu reads
            // them when it starts.
            PlayerPrefs.SetFloat("SettingsKeySoundVolume", 0.4f);
            GameController.lastWorldNum = 1;
            GameController.lastLevelNum = 1;
            Scenes.Boot();
            Host.Frame();
            MenuStart menu = Scenes.Find<MenuStart>();
            Assert.Equal(0.4f, AudioListener.volume);
            // A recorded last level makes Continue interactable. New games reset that value to -1,
            // as the difficulty test shows.
            Assert.True(menu.buttonContinue.interactable);
            Assert.False(menu.buttonCBMoreApps.gameObject.activeSelf);
            // The more-apps button is hidden at first and appears within one and a half seconds.
            Host.RunSeconds(1.5f);
            Assert.True(menu.buttonCBMoreApps.gameObject.activeSelf);

            Click("ButtonLink");
            Click("ButtonHowToPlay");
            // The link and how-to-play buttons open two URLs in that order; the second carries one
            // extra query parameter.
            Assert.Equal(new[] {
                "http://brasaria.example/index.php?refid=brickbreaker.link.Android&v=1.0&p=Android",
                "http://brasaria.example/index.php?refid=brickbreaker.link.Android&v=1.0&sw=2&p=Android" }, Host.OpenedUrls);
            Click("ButtonMoreApps");
            Assert.Contains("[Log] CB: didDisplayMoreApps: Default", Host.Log);
            menu.buttonRemoveAds.onClick.Invoke(); // hidden by Start, still wired
            // With no payment available, the purchase only logs, naming the remove-ads product id.
            Assert.Contains("[Log] Purchasing: no payment for " + PurchaseManager.kProductIDRemoveAds, Host.Log);
            Click("ButtonNewGame");
            // New Game opens the difficulty panel instead of loading a scene.
            Assert.True(menu.msd.gameObject.activeSelf);

            Click("ButtonSettings");
            Host.Frame();
            Assert.Equal("MenuSettings", Host.ActiveScene);
            // The start menu is reopened because each scene-changing press leaves it.
            Scenes.Open("MenuStart");
            Click("ButtonLeaderboard");
            Host.Frame();
            Assert.Equal("Leaderboard", Host.ActiveScene);

            Scenes.Open("MenuStart");
            Click("ButtonContinue");
            Assert.True(Host.RunUntil(() => Host.ActiveScene == Scenes.GameScene));
            Host.Frame();
            // Continue goes through loading to the game scene and restores the recorded world and
            // level.
            Assert.True(GameController.continueLastGame);
            Assert.Equal(1, GameController.worldNum);
            Assert.Equal(1, GameController.levelNum);
            Assert.NotNull(GameController.instance);
            Scenes.NoErrors();
        }

        [Fact]
        public void ContinueFollowsRecordedAndImportedLastLevel()
        {
            Scenes.Start();
            SignedInWithState(new GameState { levelNum = 1, worldNum = 2, life = 2, score = 300, hi_score = 900,
                gameDifficulty = GameController.GameDifficultyType.Hard });
            // The start menu shown before login keeps Continue disabled. Reopening it two frames
            // later picks up the imported state.
            Assert.False(Scenes.Find<MenuStart>().buttonContinue.interactable);
            Scenes.Open("MenuStart");
            Host.RunFrames(2);
            Assert.True(Scenes.Find<MenuStart>().buttonContinue.interactable);
            // The imported save fills GameController's last-game statics, and its high score goes
            // to GlobalHelper.
            Assert.Equal(1, GameController.lastLevelNum);
            Assert.Equal(2, GameController.lastWorldNum);
            Assert.Equal(2, GameController.lastLife);
            Assert.Equal(300, GameController.lastScore);
            Assert.Equal(GameController.GameDifficultyType.Hard, GameController.lastGameDifficulty);
            Assert.Equal(900, GlobalHelper.HI_SCORE);
            Scenes.NoErrors();
        }

        [Fact]
        public void BackendUnreachableStartMenuStillWorks()
        {
            Scenes.Start();
            // No backend is seeded, so the API call after login fails with a resolve error that is
            // only logged. The menu keeps Continue disabled and other buttons still work.
            Scenes.FacebookUser(6);
            Scenes.Boot();
            FacebookController.Instance.FBLogin();
            Scenes.Open("MenuStart");
            Host.RunFrames(2);
            Assert.Contains("[Log] BrasariaApi: errorCannot resolve destination host", Host.Log);
            Assert.False(Scenes.Find<MenuStart>().buttonContinue.interactable);
            Click("ButtonSettings");
            Host.Frame();
            Assert.Equal("MenuSettings", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void DifficultyResetsLastGameAndOpensWorlds()
        {
            Scenes.Start();
            Scenes.Boot();
            string[] buttons = { "ButtonEasy", "ButtonNormal", "ButtonHard" };
            // Easy, Normal and Hard map in order to enum values 0 to 2 and to ball speed rates of
            // 0.7, 1 and 1.3.
            float[] rates = { 0.7f, 1f, 1.3f };
            for (int i = 0; i < 3; i++)
            {
                // A last level is recorded before each choice to show that starting a new game
                // clears it to -1.
                GameController.lastLevelNum = 1;
                Scenes.Open("MenuStart");
                Click("ButtonNewGame");
                Click(buttons[i]);
                Host.Frame();
                Assert.Equal("MenuWorld", Host.ActiveScene);
                Assert.Equal((GameController.GameDifficultyType)i, GameController.gameDifficulty);
                Assert.Equal(rates[i], GameController.GetSpeedBallRate());
                Assert.Equal(-1, GameController.lastLevelNum);
            }
            Scenes.NoErrors();
        }

        [Fact]
        public void WorldCardsAndFreeWorldOpensLevels()
        {
            Scenes.Start();
            Scenes.Boot();
            OpenWorlds();
            // Three world cards: Spring is free and shows SELECT, Desert is a store world showing
            // BUY, and Ice has an image sprite.
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<MenuSelectWorld>().Length);
            Assert.Equal("SELECT", Card("Spring").textButtonSelectWorld.text);
            Assert.Equal("BUY", Card("Desert").textButtonSelectWorld.text);
            Assert.NotNull(Card("Ice").img.sprite);
            // Selecting the free world opens level selection for world 0.
            Card("Spring").SelectWorld();
            Host.Frame();
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Assert.Equal(0, GameController.worldNum);
            Scenes.NoErrors();
        }

        [Fact]
        public void ArrowsSlideOneCardAndHideAtEnds()
        {
            Scenes.Start();
            OpenWorlds();
            MenuWorld mw = Scenes.Find<MenuWorld>();
            // Spring's x position measures how far the whole row of cards has moved.
            Func<float> springX = () => Card("Spring").transform.localPosition.x;
            // At the first card only the right arrow is shown.
            Assert.False(mw.buttonL.gameObject.activeSelf);
            Assert.True(mw.buttonR.gameObject.activeSelf);
            Click("ButtonRight");
            Host.RunSeconds(1f);
            // One press slides the row by one card width, 800 units, within a second.
            Assert.Equal(-800f, springX());
            Assert.True(mw.buttonL.gameObject.activeSelf && mw.buttonR.gameObject.activeSelf);
            Click("ButtonRight");
            Host.RunSeconds(1f);
            Assert.Equal(-1600f, springX());
            Assert.True(mw.buttonL.gameObject.activeSelf);
            // At the last of three cards the right arrow hides.
            Assert.False(mw.buttonR.gameObject.activeSelf);
            // The test expects SlideMenu(0) to leave the cards where they are.
            mw.SlideMenu(0);
            Host.RunSeconds(1f);
            Assert.Equal(-1600f, springX());
            Click("ButtonLeft");
            Host.RunSeconds(1f);
            Click("ButtonLeft");
            Host.RunSeconds(1f);
            // Two left presses return to the first card and hide the left arrow again.
            Assert.Equal(0f, springX());
            Assert.False(mw.buttonL.gameObject.activeSelf);
            Assert.True(mw.buttonR.gameObject.activeSelf);
            Scenes.NoErrors();
        }

        [Fact]
        public void AnInactiveWorldLeavesNoEmptyCard()
        {
            Scenes.Start();
            string all = ((TextAsset)Resources.Load("Levels/AllLevels")).text;
            // The level data is reloaded with Desert marked unavailable on Android and registered
            // in place of the resource before the menu opens.
            Host.RegisterResource("Levels/AllLevels", new TextAsset(all.Replace("<name>Desert</name>", "<name>Desert</name><isAvailableOnANDROID>false</isAvailableOnANDROID>")));
            OpenWorlds();
            Click("ButtonRight");
            Host.RunSeconds(1f);
            // With Desert gone only two cards remain. One right slide puts Ice at the origin and
            // hides the right arrow, leaving no empty slot.
            Assert.Equal(0f, Card("Ice").transform.localPosition.x);
            Assert.False(Scenes.Find<MenuWorld>().buttonR.gameObject.activeSelf);
            Scenes.NoErrors();
        }

        [Fact]
        public void InviteWorldAsksInvitesFirstThenUnlocks()
        {
            Scenes.Start();
            Scenes.FacebookUser(6);
            Scenes.Boot();
            OpenWorlds();
            Card("Ice").SelectWorld();
            Host.Frame();
            // The first select on the invite world stays on the world menu and opens the invite
            // panel with six friends.
            Assert.Equal("MenuWorld", Host.ActiveScene);
            MenuInviteFriends mif = Scenes.Find<MenuInviteFriends>();
            Assert.NotNull(mif);
            Toggle[] friends = mif.Invites.GetComponentsInChildren<Toggle>();
            Assert.Equal(6, friends.Length);
            for (int i = 0; i < 5; i++) friends[i].isOn = true;
            Click("ButtonCheck");
            // Five checked friends meet the minimum. The unlock is stored at once, before the
            // scene changes a frame later.
            Assert.Equal(2, PlayerPrefs.GetInt("Ice.Invite"));
            Host.Frame();
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Assert.Equal(2, GameController.worldNum);

            OpenWorlds();
            // Once unlocked, selecting the world goes straight to level selection.
            Card("Ice").SelectWorld();
            Host.Frame();
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void StoreWorldBuyUnpaidThenPurchaseOpensIt()
        {
            Scenes.Start();
            OpenWorlds();
            Card("Desert").SelectWorld();
            Host.Frame();
            Assert.Equal("MenuWorld", Host.ActiveScene);
            Assert.Equal("BUY", Card("Desert").textButtonSelectWorld.text);
            // An unpaid store world keeps the menu and the BUY label, and no record exists under
            // the product id key.
            Assert.Equal("", PlayerPrefs.GetString(PurchaseManager.kProductIDWorld01));

            Product bought = new Product(new ProductDefinition(PurchaseManager.kProductIDWorld01));
            // The purchase is simulated by calling ProcessPurchase with a product for that id,
            // which opens the level menu for world 1.
            Scenes.Find<PurchaseManager>().ProcessPurchase(new PurchaseEventArgs(bought));
            Host.Frame();
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Assert.Equal(1, GameController.worldNum);

            OpenWorlds();
            // The purchase is remembered, so the card now shows SELECT and opens directly.
            Assert.Equal("SELECT", Card("Desert").textButtonSelectWorld.text);
            Card("Desert").SelectWorld();
            Host.Frame();
            Assert.Equal("MenuSelectLevel", Host.ActiveScene);
            Scenes.NoErrors();
        }

        /// <summary>
        /// Sets the world before opening the level menu, whose buttons depend on it. Returns the
        /// buttons in hierarchy order.
        /// </summary>
        static Button[] OpenLevels(int world)
        {
            GameController.worldNum = world;
            Scenes.Open("MenuSelectLevel");
            return Scenes.Find<MenuSelectLevel>().panel.GetComponentsInChildren<Button>();
        }

        [Fact]
        public void LevelButtonLoadsThatLevel()
        {
            Scenes.Start();
            Scenes.Boot();
            GameController.SetUnlockedLevel(1, 1);
            Button[] levels = OpenLevels(1);
            // World 1 lists two levels, labelled 01 and 02 for indexes 0 and 1.
            Assert.Equal(new[] { "01", "02" }, Array.ConvertAll(levels, b => b.GetComponentInChildren<Text>().text));
            levels[1].onClick.Invoke();
            Assert.True(Host.RunUntil(() => Host.ActiveScene == Scenes.GameScene));
            Host.Frame();
            Assert.NotNull(GameController.instance);
            Assert.Equal(1, GameController.levelNum);
            Assert.Equal(1, GameController.worldNum);

            OpenLevels(0);
            // Back from the level menu returns to the world menu.
            Click("ButtonBack");
            Host.Frame();
            Assert.Equal("MenuWorld", Host.ActiveScene);
            Scenes.NoErrors();
        }

        [Fact]
        public void LevelsInteractiveUpToUnlocked()
        {
            Scenes.Start();
            Button[] levels = OpenLevels(0);
            // By default only the first level is open.
            Assert.True(levels[0].interactable);
            Assert.False(levels[1].interactable);
            GameController.SetUnlockedLevel(0, 1);
            // The grid is reopened after unlocking so its buttons are rebuilt with the new state.
            levels = OpenLevels(0);
            Assert.True(levels[0].interactable && levels[1].interactable);
            // Unlocking in world 0 does not carry over to world 2.
            Assert.False(OpenLevels(2)[1].interactable);
            Scenes.NoErrors();
        }

        [Fact]
        public void LoadingPanelAndLoadingScreen()
        {
            Scenes.Start();
            Scenes.Boot();
            GameController.worldNum = 2;
            GameController.levelNum = 1;
            MenuLoading loading = MenuLoading.Instance;
            loading.LoadScene("MenuSettings", true);
            Assert.True(loading.panel.activeSelf);
            // The world number is shown as stored, while the level index is shown plus one, so
            // index 1 reads Level: 2.
            Assert.Equal("World: 2", loading.textWorld.text);
            Assert.Equal("Level: 2", loading.textLevel.text);
            Host.RunSeconds(0.9f);
            // After 0.9 seconds the old scene is still active; the switch must complete within the
            // limit of 30 passed to RunUntil.
            Assert.Equal("MenuStart", Host.ActiveScene);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "MenuSettings", 30));

            LoadingScreen screen = LoadingScreen.Instance;
            screen.Load("Leaderboard");
            // The loading screen shows its text at once, passes through the Empty scene on the
            // next frame, then reaches the target and hides the text.
            Assert.True(screen.textLoad.GetComponent<Renderer>().enabled);
            Host.Frame();
            Assert.Equal("Empty", Host.ActiveScene);
            Assert.True(Host.RunUntil(() => Host.ActiveScene == "Leaderboard", 40));
            Assert.False(screen.textLoad.GetComponent<Renderer>().enabled);
            Scenes.NoErrors();
        }
    }
}
