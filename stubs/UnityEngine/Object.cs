// Stand-in for Unity's UnityEngine.Object: null-like once destroyed, Instantiate (deep clone of a hierarchy), deferred Destroy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
        /// <summary>
        /// RuntimeHelpers.GetHashCode can repeat across different live objects, while Unity's
        /// instance IDs are unique per object.
        /// </summary>
        public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
        public static void Destroy(Object obj) => PlayerLoop.QueueDestroy(obj);

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var g in PlayerLoop.gameObjects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (var c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            var result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static T FindObjectOfType<T>() where T : Object { var all = FindObjectsOfType<T>(); return all.Length > 0 ? all[0] : null; }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    // Unity's serialization as Instantiate and AddComponent see it: which fields are serialized, how they are copied, never-null defaults.
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // MemberwiseClone shares arrays, lists and other reference fields between original and
            // copy, unlike Unity, which copies serialized fields into the new object.
            if (source is null) { var copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var root = Build(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map, 0);
                FixNulls(to);
                if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
                PlayerLoop.Register(to);
            }
            root.name = source.name + "(Clone)";
            PlayerLoop.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject Build(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(source.name) { m_Active = source.m_Active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.CopyFrom(source.transform);
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = g;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in source.transform.children)
            {
                var cg = Build(child.gameObject, map, pairs);
                cg.transform.m_Parent = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, true))
                        yield return f;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool Serializable(Type t, bool collectionOk)
        {
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return collectionOk && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (IsList(t)) return collectionOk && Serializable(t.GetGenericArguments()[0], false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object Empty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t) || (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)) return Activator.CreateInstance(t, true);
            return null;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        static object Copy(object v, Type t, Dictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return v != null && map.TryGetValue(v, out var mapped) ? mapped : v;
            if (v == null) return Empty(t);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return v;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var e = (UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                foreach (var (target, method, argument) in ((UnityEventBase)v).persistentCalls)
                    e.persistentCalls.Add(((Object)Copy(target, typeof(Object), map, depth), method, argument));
                return e;
            }
            if (t.IsArray)
            {
                var et = t.GetElementType(); var a = (Array)v; var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), et, map, depth), i);
                return r;
            }
            if (IsList(t))
            {
                var et = t.GetGenericArguments()[0]; var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) r.Add(Copy(x, et, map, depth));
                return r;
            }
            if (depth >= 10) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var o = !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, o, map, depth + 1);
            return o;
        }

        // Unity's deserialisation leaves no serialized array, list, string or UnityEvent null.
        internal static void FixNulls(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null) { var e = Empty(f.FieldType); if (e != null) f.SetValue(c, e); }
        }
    }
}
