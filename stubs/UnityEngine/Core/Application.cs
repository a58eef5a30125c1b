// Stand-in for UnityEngine's Application: the app's fixed facts (Android by default, the host may set
// the platform), the frame rate wish, OpenURL (logged and recorded) and Quit (recorded for the host).
using EngineHost;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static RuntimePlatform platform { get; internal set; }
        public static NetworkReachability internetReachability { get; internal set; }
        public static string version { get { return "1.0"; } }
        public static string bundleIdentifier { get { return "com.example.brickbreaker"; } }
        public static string productName { get { return "Brick Breaker"; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        static Application() { Reset(); }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
            Host.openedUrls.Add(url);
        }

        public static void Quit() { Host.QuitRequested = true; }

        internal static void Reset()
        {
            targetFrameRate = -1;
            platform = RuntimePlatform.Android;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
