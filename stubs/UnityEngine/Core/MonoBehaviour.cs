// Stand-in for UnityEngine's MonoBehaviour: the base of the game's scripts, with coroutines, Invoke
// timers and print. Its lifecycle messages are called by the player loop (PlayerLoop).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Coroutine and Invoke calls are passed to Coroutines and Invokes with this behaviour as their
    /// owner. Named coroutines are found through Messages, so a one-parameter method started
    /// without a value gets its parameter's default, or a zero value if it has none.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;       // Awake was called
        [NonSerialized] internal bool onEnabled;    // OnEnable was called and OnDisable not since
        [NonSerialized] internal bool started;      // Start was called
        [NonSerialized] internal bool startPending; // waits in PlayerLoop's Start list

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException("routine");
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartByName(methodName, null, false); }

        public Coroutine StartCoroutine(string methodName, object value) { return StartByName(methodName, value, true); }

        Coroutine StartByName(string methodName, object value, bool hasValue)
        {
            MethodInfo m = Messages.Pick(GetType(), methodName, hasValue, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)m.Invoke(this, Messages.Arguments(m, value, hasValue));
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Invokes.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
        public bool IsInvoking(string methodName) { return Invokes.IsInvoking(this, methodName); }
    }
}
