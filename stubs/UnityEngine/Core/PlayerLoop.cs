// Stand-in for Unity's player loop: the live objects, their lifecycle (Awake, OnEnable, Start, the
// updates, OnDisable, OnDestroy), deferred destroys and scene loads, and one frame in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using EngineHost;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every live object, component and behaviour in creation order and drives them through
    /// Frame, which the host calls once per step. Frame runs in this order: input and time, pending
    /// Starts, one FixedUpdate for each whole fixed step, Starts again, Update, Invoke timers,
    /// coroutines, LateUpdate, end-of-frame coroutines, due destroys and any requested scene load;
    /// only then does Time.now move on. Behaviours made inside a Build scope wait for the scope's
    /// end before Awake and OnEnable, so a scene wakes only once it is fully laid out. Exceptions
    /// from script methods are logged and added to Host.exceptions instead of stopping the frame.
    /// </summary>
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();   // creation order
        internal static readonly List<Component> components = new List<Component>();  // creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startList = new List<MonoBehaviour>();
        static List<MonoBehaviour> wakeLater = new List<MonoBehaviour>();             // made inside a build scope
        static readonly List<KeyValuePair<Object, double>> destroyList = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> loadOperations = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string activeScene = "";
        static string sceneToLoad;
        static int buildDepth;
        static double fixedTime;
        internal static bool inFrame, inEndOfFrame, swallowExceptions;

        // ---- objects and components

        internal static GameObject RootOf(GameObject go)
        {
            Transform t = go.tr;
            while (t.parentT != null) t = t.parentT;
            return t.go;
        }

        // Live (in the scene, not an asset, not destroyed) and active in hierarchy.
        internal static bool IsRunning(GameObject go)
        {
            return go != null && !go.destroyed && go.activeInHierarchy && !RootOf(go).asset;
        }

        internal static bool IsRunning(Component c) { return !c.destroyed && IsRunning(c.go); }

        internal static bool Findable(GameObject go) { return IsRunning(go) && !go.dying; }

        internal static void Attach(Component c, GameObject go)
        {
            c.go = go;
            go.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
        }

        internal static object New(Type t)
        {
            if (t.IsAbstract) throw new ArgumentException("Cannot create an instance of the abstract type " + t.Name);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static Component CreateComponent(Type t, GameObject go)
        {
            if (!typeof(Component).IsAssignableFrom(t)) throw new ArgumentException(t.Name + " is not a Component");
            Component c = (Component)New(t);
            Attach(c, go);
            return c;
        }

        // Puts a RectTransform in place of the object's Transform, with the same values and place.
        internal static void SwapToRect(GameObject go)
        {
            Transform old = go.tr;
            if (old is RectTransform) return;
            RectTransform rt = new RectTransform { localPos = old.localPos, localRot = old.localRot, localScl = old.localScl };
            rt.go = go;
            rt.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            rt.children = old.children;
            foreach (Transform child in rt.children) child.parentT = rt;
            old.children = new List<Transform>();
            old.parentT = null;
            go.components[go.components.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            go.tr = rt;
            old.destroyed = true;
        }

        // The MonoBehaviours of the tree, in tree order (the object's components, then each child's tree).
        internal static List<MonoBehaviour> Collect(GameObject go, List<MonoBehaviour> into = null)
        {
            if (into == null) into = new List<MonoBehaviour>();
            foreach (Component c in go.components) if (c is MonoBehaviour) into.Add((MonoBehaviour)c);
            foreach (Transform child in go.tr.children) Collect(child.go, into);
            return into;
        }

        // ---- lifecycle

        // Awake for each that runs and has not woken, then OnEnable for the enabled ones; inside a build
        // scope this waits for the scope's end.
        internal static void Wake(List<MonoBehaviour> list)
        {
            if (buildDepth > 0) { wakeLater.AddRange(list); return; }
            foreach (MonoBehaviour mb in list)
                if (!mb.awoken && IsRunning(mb)) { mb.awoken = true; Messages.Call(mb, "Awake"); }
            foreach (MonoBehaviour mb in list)
                if (mb.awoken && !mb.onEnabled && mb.enabled && IsRunning(mb)) Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            mb.onEnabled = true;
            Messages.Call(mb, "OnEnable");
            if (!mb.started && !mb.startPending) { mb.startPending = true; startList.Add(mb); }
        }

        static void Disable(MonoBehaviour mb)
        {
            mb.onEnabled = false;
            Messages.Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null) return;
            if (!mb.enabled && mb.onEnabled) Disable(mb);
            else if (mb.enabled && !mb.onEnabled && mb.awoken && IsRunning(mb)) Enable(mb);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = IsRunning(go);
            go.active = value;
            Changed(go, was);
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            bool was = IsRunning(t.go);
            if (t.parentT != null) t.parentT.children.Remove(t);
            t.parentT = parent;
            if (parent != null) parent.children.Add(t);
            Changed(t.go, was);
        }

        // After an object's active flag or place changed: wake it or put it to sleep.
        static void Changed(GameObject go, bool wasRunning)
        {
            bool now = IsRunning(go);
            if (now == wasRunning) return;
            List<MonoBehaviour> list = Collect(go);
            if (now) { Wake(list); return; }
            foreach (MonoBehaviour mb in list)
            {
                Coroutines.Stop(mb, c => true);
                if (mb.onEnabled && !mb.destroyed) Disable(mb);
            }
        }

        // Calls a script method; an exception is logged and recorded, and the loop goes on.
        internal static object Call(Component target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            if (swallowExceptions) return;
            Debug.LogException(e);
            Host.exceptions.Add(e);
        }

        // ---- build scopes (Host.Build) and scene loads

        internal static void Build(Action build)
        {
            buildDepth++;
            try { if (build != null) build(); }
            finally
            {
                if (--buildDepth == 0)
                {
                    List<MonoBehaviour> list = wakeLater;
                    wakeLater = new List<MonoBehaviour>();
                    Wake(list);
                }
            }
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            sceneToLoad = name;
            if (op != null) loadOperations.Add(op);
        }

        // Destroys the live roots not kept, lays out the scene the host registered, wakes it, then sceneLoaded.
        internal static void PerformLoad()
        {
            string name = sceneToLoad;
            if (name == null) return;
            sceneToLoad = null;
            foreach (GameObject go in objects.ToArray())
                if (go.tr.parentT == null && !go.asset && !go.kept && !go.destroyed) DestroyNow(go);
            activeScene = name;
            Action layout;
            scenes.TryGetValue(name, out layout);
            Build(layout);
            foreach (AsyncOperation op in loadOperations) op.isDone = true;
            loadOperations.Clear();
            SceneManager.RaiseLoaded(new Scene(name));
        }

        // ---- destroying

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyList.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.now + t : double.MinValue));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.dying) return;
            GameObject go = obj as GameObject;
            if (go != null) { DestroyObject(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the Transform of '" + obj.name + "' is not allowed: destroy the GameObject."); return; }
            Component c = obj as Component;
            if (c == null) { obj.destroyed = true; return; }
            c.dying = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Ending(new List<MonoBehaviour> { mb });
            Forget(c);
            c.go.components.Remove(c);
        }

        // OnDisable of the enabled ones, then OnDestroy of the woken ones; their coroutines and timers end.
        static void Ending(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour mb in list) if (mb.onEnabled) Disable(mb);
            foreach (MonoBehaviour mb in list)
                if (mb.awoken && !mb.destroyed) Messages.Call(mb, "OnDestroy");
            foreach (MonoBehaviour mb in list) { Coroutines.Stop(mb, c => true); Invokes.Cancel(mb, null); }
        }

        static void DestroyObject(GameObject go)
        {
            MarkDying(go);
            Ending(Collect(go));
            if (go.tr.parentT != null) { go.tr.parentT.children.Remove(go.tr); go.tr.parentT = null; }
            MarkDestroyed(go);
        }

        static void MarkDying(GameObject go)
        {
            go.dying = true;
            foreach (Transform child in go.tr.children) MarkDying(child.go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) Forget(c);
            foreach (Transform child in go.tr.children) MarkDestroyed(child.go);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) { behaviours.Remove(mb); startList.Remove(mb); }
        }

        static void RunDestroys()
        {
            Predicate<KeyValuePair<Object, double>> due = d => d.Value <= Time.now + 1e-5;
            List<KeyValuePair<Object, double>> now = destroyList.FindAll(due);
            destroyList.RemoveAll(due);
            foreach (KeyValuePair<Object, double> d in now) DestroyNow(d.Key);
        }

        // ---- the frame

        static void ForEach(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.enabled && IsRunning(mb)) Messages.Call(mb, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in startList.ToArray())
            {
                if (mb.started || !mb.enabled || !IsRunning(mb)) continue;
                startList.Remove(mb);
                mb.startPending = false;
                mb.started = true;
                IEnumerator routine = Messages.Call(mb, "Start") as IEnumerator;
                if (routine != null) mb.StartCoroutine(routine);
            }
        }

        internal static void Frame(float step)
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Input.BeginFrame();
                float dt = step * Time.timeScale;
                Time.deltaTime = dt;
                Time.unscaledDeltaTime = step;
                RunStarts();
                fixedTime += dt;
                // Every whole fixed step in the accumulated time runs, with no cap like Unity's
                // Time.maximumDeltaTime. With a step of 0.05 and a fixedDeltaTime of 0.02,
                // fixedTime reaches 0.05, FixedUpdate runs twice and 0.01 carries over to the next
                // frame. The 1e-6 slack lets a step equal to fixedDeltaTime run once despite float
                // rounding.
                while (fixedTime >= Time.fixedDeltaTime - 1e-6)
                {
                    fixedTime -= Time.fixedDeltaTime;
                    Time.deltaTime = Time.fixedDeltaTime;
                    ForEach("FixedUpdate");
                }
                Time.deltaTime = dt;
                RunStarts();
                ForEach("Update");
                Invokes.Run();
                Coroutines.Run(false);
                ForEach("LateUpdate");
                inEndOfFrame = true;
                Coroutines.Run(true);
                inEndOfFrame = false;
                // Queued destroys run after the end-of-frame coroutines, so those coroutines still
                // see an object passed to Destroy this frame. Unity destroys such an object before
                // rendering, and so before WaitForEndOfFrame resumes.
                RunDestroys();
                PerformLoad();
                Time.now += dt;
                Time.unscaledNow += step;
            }
            finally { inFrame = inEndOfFrame = false; }
        }

        // ---- reset (Host.Reset)

        internal static void DestroyAll()
        {
            swallowExceptions = true;
            try
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.tr.parentT == null) DestroyNow(go);
                foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            }
            finally { swallowExceptions = false; }
        }

        internal static void Clear()
        {
            objects.Clear();
            components.Clear();
            behaviours.Clear();
            startList.Clear();
            wakeLater.Clear();
            destroyList.Clear();
            loadOperations.Clear();
            scenes.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            activeScene = "";
            sceneToLoad = null;
            buildDepth = 0;
            fixedTime = 0;
            inFrame = inEndOfFrame = false;
        }
    }
}
