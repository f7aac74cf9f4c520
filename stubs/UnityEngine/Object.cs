// Stand-in for UnityEngine's object model (Unity is not rebuilt: only what the game calls): Object, Instantiate, Destroy, ScriptableObject, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        // set by PrefabLoader while it builds a prefab: objects made meanwhile are assets (no messages, not in the scene)
        internal static bool creatingAsset;
        // while > 0, adding components and activating send no messages (Instantiate builds the copy first)
        internal static int quiet;
        internal bool destroyed;
        string m_Name;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        internal static bool Alive(Object o) { return !(o is null) && !o.destroyed; }

        // Unity's "fake null": a destroyed object equals null
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null) return !Alive(b);
            if (b is null) return !Alive(a);
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

        // the game copies GameObjects (prefabs and scene objects) only
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity can also clone a Component (copying its whole GameObject and returning the
            // copy's component) or a ScriptableObject; this stub throws ArgumentException for
            // anything but a live GameObject.
            if (!(original is GameObject src) || !Alive(src)) throw new ArgumentException("The Object you want to instantiate is null or not a GameObject.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            GameObject root;
            quiet++;
            try
            {
                root = CopyTree(src, map, pairs);
                root.name = src.name + "(Clone)";
                foreach (var c in pairs) CopyFields(c, map[c], map, 0);
            }
            finally { quiet--; }
            Engine.Activate(root);
            return (T)(Object)root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent(typeof(RectTransform));
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(c);
            }
            foreach (var child in src.transform.children.ToArray())
                CopyTree(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }

        // Unity's serialization rules: public or [SerializeField] instance fields of serializable types
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Unity serializes a custom struct only when it is marked [Serializable]; here any
            // non-generic struct passes, with or without the attribute.
            if (t.IsValueType) return !t.IsGenericType;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case ValueType _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in list) l.Add(CopyValue(e, map, depth));
                    return l;
            }
            if (depth >= 7) return null;
            object copy;
            try { copy = Activator.CreateInstance(v.GetType(), true); }
            catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(v.GetType()); }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // deferred to the end of the frame
        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyObject(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// Empty body: Unity keeps the object alive across scene loads, while this stub does
        /// nothing with it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.LiveObjects(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.LiveObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    // Resources.Load(...) as SomeSettings
    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
