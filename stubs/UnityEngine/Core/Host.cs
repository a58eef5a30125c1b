// The host's part of the engine stand-in (used only by tests and the example): lay out scenes and
// prefabs, register resources, feed input, run frames and read what the run logged.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EngineHost
{
    public static partial class Host
    {
        internal static readonly List<string> log = new List<string>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static readonly List<string> openedUrls = new List<string>();

        // Raised by Reset once the objects are gone: stand-ins clear their static state.
        public static event Action Resetting;

        public static float FrameStep = 1f / 60f;

        public static List<string> Log { get { return log; } }
        public static List<Exception> Exceptions { get { return exceptions; } }
        public static List<string> OpenedUrls { get { return openedUrls; } }
        public static bool QuitRequested { get; internal set; }
        public static bool Quiet { get; set; }
        public static string ActiveScene { get { return PlayerLoop.activeScene; } }

        public static string PlayerPrefsDir
        {
            get { return PlayerPrefs.Folder; }
            set { PlayerPrefs.Folder = value; }
        }

        public static int ScreenWidth { get { return Screen.width; } set { Screen.width = value; } }
        public static int ScreenHeight { get { return Screen.height; } set { Screen.height = value; } }
        public static RuntimePlatform Platform { get { return Application.platform; } set { Application.platform = value; } }

        // Destroys every object (scene and prefabs; OnDisable, OnDestroy, exceptions swallowed), raises
        // Resetting, then clears the engine's state back to its start. PlayerPrefs stay.
        public static void Reset()
        {
            PlayerLoop.DestroyAll();
            if (Resetting != null) Resetting();
            PlayerLoop.Clear();
            Resources.registered.Clear();
            SceneManager.ClearHandlers();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            FrameStep = 1f / 60f;
            log.Clear();
            exceptions.Clear();
            openedUrls.Clear();
            QuitRequested = false;
        }

        // Objects made inside wake (Awake, OnEnable, in creation order) when the outermost scope ends.
        public static void Build(Action build) { PlayerLoop.Build(build); }

        // Marks the tree as an asset: no lifecycle, not found by Find*, kept across scene loads.
        public static GameObject AsPrefab(GameObject root)
        {
            PlayerLoop.RootOf(root).asset = true;
            return root;
        }

        public static void RegisterScene(string name, Action layout) { PlayerLoop.scenes[name] = layout; }

        public static void RegisterResource(string path, UnityEngine.Object asset) { Resources.registered[path] = asset; }

        // SceneManager.LoadScene(name), done now rather than at the end of a frame.
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            PlayerLoop.PerformLoad();
        }

        public static void Frame() { PlayerLoop.Frame(FrameStep); }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void RunSeconds(float unscaledSeconds)
        {
            RunFrames((int)Math.Ceiling(unscaledSeconds / FrameStep - 1e-4));
        }

        // Runs frames until done() holds (checked before each frame) or maxFrames have run.
        public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

        // Pressed in the next frame and held until MouseUp.
        public static void MouseDown(int button = 0) { Input.MouseDown(button); }

        public static void MouseUp(int button = 0) { Input.MouseUp(button); }

        // The pointer at position, pressed for one frame and released in the next (runs the two frames).
        public static void Tap(Vector3 position)
        {
            MousePosition = position;
            MouseDown(0);
            Frame();
            MouseUp(0);
            Frame();
        }

        public static void Key(KeyCode key, bool held) { Input.Key(key, held); }

        // One touch for the next frame.
        public static void Touch(Vector2 position, TouchPhase phase) { Input.AddTouch(position, phase); }
    }
}
