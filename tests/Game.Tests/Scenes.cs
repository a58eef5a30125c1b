// The engine's part for the tests: what each scene holds, the prefabs and art that the host
// registers, and a fresh start of the game for each test. The first scene and the start menu come
// from the example (Example.StartScenes), so the tests start the game as the example does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BackendStandIn;
using EngineHost;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Everything here is static and shared by all tests, which the assembly attribute above keeps
    /// from running in parallel.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// One constant for both registration and Play, so the two always agree.
        /// </summary>
        public const string GameScene = "GameScene";

        /// <summary>
        /// The host name the game uses for its backend. Start maps it to nothing, and Backend maps
        /// it to the local server.
        /// </summary>
        public const string BackendHost = "game-backend.example";

        /// <summary>
        /// A snapshot of every assignable static field in the game's assembly, taken once and
        /// written back on every Start.
        /// </summary>
        static Dictionary<FieldInfo, object> statics;
        /// <summary>
        /// Created on the first call to Backend and kept for the rest of the process; later calls
        /// only clear its store.
        /// </summary>
        static BackendServer backend;

        /// <summary>
        /// Prefab fields filled by MakePrefabs and read by the scene layouts and by Wire.
        /// </summary>
        public static GameObject BallPrefab, AcidBallPrefab, WeakBallPrefab, ElectricBallPrefab;
        public static GameObject BlockPrefab, ThunderBlockPrefab, BonusPrefab, PaddleNormal, PaddleSmall, PaddleBig;
        public static GameObject ItemPrefab, WorldCardPrefab, LevelButtonPrefab, Effect;

        /// <summary>
        /// A new run of the game: the engine emptied, PlayerPrefs cleared, the game's statics as at
        /// start, every scene and prefab registered. keepPrefs: a later run of the same install
        /// (PlayerPrefs kept, as across app restarts).
        /// </summary>
        public static void Start(bool keepPrefs = false)
        {
            // Reset comes first, so every registration below goes into an empty engine.
            Host.Reset();
            Host.Quiet = true;
            // The prefs folder is named after the process id. Separate test processes get separate
            // PlayerPrefs, while tests within one process share them until DeleteAll.
            Host.PlayerPrefsDir = Path.Combine(Path.GetTempPath(), "brickbreaker-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
            // DeleteAll runs after the folder is set, so it clears this process's prefs.
            if (!keepPrefs) PlayerPrefs.DeleteAll();
            // Clears any user file set by FacebookUser in an earlier test, so no one is signed in
            // unless a test asks for it.
            Environment.SetEnvironmentVariable("FB_USER_FILE", null);
            // The backend is unreachable until a test calls Backend.
            Host.MapHost(BackendHost, null);
            // Statics are reset before the scenes are registered, so nothing built below sees a
            // previous test's values.
            RestoreStatics();

            StartScenes.Register();
            Host.RegisterScene("MenuWorld", LayoutMenuWorld);
            Host.RegisterScene("MenuSelectLevel", LayoutMenuSelectLevel);
            Host.RegisterScene(GameScene, LayoutGameScene);
            Host.RegisterScene("MenuSettings", LayoutMenuSettings);
            Host.RegisterScene("Leaderboard", LayoutLeaderboard);
            // MakePrefabs is handed to Build; the layouts depend on the prefab fields it fills.
            Host.Build(MakePrefabs);
        }

        /// <summary>Starts at the first scene and runs until the start menu is up.</summary>
        public static void Boot()
        {
            Host.LoadScene(StartScenes.Intro);
            // Asserting on RunUntil turns a start menu that never appears into a failure.
            Assert.True(Host.RunUntil(() => Host.ActiveScene == StartScenes.Start));
        }

        /// <summary>Boots the game, then plays the given level of the given world.</summary>
        public static GameController Play(int world, int level)
        {
            Boot();
            // World and level are set after boot and before the game scene opens, so the scene
            // starts on the chosen level.
            GameController.worldNum = world;
            GameController.levelNum = level;
            Open(GameScene);
            return GameController.instance;
        }

        /// <summary>
        /// The backend stand-in on a free loopback port, emptied, with the game's backend host
        /// pointed at it (without this, the backend is unreachable, as with no network).
        /// </summary>
        public static BackendStore Backend()
        {
            if (backend == null)
            {
                // Port 0 lets the system pick a free loopback port; BaseUrl then carries the one
                // that was chosen.
                backend = BackendServer.Start("http://127.0.0.1:0");
            }
            // The server outlives each test, so its store is emptied on every call.
            backend.Store.Clear();
            // The mapping is made again on every call because Start removes it.
            Host.MapHost(BackendHost, backend.BaseUrl);
            return backend.Store;
        }

        /// <summary>
        /// The Facebook user that the sign-in stand-in signs in (id "100"), with friends "201".. .
        /// </summary>
        public static void FacebookUser(int friends)
        {
            List<string> list = new List<string>();
            // Friend i gets id 200 + i and the name "Friend i", so two friends become 201 and 202;
            // zero friends gives an empty array.
            for (int i = 1; i <= friends; i++)
            {
                list.Add("{\"id\":\"" + (200 + i) + "\",\"name\":\"Friend " + i + "\"}");
            }
            // The file goes in the per-process prefs folder, which is created here in case nothing
            // has written prefs yet.
            string path = Path.Combine(Host.PlayerPrefsDir, "fb-user.json");
            Directory.CreateDirectory(Host.PlayerPrefsDir);
            File.WriteAllText(path, "{\"user\":{\"id\":\"100\",\"name\":\"Ann\"},\"friends\":[" + string.Join(",", list) + "]}");
            // The variable is set only after the file is written, so the path never points at a
            // missing file.
            Environment.SetEnvironmentVariable("FB_USER_FILE", path);
        }

        /// <summary>Loads a scene directly and runs one frame, so that its Start methods have run.</summary>
        public static void Open(string scene)
        {
            Host.LoadScene(scene);
            Host.Frame();
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            // Returns one active object of type T, or null when there is none.
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>Fails with the first exception that a script threw, as Unity's console would show it.</summary>
        public static void NoErrors()
        {
            // Only the first exception is passed on, as the inner exception; any later ones are
            // not reported.
            if (Host.Exceptions.Count > 0)
            {
                throw new Exception("A script threw", Host.Exceptions[0]);
            }
        }

        // A fresh process has the game's statics as their initialisers set them; keep a copy of those
        // from the first test and put them back before each test.
        static void RestoreStatics()
        {
            // The snapshot is taken on the first call only. Start calls this at the beginning of
            // every test, so the snapshot comes before any test has changed a static.
            if (statics == null)
            {
                statics = new Dictionary<FieldInfo, object>();
                // Every type in the assembly that holds GameController.
                foreach (Type t in typeof(GameController).Assembly.GetTypes())
                {
                    // Open generic types are skipped, because their static fields cannot be read
                    // without type arguments.
                    if (t.IsGenericTypeDefinition) continue;
                    // DeclaredOnly limits each type to the fields it declares itself.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Constants and readonly fields are left out, keeping only the fields that
                        // game code can assign.
                        if (!f.IsLiteral && !f.IsInitOnly) statics[f] = f.GetValue(null);
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> kv in statics)
            {
                // Every saved field is written back, including ones the previous test never
                // touched.
                kv.Key.SetValue(null, kv.Value);
            }
        }

        public static GameObject Child(GameObject parent, string name)
        {
            // Child objects are built the same way as in the StartScenes layouts.
            return StartScenes.Child(parent, name);
        }

        static Text Label(GameObject parent, string name)
        {
            return StartScenes.Label(parent, name);
        }

        static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
        {
            return StartScenes.Button(parent, name, onClick);
        }

        static Sprite Art(string name)
        {
            // A blank 4×4 texture cut into a sprite with a centred pivot. Only the name matters,
            // as with the Cracked sprite checked after a first hit.
            Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        static GameObject Plain(string name)
        {
            return Host.AsPrefab(new GameObject(name));
        }

        static T With<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        // ---------------------------------------------------------------- prefabs and art

        static void MakePrefabs()
        {
            // Effect and Explosion are empty objects that many prefabs below share as their effect
            // references.
            Effect = Plain("Effect");
            GameObject explosion = Plain("Explosion");

            // Balls: one prefab for each ball type, each knowing the others.
            BallPrefab = Ball("BallNormal", BallType.Normal);
            AcidBallPrefab = Ball("BallAcid", BallType.Acid);
            WeakBallPrefab = Ball("BallWeak", BallType.Weak);
            ElectricBallPrefab = Ball("BallElectric", BallType.Electric);
            // One Spark serves both the electric ball and the thunder block, with a
            // sprite-rendered Line child.
            GameObject spark = Plain("Spark");
            With<AudioSource>(spark);
            With<Spark>(spark);
            With<SpriteRenderer>(Child(spark, "Line"));
            // Only the electric prefab gets a BallElectric component.
            BallElectric electric = With<BallElectric>(ElectricBallPrefab);
            electric.thunder = spark.GetComponent<Spark>();
            electric.explosion = explosion;
            // Each ball prefab's four type references point to the same four prefabs, itself
            // included.
            foreach (GameObject b in new[] { BallPrefab, AcidBallPrefab, WeakBallPrefab, ElectricBallPrefab })
            {
                BallController bc = b.GetComponent<BallController>();
                bc.normalBall = BallPrefab.GetComponent<BallController>();
                bc.acidBall = AcidBallPrefab.GetComponent<BallController>();
                bc.weakBall = WeakBallPrefab.GetComponent<BallController>();
                bc.electricBall = ElectricBallPrefab.GetComponent<BallController>();
            }

            // Blocks: a plain block and one that leaves a thunder block behind.
            BlockPrefab = MakeBlock("Block", explosion);
            ThunderBlockPrefab = MakeBlock("BlockThunder", explosion);
            GameObject thunder = Plain("Thunder");
            BlockThunder bt = With<BlockThunder>(thunder);
            bt.thunder = spark.GetComponent<Spark>();
            bt.explosion = explosion;
            // Only the thunder prefab leaves the Thunder object behind; the plain block keeps the
            // empty list it got from MakeBlock.
            ThunderBlockPrefab.GetComponent<BlockController>().createBeforeDestroy = new[] { thunder };
            // Blocks are registered under resource paths as well as kept in fields.
            Host.RegisterResource("Blocks/Block", BlockPrefab);
            Host.RegisterResource("Blocks/BlockThunder", ThunderBlockPrefab);

            // The falling bonus with its art, timers and the objects that bonuses make.
            BonusPrefab = Plain("Bonus");
            BonusPrefab.tag = "Bonus";
            With<Rigidbody2D>(BonusPrefab);
            // A trigger collider, so a catch arrives as an overlap, as in PlayTests.Catch, rather
            // than a bounce.
            With<CircleCollider2D>(BonusPrefab).isTrigger = true;
            BonusController bonus = With<BonusController>(BonusPrefab);
            bonus.bonus = Child(BonusPrefab, "Image");
            With<SpriteRenderer>(bonus.bonus);
            bonus.ring = Child(BonusPrefab, "Ring");
            bonus.rotationSpeed = 90;
            bonus.growSpeed = 0.05f;
            bonus.bonusCatchEffect = Effect;
            bonus.shield = Plain("Shield");
            bonus.crazyRay = Plain("CrazyRay");
            With<CrazyRay>(bonus.crazyRay);
            bonus.lineSpark = Plain("LineSpark");
            bonus.hellSpark = Plain("HellSpark");
            With<AudioSource>(bonus.hellSpark);
            HellSparkController hell = With<HellSparkController>(bonus.hellSpark);
            hell.hellSparkEffect = Effect;
            hell.expolsionEffect = explosion;
            // Sprites and texts are indexed by each enum value's integer, with arrays sized to the
            // number of values. This holds only while the values run 0, 1, 2 and so on without
            // gaps.
            BonusType[] all = (BonusType[])Enum.GetValues(typeof(BonusType));
            bonus.bonusSprite = new Sprite[all.Length];
            bonus.bonusText = new string[all.Length];
            // Every type gets a timer slot, but only the timed bonuses below fill theirs; the rest
            // stay null.
            bonus.bonusTimer = new GameObject[all.Length];
            foreach (BonusType t in all)
            {
                // Each sprite name and each text is simply the enum name.
                bonus.bonusSprite[(int)t] = Art(t.ToString());
                bonus.bonusText[(int)t] = t.ToString();
            }
            // Each timed bonus gets its own TimerBonus object set to ten seconds.
            foreach (BonusType t in TimedBonuses)
            {
                GameObject timer = Plain("Timer " + t);
                TimerBonus tb = With<TimerBonus>(timer);
                tb.bonus = t;
                tb.time = 10f;
                bonus.bonusTimer[(int)t] = timer;
            }
            Host.RegisterResource("Prefabs/Bonus", BonusPrefab);
            // A floating-text prefab, registered so it can be loaded by path.
            GameObject text = Plain("TextMove");
            With<Renderer>(text);
            With<TextMesh>(text);
            With<TextMove>(text);
            Host.RegisterResource("Prefabs/TextMove", text);

            // The paddle in three sizes.
            GameObject rocket = Plain("Rocket");
            // The rocket is tagged Bullet and given a speed of 8 straight up; all three paddles
            // share it.
            rocket.tag = "Bullet";
            With<Rigidbody2D>(rocket);
            RocketController rc = With<RocketController>(rocket);
            rc.speed = new Vector2(0, 8);
            rc.explosionEffect = explosion;
            // The widths 1, 1.5 and 2 become the collider widths of the small, normal and big
            // paddles.
            PaddleSmall = Paddle("PaddleSmall", PaddleSizeType.Small, 1f, rocket);
            PaddleNormal = Paddle("PaddleNormal", PaddleSizeType.Normal, 1.5f, rocket);
            PaddleBig = Paddle("PaddleBig", PaddleSizeType.Big, 2f, rocket);

            // UI items made at run time.
            ItemPrefab = Plain("FBItem");
            With<Toggle>(ItemPrefab);
            With<FacebookInviteData>(ItemPrefab);
            Label(ItemPrefab, "TextUser");
            Label(ItemPrefab, "TextScore");
            Label(ItemPrefab, "TextPlace");
            With<Image>(Child(ItemPrefab, "ImageAvatar"));

            WorldCardPrefab = Plain("WorldCard");
            MenuSelectWorld card = With<MenuSelectWorld>(WorldCardPrefab);
            card.img = With<Image>(WorldCardPrefab);
            card.textWorldName = Label(WorldCardPrefab, "TextWorldName");
            card.textButtonSelectWorld = Label(WorldCardPrefab, "TextButton");
            // A card's button text starts as SELECT.
            card.textButtonSelectWorld.text = "SELECT";

            LevelButtonPrefab = Plain("ButtonNum");
            With<Button>(LevelButtonPrefab);
            Label(LevelButtonPrefab, "Text");

            // World art is registered under Worlds/ by world name.
            foreach (string world in new[] { "Spring", "Desert", "Ice" })
            {
                Host.RegisterResource("Worlds/" + world, Art(world));
            }
        }

        /// <summary>
        /// The fifteen bonus types that receive a TimerBonus in MakePrefabs.
        /// </summary>
        public static readonly BonusType[] TimedBonuses = {
            BonusType.bonusWeakBall, BonusType.bonusAcidBall, BonusType.bonusElectricBall,
            BonusType.bonusLowGravity, BonusType.bonusHighGravity, BonusType.bonusSlowBall, BonusType.bonusFastBall,
            BonusType.bonusBigBall, BonusType.bonusSmallBall, BonusType.bonus2xScore, BonusType.bonus3xScore,
            BonusType.bonusRocket, BonusType.bonusSwapDirections, BonusType.bonusBigPad, BonusType.bonusSmallPad };

        static GameObject Ball(string name, BallType type)
        {
            GameObject ball = Plain(name);
            ball.tag = "Ball";
            // Ball prefabs start at (0, -2.5), one unit above the paddle's y of -3.5.
            ball.transform.position = new Vector3(0, -2.5f, 0);
            With<Rigidbody2D>(ball);
            // Only the acid ball has a trigger collider and noDestroy set, so its contacts with
            // blocks arrive as overlaps rather than collisions.
            With<CircleCollider2D>(ball).isTrigger = type == BallType.Acid;
            With<AudioSource>(ball);
            BallController bc = With<BallController>(ball);
            bc.ballType = type;
            bc.gravityScale = 1;
            bc.slowRatio = 0.6f;
            bc.fastRatio = 1.5f;
            bc.noDestroy = type == BallType.Acid;
            // Each name fills the public field named "sound" plus that name, for example
            // soundHitWall. A field that is missing makes GetField return null, and SetValue then
            // throws.
            foreach (string clip in new[] { "HitBlock", "HitBlockBonus", "HitPlayer", "HitWall", "AcidHitBlock" })
            {
                typeof(BallController).GetField("sound" + clip).SetValue(bc, new AudioClip { name = clip });
            }
            return ball;
        }

        static GameObject MakeBlock(string name, GameObject explosion)
        {
            GameObject block = Plain(name);
            block.tag = "Block";
            // A solid collider, so hits arrive as collisions, which is how PlayTests.Hit simulates
            // them.
            With<BoxCollider2D>(block);
            BlockController bc = With<BlockController>(block);
            bc.bottomBlock = Child(block, "Bottom");
            With<SpriteRenderer>(bc.bottomBlock);
            bc.bottomBlockMat = new Material(Shader.Find("Sprites/Block"));
            bc.mainImg = With<SpriteRenderer>(Child(block, "Image"));
            // The only crack image is named Cracked, which PlayingALevel expects after a first
            // hit.
            bc.img = new[] { Art("Cracked") };
            bc.explosion = explosion;
            bc.createBeforeDestroy = new GameObject[0];
            // 100 points per block gives the 000 100 score after one block breaks.
            bc.score = 100;
            bc.block = new Block();
            return block;
        }

        static GameObject Paddle(string name, PaddleSizeType size, float width, GameObject rocket)
        {
            GameObject paddle = Plain(name);
            paddle.tag = "Player";
            paddle.transform.position = new Vector3(0, -3.5f, 0);
            With<Rigidbody2D>(paddle);
            // The width parameter sets the collider's x size; the height is always 0.3.
            With<BoxCollider2D>(paddle).size = new Vector2(width, 0.3f);
            PlayerController pc = With<PlayerController>(paddle);
            pc.paddleSize = size;
            pc.rocket = rocket.GetComponent<RocketController>();
            pc.rocketShoot = Child(paddle, "RocketShoot").transform;
            // The range -2.2 to 2.2 is the clamp PlayingALevel sees when the pointer moves to the
            // screen's left edge.
            pc.boundary = new Boundary { xMin = -2.2f, xMax = 2.2f };
            pc.maxY = 2f;
            return paddle;
        }

        /// <summary>
        /// Called at the start of each game-scene layout, so the size links are already on
        /// PaddleNormal when the scene's paddle is copied from it.
        /// </summary>
        static void Wire(GameObject[] paddles)
        {
            foreach (GameObject p in paddles)
            {
                PlayerController pc = p.GetComponent<PlayerController>();
                pc.paddleSmall = PaddleSmall;
                pc.paddleNormal = PaddleNormal;
                pc.paddleBig = PaddleBig;
            }
        }

        // ---------------------------------------------------------------- scenes

        static GameObject Canvas()
        {
            // A bare object with a RectTransform acts as the UI root; no Canvas component is
            // added.
            return new GameObject("Canvas", typeof(RectTransform));
        }

        static MenuMessage Message(GameObject canvas)
        {
            GameObject go = Child(canvas, "MenuMessage");
            MenuMessage mm = go.AddComponent<MenuMessage>();
            mm.Content = Child(go, "Content");
            mm.TextMessage = Label(mm.Content, "TextMessage");
            // Each button passes its own index, 1 to 3, to ButtonClick.
            mm.Button1 = Button(mm.Content, "Button1", () => mm.ButtonClick(1));
            mm.Button2 = Button(mm.Content, "Button2", () => mm.ButtonClick(2));
            mm.Button3 = Button(mm.Content, "Button3", () => mm.ButtonClick(3));
            // The content starts hidden; a message being shown is seen as it becoming active.
            mm.Content.SetActive(false);
            return mm;
        }

        static MenuInviteFriends InviteFriends(GameObject canvas)
        {
            GameObject go = Child(canvas, "MenuInviteFriends");
            MenuInviteFriends mif = go.AddComponent<MenuInviteFriends>();
            mif.TextLoading = Label(go, "TextLoading");
            mif.Invites = Child(go, "Invites");
            mif.PrefabFBItemInvite = ItemPrefab;
            Button(go, "ButtonCheck", mif.ButtonCheck);
            // The whole menu starts inactive.
            go.SetActive(false);
            return mif;
        }

        static void LayoutMenuWorld()
        {
            GameObject canvas = Canvas();
            MenuWorld mw = canvas.AddComponent<MenuWorld>();
            mw.mswPrefab = WorldCardPrefab.GetComponent<MenuSelectWorld>();
            mw.panel = Child(canvas, "Panel");
            mw.img = Child(canvas, "Background").AddComponent<Image>();
            mw.speed = 180;
            mw.buttonL = Button(canvas, "ButtonLeft", () => mw.SlideMenu(1));
            mw.buttonR = Button(canvas, "ButtonRight", () => mw.SlideMenu(0));
            Message(canvas);
            mw.mif = InviteFriends(canvas);
            // Each scene that needs a PurchaseManager creates its own.
            new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
        }

        static void LayoutMenuSelectLevel()
        {
            GameObject canvas = Canvas();
            MenuSelectLevel msl = canvas.AddComponent<MenuSelectLevel>();
            msl.buttonNum = LevelButtonPrefab.GetComponent<Button>();
            msl.panel = Child(canvas, "Panel");
            Button(canvas, "ButtonBack", msl.ButtonBack);
            // Adds the shared loading menu from StartScenes to this canvas.
            StartScenes.LayoutMenuLoading(canvas);
        }

        static void LayoutMenuSettings()
        {
            GameObject canvas = Canvas();
            MenuSettings ms = canvas.AddComponent<MenuSettings>();
            ms.soundVolume = Child(canvas, "SoundVolume").AddComponent<Slider>();
            // Slider changes go to SoundVolume; the vibrate toggle gets no listener here.
            ms.soundVolume.onValueChanged.AddListener(ms.SoundVolume);
            ms.vibrate = Child(canvas, "Vibrate").AddComponent<Toggle>();
            ms.TextHiScore = Label(canvas, "TextHiScore");
            Button(canvas, "ButtonBack", ms.ButtonBack);
        }

        static void LayoutLeaderboard()
        {
            GameObject canvas = Canvas();
            Leaderboard lb = canvas.AddComponent<Leaderboard>();
            GameObject fbObject = Child(canvas, "FacebookManager");
            FacebookManager fb = fbObject.AddComponent<FacebookManager>();
            lb.btnInvite = Button(canvas, "ButtonInvite", lb.ButtonInvite);
            Button(canvas, "ButtonBack", lb.ButtonBack);
            fb.TextScore = Label(canvas, "TextScore");
            fb.UserName = Label(canvas, "UserName");
            fb.Leaderboard = Child(canvas, "Scores");
            fb.PrefabFBItemScore = ItemPrefab;
            // The connect and logout buttons are created with no click handler.
            fb.BtnConnectWithFB = Button(canvas, "ButtonConnect", null);
            fb.BtnLogoutFB = Button(canvas, "ButtonLogout", null);
            fb.FBAppUrl = "https://apps.example/brickbreaker";
            Message(canvas);
        }

        static void LayoutGameScene()
        {
            // The links are set before PaddleNormal is instantiated below, so the copy carries
            // them over.
            Wire(new[] { PaddleSmall, PaddleNormal, PaddleBig });

            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            cam.AddComponent<CamShake>();

            GameObject bgObject = new GameObject("BackgroundColor");
            bgObject.AddComponent<Renderer>();
            BackgroundColor bg = bgObject.AddComponent<BackgroundColor>();

            GameObject hudObject = new GameObject("HUD");
            HUD hud = hudObject.AddComponent<HUD>();
            hud.textScore = Child(hudObject, "Score").AddComponent<TextMesh>();
            hud.textLife = Child(hudObject, "Life").AddComponent<TextMesh>();
            hud.imgLife = Child(hudObject, "LifeImage").AddComponent<SpriteRenderer>();
            hud.effectLifeLoss = Effect;

            // The scene's paddle is a copy of the normal-size prefab, given this scene's
            // background.
            GameObject paddle = UnityEngine.Object.Instantiate(PaddleNormal);
            paddle.name = "Paddle";
            paddle.GetComponent<PlayerController>().bg = bg;

            // Three walls tagged Boundary, each with a 0.2 × 10 collider, a line renderer and
            // BoundaryLine.
            foreach (string side in new[] { "BoundaryLeft", "BoundaryTop", "BoundaryRigth" })
            {
                GameObject wall = new GameObject(side);
                wall.tag = "Boundary";
                wall.AddComponent<Rigidbody2D>();
                wall.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 10f);
                wall.AddComponent<LineRenderer>();
                wall.AddComponent<BoundaryLine>();
            }
            // The bottom edge at y -5 is a trigger, so a ball leaving the field arrives as an
            // overlap; PlayTests fires that trigger directly to lose a ball.
            GameObject bottom = new GameObject("BoundaryBottom");
            bottom.transform.position = new Vector3(0, -5, 0);
            bottom.AddComponent<BoxCollider2D>().isTrigger = true;
            bottom.AddComponent<BoundaryBottom>();

            GameObject canvas = Canvas();
            GameObject gcObject = new GameObject("GameController");
            gcObject.AddComponent<AudioSource>();
            GameController gc = gcObject.AddComponent<GameController>();
            gc.normalBall = BallPrefab.GetComponent<BallController>();
            gc.acidBall = AcidBallPrefab.GetComponent<BallController>();
            gc.weakBall = WeakBallPrefab.GetComponent<BallController>();
            gc.electricBall = ElectricBallPrefab.GetComponent<BallController>();
            gc.ballCreateEffect = Effect;
            gc.bg = bg;
            // Bonuses are created from the point (0, 4).
            gc.bonusCreatePos = Child(gcObject, "BonusCreatePos").transform;
            gc.bonusCreatePos.position = new Vector3(0, 4, 0);
            gc.bonusAT = new[] {
                new BlockAfterTime { bonus = BonusType.bonusStar, t = 20, howOften = 15 },
                new BlockAfterTime { bonus = BonusType.bonusLife, t = 40, howOften = 30 } };
            // The same reflection rule as for the balls: each name must match a public field named
            // "sound" plus that name.
            foreach (string clip in new[] { "StartGame", "EndGame", "EndGameLoss" })
            {
                typeof(GameController).GetField("sound" + clip).SetValue(gc, new AudioClip { name = clip });
            }
            // Found by name, so this lookup must come after the walls above are created.
            gc.BoundaryLeft = GameObject.Find("BoundaryLeft");

            // One invite menu is created and handed to the game-over menu.
            MenuInviteFriends mif = InviteFriends(canvas);
            gc.mGameOver = GameOver(canvas, mif);
            gc.mPause = Pause(canvas);
            GameObject info = Child(canvas, "MenuInfo");
            gc.mInfo = info.AddComponent<MenuInfo>();
            gc.mInfo.textWorld = Label(info, "TextWorld");
            gc.mInfo.textLevel = Label(info, "TextLevel");
            GameObject saveMe = Child(canvas, "MenuSaveMe");
            gc.mSaveMe = saveMe.AddComponent<MenuSaveMe>();
            Button(saveMe, "ButtonNoThanks", gc.mSaveMe.ButtonNoThanks);
            // Save-me starts inactive; its only button is ButtonNoThanks, a name the end-world
            // menu shares.
            saveMe.SetActive(false);
            gc.mEndWorld = EndWorld(canvas);
            Message(canvas);
            // The shared loading menu, plus this scene's own purchase and Facebook managers,
            // complete the scene.
            StartScenes.LayoutMenuLoading(canvas);
            new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
            new GameObject("FacebookManager").AddComponent<FacebookManager>();
        }

        static MenuGameOver GameOver(GameObject canvas, MenuInviteFriends mif)
        {
            GameObject go = Child(canvas, "MenuGameOver");
            MenuGameOver m = go.AddComponent<MenuGameOver>();
            m.menu_if = mif;
            // Again and Next both call the same AgainAndNext handler.
            m.buttonAgain = Button(go, "ButtonAgain", m.AgainAndNext);
            m.buttonNext = Button(go, "ButtonNext", m.AgainAndNext);
            m.buttonBackToMenu = Button(go, "ButtonBackToMenu", m.ButtonBackToMenu);
            m.buttonWatchVideo = Button(go, "ButtonWatchVideo", m.ButtonWatchVideo);
            m.textTime = Label(go, "TextTime");
            m.textScore = Label(go, "TextScore");
            m.textScoreLevel = Label(go, "TextScoreLevel");
            m.textBestScore = Label(go, "TextBestScore");
            m.textLife = Label(go, "TextLife");
            m.textWorld = Label(go, "TextWorld");
            m.textLevel = Label(go, "TextLevel");
            return m;
        }

        static MenuPause Pause(GameObject canvas)
        {
            GameObject go = Child(canvas, "MenuPause");
            MenuPause m = go.AddComponent<MenuPause>();
            // ButtonPause sits outside the panel, so it can be found and clicked while the panel
            // is hidden. ButtonResume is wired to the same ButtonPause handler.
            Button(go, "ButtonPause", m.ButtonPause);
            m.panelPaused = Child(go, "PanelPaused");
            m.textWorld = Label(m.panelPaused, "TextWorld");
            m.textLevel = Label(m.panelPaused, "TextLevel");
            m.buttonWatchVideo = Button(m.panelPaused, "ButtonWatchVideo", m.ButtonWatchVideo);
            // The invite button has no handler.
            m.buttonFBInvate = Button(m.panelPaused, "ButtonFBInvite", null);
            m.buttonTestEndLevel = Button(m.panelPaused, "ButtonTestEndLevel", m.ButtonTestEndLevel);
            m.buttonTakeScreenshot = Button(m.panelPaused, "ButtonTakeScreenshot", m.ButtonTakeScreenshot);
            Button(m.panelPaused, "ButtonResume", m.ButtonPause);
            Button(m.panelPaused, "ButtonBackToMenu", m.ButtonBackToMenu);
            return m;
        }

        static MenuEndWorld EndWorld(GameObject canvas)
        {
            GameObject go = Child(canvas, "MenuEndWorld");
            MenuEndWorld m = go.AddComponent<MenuEndWorld>();
            m.img = go.AddComponent<Image>();
            m.textWorldName = Label(go, "TextWorldName");
            m.textButtonSelectWorld = Label(go, "TextButton");
            // Select calls SelectWorld, which the end-of-world test sees fail to buy.
            Button(go, "ButtonSelect", m.SelectWorld);
            Button(go, "ButtonNoThanks", m.ButtonNoThanks);
            return m;
        }
    }
}
