// LoopScrollRect (qiankanglai) replacement: SG.ResourceManager, the pool that LoopScrollPrefabSource takes its
// cells from. A pool's prefab is Resources.Load<GameObject>(poolName) (the stand-in's Resources caches it, so a scene
// builder can give that prefab its components); given-back cells wait inactive under a hidden DontDestroyOnLoad
// object "ResourceManager". clearAll drops every pool and destroys the cells waiting in them.
using System.Collections.Generic;
using UnityEngine;

namespace SG
{
    public class ResourceManager : MonoBehaviour
    {
        static ResourceManager instance;
        readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        readonly Dictionary<string, List<GameObject>> idle = new Dictionary<string, List<GameObject>>();
        readonly Dictionary<GameObject, string> pooled = new Dictionary<GameObject, string>();

        public static ResourceManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("ResourceManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<ResourceManager>();
                }
                return instance;
            }
        }

        public void InitPool(string poolName, int size)
        {
            poolName = poolName ?? "";
            if (prefabs.ContainsKey(poolName)) return;
            GameObject prefab = poolName.Length == 0 ? null : Resources.Load<GameObject>(poolName);
            if (prefab == null) Debug.LogError("[ResourceManager] Invalide prefab name for pooling :" + poolName);
            prefabs[poolName] = prefab;
            idle[poolName] = new List<GameObject>();
        }

        public GameObject GetObjectFromPool(string poolName, bool autoActive = true, int autoCreate = 0)
        {
            poolName = poolName ?? "";
            if (!prefabs.ContainsKey(poolName) && autoCreate > 0) InitPool(poolName, autoCreate);
            GameObject prefab;
            if (!prefabs.TryGetValue(poolName, out prefab))
            {
                Debug.LogError("[ResourceManager] Invalid pool name specified: " + poolName);
                return null;
            }
            if (prefab == null) return null;
            List<GameObject> waiting = idle[poolName];
            waiting.RemoveAll(o => o == null);
            GameObject go;
            if (waiting.Count > 0)
            {
                go = waiting[waiting.Count - 1];
                waiting.RemoveAt(waiting.Count - 1);
            }
            else
            {
                go = Instantiate(prefab);
                go.name = poolName;
                pooled[go] = poolName;
            }
            if (autoActive) go.SetActive(true);
            return go;
        }

        public void ReturnObjectToPool(GameObject go)
        {
            string poolName;
            if (go == null) return;
            if (!pooled.TryGetValue(go, out poolName) || !idle.ContainsKey(poolName))
            {
                Destroy(go);
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            idle[poolName].Add(go);
        }

        public void clearAll()
        {
            foreach (List<GameObject> waiting in idle.Values)
                foreach (GameObject go in waiting) if (go != null) Destroy(go);
            prefabs.Clear();
            idle.Clear();
            pooled.Clear();
        }
    }
}
