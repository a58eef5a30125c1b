// The start of the game on the engine stand-in. Unity would load the first scene and run the player
// loop; here the example does the engine's part: it lays out the first scene and the start menu as
// they would stand, runs frames until the start menu is up, and prints what the menu shows.
using System;
using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            StartScenes.Register();
            Host.LoadScene(StartScenes.Intro);
            if (!Host.RunUntil(() => Host.ActiveScene == StartScenes.Start))
            {
                Console.WriteLine("The start menu did not come up.");
                return 1;
            }
            // Let the managers finish their first round (Chartboost caches after a second).
            Host.RunSeconds(1.5f);

            MenuStart menu = UnityEngine.Object.FindObjectOfType<MenuStart>();
            Console.WriteLine();
            Console.WriteLine("Start menu is up.");
            Console.WriteLine("  Continue enabled:  " + menu.buttonContinue.interactable);
            Console.WriteLine("  More Apps shown:   " + menu.buttonCBMoreApps.gameObject.activeSelf);
            Console.WriteLine("  New Game shown:    " + menu.buttonNewGame.gameObject.activeSelf);
            return Host.Exceptions.Count == 0 ? 0 : 1;
        }
    }

    /// <summary>
    /// The objects of the first scene and of the start menu, as the scenes hold them. The tests
    /// use the same layout.
    /// </summary>
    public static class StartScenes
    {
        public const string Intro = "Intro";
        public const string Start = "MenuStart";

        public static void Register()
        {
            Host.RegisterScene(Intro, LayoutIntro);
            Host.RegisterScene(Start, LayoutMenuStart);
        }

        /// <summary>The first scene: MenuIntro and the managers that keep themselves across scenes.</summary>
        public static void LayoutIntro()
        {
            new GameObject("MenuIntro").AddComponent<MenuIntro>().MenuStart = Start;

            GameObject music = new GameObject("MusicManager");
            music.AddComponent<AudioSource>();
            MusicManager mm = music.AddComponent<MusicManager>();
            mm.musicMenu = new AudioClip { name = "MusicMenu" };
            mm.musicGame = new AudioClip { name = "MusicGame" };

            new GameObject("FacebookController").AddComponent<FacebookController>().FBAppUrl = "https://apps.example/brickbreaker";
            new GameObject("BrasariaApi").AddComponent<BrasariaApi>();

            GameObject adsObject = new GameObject("AdsManager");
            AdsManager ads = adsObject.AddComponent<AdsManager>();
            AdMob admob = Child(adsObject, "AdMob").AddComponent<AdMob>();
            admob.AdUnitIdAndroid = "banner-unit";
            admob.InterstitialAdUnitIdAndroid = "interstitial-unit";
            admob.EventHandlers = new GameObject[] { adsObject };
            ChartboostManager cb = Child(adsObject, "Chartboost").AddComponent<ChartboostManager>();
            cb.ChartboostIdAndroid = "cb-app";
            cb.ChartboostSignatureAndroid = "cb-signature";
            cb.EventHandlers = new GameObject[] { adsObject };
            ads.AdsAdMob = admob;
            ads.AdsCB = cb;

            GameObject loading = new GameObject("LoadingScreen");
            GameObject text = Child(loading, "TextLoad");
            text.AddComponent<Renderer>();
            loading.AddComponent<LoadingScreen>().textLoad = text.AddComponent<TextMesh>();
        }

        /// <summary>The start menu: its buttons, the difficulty panel, the loading menu and the store.</summary>
        public static void LayoutMenuStart()
        {
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            MenuStart menu = canvas.AddComponent<MenuStart>();

            GameObject panel = Child(canvas, "MenuSelectDifficulty");
            MenuSelectDifficulty msd = panel.AddComponent<MenuSelectDifficulty>();
            Button(panel, "ButtonEasy", msd.ButtonEasy);
            Button(panel, "ButtonNormal", msd.ButtonNormal);
            Button(panel, "ButtonHard", msd.ButtonHard);
            panel.SetActive(false);
            menu.msd = msd;

            menu.buttonNewGame = Button(canvas, "ButtonNewGame", menu.ButtonNewGame);
            menu.buttonContinue = Button(canvas, "ButtonContinue", menu.ButtonContinue);
            menu.buttonHighScore = Button(canvas, "ButtonHighScore", menu.ButtonHighScore);
            menu.buttonRestore = Button(canvas, "ButtonRestore", menu.ButtonRestore);
            menu.buttonRemoveAds = Button(canvas, "ButtonRemoveAds", menu.ButtonRemoveAds);
            menu.buttonCBMoreApps = Button(canvas, "ButtonMoreApps", menu.ButtonMoreApps);
            menu.buttonMenuGameTest = Button(canvas, "ButtonMenuGameTest", menu.ButtonMenuGameTest);
            Button(canvas, "ButtonSettings", menu.ButtonSettings);
            Button(canvas, "ButtonLeaderboard", menu.ButtonFBLeaderboard);
            Button(canvas, "ButtonLink", menu.ButtonLink);
            Button(canvas, "ButtonHowToPlay", menu.ButtonHowToPlay);

            LayoutMenuLoading(canvas);
            new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        }

        /// <summary>The loading panel that every menu scene holds.</summary>
        public static MenuLoading LayoutMenuLoading(GameObject canvas)
        {
            GameObject root = Child(canvas, "MenuLoading");
            MenuLoading loading = root.AddComponent<MenuLoading>();
            loading.panel = Child(root, "Panel");
            loading.textWorld = Label(loading.panel, "TextWorld");
            loading.textLevel = Label(loading.panel, "TextLevel");
            loading.textProgress = Label(loading.panel, "TextProgress");
            List<Image> dots = new List<Image>();
            for (int i = 0; i < 8; i++)
            {
                dots.Add(Child(loading.panel, "Dot" + i).AddComponent<Image>());
            }
            loading.imgProgress = dots.ToArray();
            return loading;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        public static Text Label(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<Text>();
        }

        /// <summary>A button whose click calls the method that the scene wires to it.</summary>
        public static Button Button(GameObject parent, string name, UnityAction onClick)
        {
            GameObject go = Child(parent, name);
            Button button = go.AddComponent<Button>();
            Label(go, "Text").text = name;
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }
    }
}
