// Unity engine stand-in: Resources reads the Resources/ folder at the project's root (Unity's Assets/Resources):
// text assets as TextAsset, ScriptableObjects from JSON through JsonUtility. An asset that is only art (Sprite,
// Texture, AudioClip, Material, a prefab) comes back as a blank placeholder named after it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        public byte[] bytes { get; internal set; } = new byte[0];
        public TextAsset() { }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
    }

    public sealed class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static string root;

        // the Resources folder: the setting GAME_RESOURCES, else Resources/ beside Game.sln above the working or program folder
        public static string Root
        {
            get
            {
                if (root != null) return root;
                root = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); root == null && d != null; d = d.Parent)
                        if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) root = Path.Combine(d.FullName, "Resources");
                return root ?? (root = Path.Combine(Directory.GetCurrentDirectory(), "Resources"));
            }
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out Object hit) && hit) return hit;
            Object asset = Read(path, type);
            if (asset != null) cache[(path, type)] = asset;
            return asset;
        }

        static Object Read(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (file == null) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                so.name = name;
                return so;
            }
            if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
            {
                if (file == null) return null;
                byte[] data = File.ReadAllBytes(file);
                return new TextAsset { name = name, text = Encoding.UTF8.GetString(data), bytes = data };
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, false);
                return go.AddComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest { asset = Load(path, type) };
            req.Finish();
            return req;
        }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
