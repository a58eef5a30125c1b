// Stand-in for what Unity's Instantiate does: copies a GameObject tree with its components (fields
// copied by Unity's serialisation rules, references into the tree pointing at the copies), places it,
// then wakes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10; // nesting of plain [Serializable] values, as Unity limits it

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).go;
            if (source == null)
            {
                Object copy = (Object)PlayerLoop.New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.objectName = original.name + "(Clone)";
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(source, map, pairs);
            root.objectName = source.objectName + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);

            Transform t = root.tr;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            if (placed) { t.position = position; t.rotation = rotation; }
            else if (parent == null) { t.localPos = source.tr.position; t.localRot = source.tr.rotation; }
            PlayerLoop.Wake(PlayerLoop.Collect(root));
            return map[original];
        }

        // A copy of the object and its children, not yet placed; the originals are mapped to their copies.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.objectName, src.tr is RectTransform);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.active = src.active;
            map[src] = dst;
            map[src.tr] = dst.tr;
            dst.tr.localPos = src.tr.localPos;
            dst.tr.localRot = src.tr.localRot;
            dst.tr.localScl = src.tr.localScl;
            if (src.tr is RectTransform) ((RectTransform)dst.tr).size = ((RectTransform)src.tr).size;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = PlayerLoop.CreateComponent(c.GetType(), dst);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.tr.children)
            {
                Transform ct = CopyTree(child.go, map, pairs).tr;
                ct.parentT = dst.tr;
                dst.tr.children.Add(ct);
            }
            return dst;
        }

        // Engine classes: every field but [NonSerialized] ones. The game's classes: public fields and
        // [SerializeField] ones. Never static fields or delegates.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    bool copied;
                    object value = CopyValue(f.GetValue(src), engine, map, depth, out copied);
                    if (copied) f.SetValue(dst, value);
                }
            }
        }

        // Objects: the copy when inside the tree, else the same one. Strings, primitives, enums, structs: as
        // they are. Arrays and lists: new ones. Plain [Serializable] classes: copied by value.
        static object CopyValue(object value, bool engine, Dictionary<Object, Object> map, int depth, out bool copied)
        {
            copied = true;
            if (value == null) return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type vt = value.GetType();
            if (vt.IsValueType || vt == typeof(string)) return value;
            if (depth < MaxDepth)
            {
                Array array = value as Array;
                if (array != null && array.Rank == 1)
                {
                    Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), engine, map, depth + 1, out copied), i);
                    copied = true;
                    return copy;
                }
                if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList copy = (IList)Activator.CreateInstance(vt);
                    foreach (object item in (IList)value) copy.Add(CopyValue(item, engine, map, depth + 1, out copied));
                    copied = true;
                    return copy;
                }
                if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt))
                {
                    object copy = PlayerLoop.New(vt);
                    CopyFields(value, copy, map, depth + 1);
                    return copy;
                }
            }
            copied = engine; // other engine values are shared as they are; the game's are not serialised
            return engine ? value : null;
        }
    }
}
