// Stand-in for UnityEngine's Handheld: a device that vibrates; here it counts the vibrations
// (VibrateCount, host-readable, back to 0 on Host.Reset).
namespace UnityEngine
{
    public static class Handheld
    {
        static int count;

        static Handheld() { EngineHost.Host.Resetting += () => count = 0; }

        public static int VibrateCount { get { return count; } }

        public static void Vibrate() { count++; }
    }
}
