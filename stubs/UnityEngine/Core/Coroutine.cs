// Stand-in for UnityEngine's Coroutine, with the runner that steps coroutines for the player loop:
// run at once to the first yield, then resume when what was yielded is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;   // the one StartCoroutine got
        internal string methodName;     // when started by name
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>(); // nested IEnumerators
        internal bool done;
        internal object wait;           // what the last step yielded
        internal int readyFrame;        // the first frame it may resume in
        internal double until;          // for WaitForSeconds: the scaled time it may resume at

        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!PlayerLoop.IsRunning(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in running)
                if (co.owner == (object)owner && !co.done && which(co)) co.done = true;
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running) co.done = true;
            running.Clear();
        }

        // Resumes the coroutines whose wait is over: the frame's coroutine phase, or its end (endOfFrame).
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !PlayerLoop.IsRunning(co.owner)) { co.done = true; continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
            running.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (Time.frameCount < co.readyFrame) return false;
            object w = co.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.timeScale != 0f && Time.now + 1e-5 >= co.until;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null)
            {
                try { return !custom.keepWaiting; }
                catch (Exception e) { PlayerLoop.Report(e); co.done = true; return false; }
            }
            return true;
        }

        // Runs the coroutine up to its next yield (into nested IEnumerators and back out of them).
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { PlayerLoop.Report(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                // Waits end in the next frame at the earliest; WaitForEndOfFrame yielded during a frame (before
                // its end phase) ends at the end of this one.
                bool thisFrame = y is WaitForEndOfFrame && PlayerLoop.inFrame && !PlayerLoop.inEndOfFrame;
                co.readyFrame = Time.frameCount + (thisFrame ? 0 : 1);
                if (y is WaitForSeconds) co.until = Time.now + ((WaitForSeconds)y).seconds;
                return;
            }
        }
    }
}
