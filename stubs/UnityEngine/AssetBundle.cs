// Unity engine stand-in: AssetBundle, AssetBundleManifest and their load requests. A bundle is a UTF-8 text file in
// the stand-in's own format: the first line "UnityStandInBundle", then one asset a line, "Type<TAB>name" (GameObject
// prefabs, Material, Texture2D, Sprite... made as blank placeholders named as listed; a GameObject line may go on with
// "<TAB>Component,Component<TAB>child/path,child/path", the scripts and the children that the prefab carries, a car's
// show model with CarInGarage and its wheels for instance; "Scene<TAB>name" marks a scene
// bundle's scene and gives no asset). The main bundle holds "AssetBundleManifest<TAB>AssetBundleManifest" and one line
// "Bundle<TAB>name[<TAB>dependency,dependency...]" for each bundle of the build. Loads finish on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        const string header = "UnityStandInBundle";
        readonly List<Object> assets = new List<Object>();

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
            if (bytes == null) Debug.LogError("Unable to open archive file: " + path);
            Later(request, () => request.assetBundle = bytes == null ? null : Read(bytes, Path.GetFileName(path)));
            return request;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            if (binary == null) throw new ArgumentNullException(nameof(binary));
            var request = new AssetBundleCreateRequest();
            Later(request, () => request.assetBundle = Read(binary, ""));
            return request;
        }

        static AssetBundle Read(byte[] bytes, string name)
        {
            string[] lines = Encoding.UTF8.GetString(bytes).Replace("\r", "").Split('\n');
            if (lines[0] != header)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + name + "'.");
                return null;
            }
            var bundle = new AssetBundle { name = name };
            var manifest = new AssetBundleManifest();
            foreach (string[] cols in lines.Skip(1).Where(l => l.Length > 0).Select(l => l.Split('\t')))
            {
                if (cols[0] == "Bundle") manifest.bundles[cols[1]] = cols.Length > 2 ? cols[2].Split(',', StringSplitOptions.RemoveEmptyEntries) : new string[0];
                else if (cols[0] == "AssetBundleManifest") bundle.Add(manifest, cols[1]);
                else if (cols[0] == "GameObject") bundle.assets.Add(Prefab(cols));
                else if (cols[0] == "Scene") continue;
                else
                {
                    Type type = typeof(Object).Assembly.GetType("UnityEngine." + cols[0]);
                    if (type == null || !typeof(Object).IsAssignableFrom(type)) Debug.LogError("AssetBundle '" + name + "': unknown asset type " + cols[0]);
                    else bundle.Add((Object)Activator.CreateInstance(type), cols[1]);
                }
            }
            return bundle;
        }

        // a prefab: its scripts (by type name, from any loaded assembly) and its children
        static GameObject Prefab(string[] cols)
        {
            var go = new GameObject(cols[1], false);
            foreach (string script in cols.Length > 2 ? cols[2].Split(',', StringSplitOptions.RemoveEmptyEntries) : new string[0])
                go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null));
            foreach (string path in cols.Length > 3 ? cols[3].Split(',', StringSplitOptions.RemoveEmptyEntries) : new string[0])
            {
                Transform t = go.transform;
                foreach (string part in path.Split('/'))
                {
                    Transform child = t.Find(part);
                    if (child == null) (child = new GameObject(part, false).transform).SetParent(t, false);
                    t = child;
                }
            }
            return go;
        }

        void Add(Object asset, string assetName)
        {
            asset.name = assetName;
            assets.Add(asset);
        }

        Object Find(string assetName, Type type)
        {
            if (destroyed) throw new InvalidOperationException("The AssetBundle has been unloaded.");
            return assets.FirstOrDefault(a => string.Equals(a.name, assetName, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(a));
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)Find(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            var request = new AssetBundleRequest();
            Object asset = Find(name, typeof(Object));
            Later(request, () => request.asset = asset);
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object a in assets) a.DestroyNow();
            DestroyNow();
        }

        // Unity's async loads are done on a later frame
        static void Later(AsyncOperation request, Action load)
        {
            int frame = Time.frameCount;
            void Run()
            {
                if (Time.frameCount == frame) { Engine.Schedule(0f, Run); return; }
                load();
                request.Finish();
            }
            Engine.Schedule(0f, Run);
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> bundles = new Dictionary<string, string[]>();

        public string[] GetAllAssetBundles() { return bundles.Keys.ToArray(); }

        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Queue<string>(new[] { assetBundleName });
            while (todo.Count > 0)
                if (bundles.TryGetValue(todo.Dequeue(), out string[] deps))
                    foreach (string d in deps.Where(d => d != assetBundleName && !all.Contains(d)))
                    {
                        all.Add(d);
                        todo.Enqueue(d);
                    }
            return all.ToArray();
        }
    }
}
