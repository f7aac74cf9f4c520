// Stands in for Unity's prefab assets: reads a JSON prefab (src/Resources/<path>.prefab, form in DESIGN.md "Prefabs")
// into a GameObject tree built as an asset (no messages until Instantiate copies it into the scene).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string filePath)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using var doc = JsonDocument.Parse(File.ReadAllText(filePath), options);
            bool was = Object.creatingAsset;
            Object.creatingAsset = true;
            try
            {
                // every object and component first, then the fields, so references can point anywhere in the tree
                var pending = new List<(Component, JsonElement)>();
                GameObject root = Build(doc.RootElement, null, pending);
                foreach (var (c, fields) in pending)
                    foreach (var f in fields.EnumerateObject())
                    {
                        try { SetMember(c, f.Name, f.Value, root); }
                        catch (Exception e) { throw new FormatException(filePath + ": " + c.name + "/" + c.GetType().Name + "." + f.Name + ": " + e.Message, e); }
                    }
                return root;
            }
            finally { Object.creatingAsset = was; }
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
            if (!(parent is null)) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("components", out var comps))
                foreach (var p in comps.EnumerateObject()) pending.Add((go.AddComponent(FindType(p.Name)), p.Value));
            if (e.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) Build(ch, go.transform, pending);
            if (e.TryGetProperty("active", out var a) && !a.GetBoolean()) go.SetActive(false);
            return go;
        }

        // a Component class by name among the stand-in's and the game's assemblies (the game's is loaded: its code asked for the prefab)
        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var found)) return found;
            var hits = new List<Type>();
            Assembly stubs = typeof(Component).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != stubs && !Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == stubs.GetName().Name)) continue;
                Type[] all;
                try { all = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { all = ex.Types; }
                foreach (var t in all)
                    if (t != null && typeof(Component).IsAssignableFrom(t) && t.Name == name)
                        hits.Add(t);
            }
            // Unity's prefabs name each script by its asset GUID; this stub finds the class by its
            // short name alone, so two Component classes sharing a name in different namespaces
            // make the load throw.
            if (hits.Count != 1)
                throw new TypeLoadException("prefab component '" + name + "': " + (hits.Count == 0 ? "no such class" : "ambiguous"));
            return types[name] = hits[0];
        }

        // an instance field (any access, base classes included) or else a public settable property
        static void SetMember(object target, string name, JsonElement v, GameObject root)
        {
            // Unity's serializer fills only public or [SerializeField] fields and never
            // properties; this stub sets any instance field by name, private ones included, and
            // only then tries a public settable property.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) { f.SetValue(target, Convert(v, f.FieldType, root)); return; }
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(v, p.PropertyType, root)); return; }
            }
            throw new MissingMemberException("no field or settable property '" + name + "'");
        }

        static object Convert(JsonElement v, Type t, GameObject root)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var et = t.GetElementType();
                var arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (var e in v.EnumerateArray()) arr.SetValue(Convert(e, et, root), i++);
                return arr;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v.GetString(), t, root);
            if (t.IsValueType && v.ValueKind == JsonValueKind.Array)
            {
                // Vector2, Vector3, Color, Color32, Rect...: the constructor taking that many numbers
                int count = v.GetArrayLength();
                foreach (var ctor in t.GetConstructors())
                {
                    var ps = ctor.GetParameters();
                    if (ps.Length != count || !Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
                    var args = new object[count];
                    int i = 0;
                    foreach (var e in v.EnumerateArray()) { args[i] = Convert(e, ps[i].ParameterType, root); i++; }
                    return ctor.Invoke(args);
                }
            }
            throw new FormatException("cannot make a " + t.Name + " of " + v.GetRawText());
        }

        // "@path": another prefab; "#name": a placeholder asset; else a path from this prefab's root ("." = root)
        static Object Reference(string s, Type t, GameObject root)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
            {
                // Resources.Load<T>: a blank placeholder Sprite/AudioClip named after the text
                var load = Array.Find(typeof(Resources).GetMethods(), m => m.Name == "Load" && m.IsGenericMethodDefinition);
                return load.MakeGenericMethod(t).Invoke(null, new object[] { s.TrimStart('#') }) as Object
                    ?? throw new FormatException("no " + t.Name + " '" + s + "'");
            }
            GameObject go;
            if (s.StartsWith("@"))
                go = Resources.Load<GameObject>(s.Substring(1)) ?? throw new FileNotFoundException("no prefab '" + s.Substring(1) + "'");
            else
            {
                Transform at = s == "." ? root.transform : root.transform.Find(s);
                if (at is null) throw new FormatException("no object '" + s + "' in the prefab");
                go = at.gameObject;
            }
            if (t == typeof(GameObject)) return go;
            return go.GetComponent(t) ?? throw new FormatException("'" + s + "' has no " + t.Name);
        }
    }
}
