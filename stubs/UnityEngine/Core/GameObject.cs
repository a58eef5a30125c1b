// Stand-in for UnityEngine's GameObject: name, tag, layer, active flags, its Transform (swapped for a
// RectTransform when a UI component is added), its components, messages and the static searches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool asset; // set on the root of a prefab tree (Host.AsPrefab)
        [NonSerialized] internal bool kept;  // set on a root by DontDestroyOnLoad
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, rect: false) { }

        public GameObject(string name, params Type[] components)
            : this(name, rect: components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            if (components == null) return;
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        // A bare object with only its Transform; nothing wakes (used by the constructors and Instantiate).
        internal GameObject(string name, bool rect)
        {
            objectName = name;
            PlayerLoop.objects.Add(this);
            tr = rect ? new RectTransform() : new Transform();
            PlayerLoop.Attach(tr, this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }

        /// <summary>
        /// The setter takes any string, unlike Unity, which throws for a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value; } }
        /// <summary>
        /// Any int is kept, unlike Unity, which only takes layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag) { return tagName == tag; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (tr.parentT == null || tr.parentT.go.activeInHierarchy); }
        }

        public void SetActive(bool value) { PlayerLoop.SetActive(this, value); }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        // Itself first, then its children depth-first; active objects only.
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(this, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T) found.Add((T)(object)c);
            foreach (Transform child in go.tr.children) CollectInChildren(child.go, found);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || IsUI(componentType)) PlayerLoop.SwapToRect(this);
            if (typeof(Transform).IsAssignableFrom(componentType)) return tr;
            Component c = PlayerLoop.CreateComponent(componentType, this);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) PlayerLoop.Wake(new List<MonoBehaviour> { mb });
            return c;
        }

        static bool IsUI(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.UI") return true;
            return false;
        }

        public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, false); }

        public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, true); }
        public void BroadcastMessage(string methodName, object parameter) { Messages.Send(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, true); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, true); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Send(this, methodName, parameter, true, options, true); }

        /// <summary>
        /// The name is compared whole, so a slash is just a character, unlike Unity, where slashes
        /// give a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.objects) if (go.objectName == name && PlayerLoop.Findable(go)) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here, unlike Unity, which throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in PlayerLoop.objects) if (go.tagName == tag && PlayerLoop.Findable(go)) found.Add(go);
            return found.ToArray();
        }
    }
}
