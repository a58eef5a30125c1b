// Stand-in for UnityEngine.Events: the callback delegates and the events that UI controls raise.
// Listeners added at run time are not serialised (so Instantiate does not copy them); an exception
// in one listener is logged and recorded, and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> calls;

        List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveAllListeners() { Calls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray())
            {
                try { call(); }
                catch (Exception e) { PlayerLoop.Report(e); }
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls;

        List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveAllListeners() { Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                try { call(arg0); }
                catch (Exception e) { PlayerLoop.Report(e); }
            }
        }
    }
}
