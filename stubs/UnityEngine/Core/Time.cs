// Stand-in for UnityEngine's Time: the frame's step (scaled by timeScale), scaled and unscaled time
// since the host's reset, the fixed step and the frame count. The player loop advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;         // scaled seconds
        internal static double unscaledNow; // unscaled seconds
        static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0f) Debug.LogError("Time.timeScale can't be negative"); else scale = value; }
        }

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            now = unscaledNow = 0;
            scale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
