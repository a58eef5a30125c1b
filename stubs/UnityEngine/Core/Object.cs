// Stand-in for UnityEngine.Object: the base of engine objects. A destroyed object equals null (==, !=,
// implicit bool); Destroy, Instantiate, DontDestroyOnLoad and the FindObject(s)OfType searches live here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object counts as null: a reference kept after Destroy equals null and converts
    /// to false, yet it is still a real CLR reference. Destroy only queues the object for
    /// PlayerLoop, while DestroyImmediate acts at once. Instance ids count up from 1 in creation
    /// order and double as hash codes. The FindObject(s)OfType searches skip objects whose
    /// OnDisable or OnDestroy is running.
    /// </summary>
    public class Object
    {
        static int lastId;

        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool dying; // its OnDisable/OnDestroy are running: Find* no longer see it
        [NonSerialized] internal int id = ++lastId;
        [NonSerialized] internal string objectName = "";

        public string name
        {
            get { Component c = this as Component; return c != null && c.go != null ? c.go.objectName : objectName; }
            set { Component c = this as Component; if (c != null && c.go != null) c.go.objectName = value; else objectName = value; }
        }

        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) PlayerLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!ReferenceEquals(obj, null)) PlayerLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).go;
            if (!ReferenceEquals(go, null)) PlayerLoop.RootOf(go).kept = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }

        // Live objects on active GameObjects, in creation order, in an array made as type[].
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in PlayerLoop.objects) if (PlayerLoop.Findable(go)) found.Add(go);
            }
            else
            {
                foreach (Component c in PlayerLoop.components)
                    if (type.IsInstanceOfType(c) && !c.dying && PlayerLoop.Findable(c.go)) found.Add(c);
            }
            Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            found.CopyTo(result);
            return result;
        }
    }
}
