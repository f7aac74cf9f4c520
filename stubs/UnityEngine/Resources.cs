// Stand-in for UnityEngine's Resources and asset types (TextAsset, Texture, Texture2D, Sprite, Font, SpriteMeshType): files under <output>/Resources, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // <path>.json/.txt as a TextAsset, <path>.prefab as a prefab (an asset GameObject); the same asset each time
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && Object.Alive(o)) return o;
            string file = Path.Combine(Root, path);
            o = null;
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                if (File.Exists(file + ext)) { o = new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) }; break; }
            if (o is null && File.Exists(file + ".prefab")) o = PrefabLoader.Load(file + ".prefab");
            if (!(o is null)) cache[path] = o;
            return o;
        }

        // a Sprite, Texture, AudioClip or Font without a file is a blank placeholder named after the path (missing art)
        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is T t) return t;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            if (!(o is null)) return null;
            string key = path + "|" + typeof(T).Name;
            if (cache.TryGetValue(key, out var p)) return p as T;
            Object made = null;
            if (typeof(T) == typeof(Sprite)) made = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            else if (typeof(T) == typeof(Texture) || typeof(T) == typeof(Texture2D)) made = new Texture2D(64, 64);
            else if (typeof(T) == typeof(AudioClip)) made = new AudioClip();
            else if (typeof(T) == typeof(Font)) made = new Font();
            if (made is null) return null;
            made.name = path;
            cache[key] = made;
            return (T)made;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset() { cache.Clear(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D(4, 4) { name = "UnityWhite" }); } }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
        }
    }

    public class Font : Object { }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
}
