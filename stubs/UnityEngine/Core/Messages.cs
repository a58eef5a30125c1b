// Stand-in for Unity's script messages: methods found by name on a component's class (base classes
// and private ones included), picked by argument count; SendMessage and BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    internal static class Messages
    {
        // The methods of one name on one class: the first parameterless one and the one-parameter ones.
        sealed class Found
        {
            internal MethodInfo none;
            internal readonly List<KeyValuePair<MethodInfo, Type>> one = new List<KeyValuePair<MethodInfo, Type>>();
        }

        static readonly Dictionary<Type, Dictionary<string, Found>> cache = new Dictionary<Type, Dictionary<string, Found>>();

        // Looks through the class and its bases, most derived first.
        static Found Find(Type type, string name)
        {
            Dictionary<string, Found> byName;
            if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, Found>();
            Found found;
            if (byName.TryGetValue(name, out found)) return found;
            found = new Found();
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && found.none == null) found.none = m;
                    else if (ps.Length == 1) found.one.Add(new KeyValuePair<MethodInfo, Type>(m, ps[0].ParameterType));
                }
            return byName[name] = found;
        }

        // With a value: a one-parameter method that takes it, else a parameterless one. Without: a
        // parameterless method, else a one-parameter one (given its default).
        internal static MethodInfo Pick(Type type, string name, bool hasValue, object value, bool parameterless = false)
        {
            Found found = Find(type, name);
            if (parameterless) return found.none;
            MethodInfo one = null;
            foreach (KeyValuePair<MethodInfo, Type> m in found.one)
                if (!hasValue || Accepts(m.Value, value)) { one = m.Key; break; }
            return hasValue ? (one ?? found.none) : (found.none ?? one);
        }

        static bool Accepts(Type t, object value)
        {
            return value == null ? !t.IsValueType || Nullable.GetUnderlyingType(t) != null : t.IsInstanceOfType(value);
        }

        internal static object[] Arguments(MethodInfo m, object value, bool hasValue)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            if (hasValue) return new object[] { value };
            if (ps[0].HasDefaultValue) return new object[] { ps[0].DefaultValue };
            return new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
        }

        // Lifecycle messages take no argument; the result is what the method returned (Start may be a coroutine).
        internal static object Call(Component target, string name)
        {
            MethodInfo m = Pick(target.GetType(), name, false, null, parameterless: true);
            return m == null ? null : PlayerLoop.Call(target, m, null);
        }

        // Every MonoBehaviour of the object (and of its children for a broadcast), active objects only.
        internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, bool broadcast)
        {
            List<MonoBehaviour> receivers = new List<MonoBehaviour>();
            Collect(go, broadcast, receivers);
            bool received = false;
            foreach (MonoBehaviour mb in receivers)
            {
                if (mb.destroyed) continue;
                MethodInfo m = Pick(mb.GetType(), name, hasValue, value);
                if (m == null) continue;
                received = true;
                PlayerLoop.Call(mb, m, Arguments(m, value, hasValue));
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void Collect(GameObject go, bool children, List<MonoBehaviour> into)
        {
            if (!PlayerLoop.IsRunning(go)) return;
            foreach (Component c in go.components) if (c is MonoBehaviour) into.Add((MonoBehaviour)c);
            if (children) foreach (Transform child in go.tr.children) Collect(child.go, true, into);
        }
    }
}
