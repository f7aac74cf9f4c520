// Stand-in for UnityEngine's Resources and asset types (TextAsset, Texture, Texture2D, Sprite, SpriteMeshType): files under <output>/Resources, blank art.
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

        // <path>.json as a TextAsset, <path>.prefab as a prefab (an asset GameObject); the same asset each time
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o) && Object.Alive(o)) return o;
            string file = Path.Combine(Root, path);
            o = null;
            if (File.Exists(file + ".json")) o = new TextAsset(File.ReadAllBytes(file + ".json")) { name = Path.GetFileName(path) };
            else if (File.Exists(file + ".prefab")) o = PrefabLoader.Load(file + ".prefab");
            if (!(o is null)) cache[path] = o;
            return o;
        }

        // a Sprite or AudioClip without a file is a blank placeholder named after the path (missing art)
        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is T t) return t;
            if (!(o is null)) return null;
            string key = path + "|" + typeof(T).Name;
            if (cache.TryGetValue(key, out var p)) return p as T;
            Object made = null;
            // Where Unity's Resources.Load gives null for a missing asset, this stub makes a blank
            // Sprite or AudioClip, cached per path and type.
            if (typeof(T) == typeof(Sprite)) made = new Sprite();
            else if (typeof(T) == typeof(AudioClip)) made = new AudioClip();
            if (made is null) return null;
            made.name = path;
            cache[key] = made;
            return (T)made;
        }

        /// <summary>
        /// Frees nothing, unlike Unity, which unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void Reset() { cache.Clear(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;
        internal Texture2D(int size) { width = height = size; }
        public static Texture2D whiteTexture { get { return white ?? (white = new Texture2D(4) { name = "UnityWhite" }); } }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored; the sprite only takes the texture's name.
            return new Sprite { name = texture?.name ?? "" };
        }
    }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
}
