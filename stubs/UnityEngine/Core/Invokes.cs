// Stand-in for the timers behind MonoBehaviour.Invoke and InvokeRepeating: scaled time, the
// parameterless method of that name, dropped when the behaviour is destroyed.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Timers live in one list that Run walks once per frame. Run fires each due timer at most
    /// once, so a repeat rate shorter than a frame falls further behind each frame rather than
    /// catching up.
    /// </summary>
    internal static class Invokes
    {
        sealed class Timer
        {
            internal MonoBehaviour target;
            internal string name;
            internal double due;
            internal float repeat; // < 0: once
            internal bool cancelled;
        }

        static readonly List<Timer> timers = new List<Timer>();

        internal static void Add(MonoBehaviour target, string name, float time, float repeat)
        {
            timers.Add(new Timer { target = target, name = name, due = Time.now + time, repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour target, string name)
        {
            foreach (Timer t in timers)
                if (t.target == (object)target && (name == null || t.name == name)) t.cancelled = true;
            timers.RemoveAll(t => t.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour target, string name)
        {
            return timers.Exists(t => t.target == (object)target && !t.cancelled && t.name == name);
        }

        internal static void Clear() { timers.Clear(); }

        // Calls the timers that are due (each at most once per frame).
        internal static void Run()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.cancelled) continue;
                if (t.target.destroyed) { t.cancelled = true; continue; }
                if (Time.now + 1e-5 < t.due) continue;
                if (t.repeat < 0f) t.cancelled = true;
                else t.due += t.repeat;
                MethodInfo m = Messages.Pick(t.target.GetType(), t.name, false, null, parameterless: true);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.target.GetType().Name + "." + t.name + " couldn't be called.");
                    t.cancelled = true;
                    continue;
                }
                PlayerLoop.Call(t.target, m, null);
            }
            timers.RemoveAll(t => t.cancelled);
        }
    }
}
