// Stand-in for UnityEngine's Screen: the screen size (640 x 960 unless the host sets it) and the sleep
// setting.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static int sleepTimeout { get; set; }

        static Screen() { Reset(); }

        internal static void Reset()
        {
            width = 640;
            height = 960;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
