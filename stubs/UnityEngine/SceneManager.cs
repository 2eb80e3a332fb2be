// Unity engine stand-in: SceneManager. A scene is the builder that the start registered under its name
// (Engine.RegisterScene): loading it destroys the old scene's objects (not the DontDestroyOnLoad ones) and runs it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        public string name { get; internal set; }
        public GameObject[] GetRootGameObjects() { return Engine.Roots(); }
    }

    public static class SceneManager
    {
        static Scene active;
        internal static readonly List<(AsyncOperation op, string name, int frames)> pending = new List<(AsyncOperation, string, int)>();

        public static Scene GetActiveScene() { return active; }
        internal static void SetActive(string name) { active = new Scene { name = name }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add((null, sceneName, 1)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((op, sceneName, 5));
            return op;
        }

        // called once a frame: a load takes a few frames, then runs
        internal static void Advance()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var p = pending[i];
                if (p.frames > 1)
                {
                    pending[i] = (p.op, p.name, p.frames - 1);
                    if (p.op != null) p.op.progress = 0.9f * (1f - (p.frames - 1) / 5f);
                    continue;
                }
                pending.RemoveAt(i);
                Engine.LoadScene(p.name);
                p.op?.Finish();
                return;
            }
        }
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(scenePath);
            return System.Array.IndexOf(Engine.SceneNames(), name);
        }
    }
}
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // an instantiated copy gets an event of its own, without the listeners added at run time (Copier)
    internal interface IEventCopy { object CopyEvent(); }

    public class UnityEvent : IEventCopy
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        object IEventCopy.CopyEvent() { return System.Activator.CreateInstance(GetType(), true); }
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
    public class UnityEvent<T0> : IEventCopy
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        object IEventCopy.CopyEvent() { return System.Activator.CreateInstance(GetType(), true); }
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}
