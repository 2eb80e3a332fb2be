// Unity engine stand-in, an addition Unity hasn't: the engine loop. It owns the scene's objects, calls Unity's
// messages in Unity's order (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy),
// resumes coroutines, fires delayed Destroy, and loads scenes through the builders the start registers.
// Time is simulated: it moves only when Step or Run is called.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 0.02f;
        public static readonly List<Exception> errors = new List<Exception>();
        public static event Action<float> physicsStep;
        internal static bool loading;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Timer { public float at; public Action action; }
        static readonly List<Timer> timers = new List<Timer>();

        // ---- the scene's objects
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        internal static GameObject[] Roots() { return roots.Where(r => !r.destroyed).ToArray(); }
        internal static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject r in Roots()) Walk(r.transform, list);
            return list;
        }
        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Walk(c, list);
        }

        // ---- scenes
        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
        internal static string[] SceneNames() { return sceneBuilders.Keys.ToArray(); }

        // objects made between BeginLoad and EndLoad get Awake/OnEnable together at EndLoad, as a loaded scene does
        public static void BeginLoad() { loading = true; }
        public static void EndLoad()
        {
            loading = false;
            foreach (GameObject r in Roots()) Awaken(r, true);
        }
        internal static void LoadScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                string error = "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings";
                errors.Add(new InvalidOperationException(error));
                Debug.LogError(error);
                return;
            }
            foreach (GameObject r in Roots()) if (!r.dontDestroy) r.DestroyNow();
            Time.timeSinceLevelLoad = 0f;
            SceneManagement.SceneManager.SetActive(name);
            BeginLoad();
            try { builder(); }
            finally { EndLoad(); }
        }

        // ---- messages
        internal static object Call(object c, string method, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        internal static bool Has(Type type, string method) { return Find(type, method, 0) != null; }
        static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name + "/" + argCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            methods[key] = found;
            return found;
        }

        internal static void Awaken(GameObject go, bool recurse)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    if (b is MonoBehaviour) Call(b, "Awake");
                }
                if (b.enabled && !b.enabledCalled && go.activeInHierarchy && !b.destroyed) Enable(b);
            }
            if (recurse) foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject, true);
        }
        internal static void Enable(Behaviour b)
        {
            if (!b.awoken) { Awaken(b.gameObject, false); return; }
            b.enabledCalled = true;
            if (b is MonoBehaviour) Call(b, "OnEnable");
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }
        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (!go.live || loading) return;
            bool after = go.activeInHierarchy;
            if (!before && after) Awaken(go, true);
            else if (before && !after) Deactivate(go);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b) Disable(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        // ---- timers and Destroy
        internal static void Schedule(float delay, Action action) { timers.Add(new Timer { at = Time.time + delay, action = action }); }
        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        // ---- the loop
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.unscaledTime += frameTime;
            Time.realtimeSinceStartup += frameTime;
            float dt = frameTime * Time.timeScale;
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;

            foreach (MonoBehaviour mb in Behaviours(true))
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
                }

            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                physicsStep?.Invoke(Time.fixedDeltaTime);
                Resume(Coroutine.Phase.Fixed);
            }
            Time.deltaTime = dt;

            Send("Update");
            foreach (Timer t in timers.Where(t => t.at <= Time.time).OrderBy(t => t.at).ToArray())
            {
                timers.Remove(t);
                t.action();
            }
            Resume(Coroutine.Phase.Update);
            SceneManagement.SceneManager.Advance();
            Send("LateUpdate");
            Resume(Coroutine.Phase.EndOfFrame);
            FlushDestroy();
            PlayerPrefs.Flush();
        }

        internal static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                o.DestroyNow();
            }
        }

        static List<MonoBehaviour> Behaviours(bool all)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && (all || mb.enabled)) list.Add(mb);
            }
            return list;
        }
        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours(false))
                if (mb.enabledCalled && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy && Has(mb.GetType(), message))
                    Call(mb, message);
        }
        static void Resume(Coroutine.Phase phase)
        {
            foreach (MonoBehaviour mb in Behaviours(true))
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (co.Ready(phase)) co.Advance();
        }

        // tests start each case from an empty scene, no loaded assets, the clock at zero, no tilt and Random's first
        // seed; what the old scene's OnDestroy throws stays in errors
        public static void Reset()
        {
            errors.Clear();
            foreach (GameObject r in Roots()) r.DestroyNow();
            roots.Clear();
            destroyQueue.Clear();
            timers.Clear();
            SceneManagement.SceneManager.pending.Clear();
            Resources.cache.Clear();
            Application.quitRequested = false;
            Input.acceleration = Vector3.zero;
            Random.InitState(0);
            Time.ResetClock();
        }
    }
}
