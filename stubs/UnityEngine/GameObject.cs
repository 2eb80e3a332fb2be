// Unity engine stand-in: GameObject with active state, layer, tag, components and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live, dontDestroy, isAsset;
        bool activeSelfValue = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            components.Add(new RectTransform { gameObjectRef = this });
            if (inScene) { live = true; Engine.AddRoot(this); }
            else isAsset = true;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public int layer { get; set; }
        public string tag { get { return tagValue; } set { tagValue = value; } }
        public bool CompareTag(string t) { return tagValue == t; }

        public bool activeSelf { get { return activeSelfValue; } }
        internal void SetActiveRaw(bool value) { activeSelfValue = value; }
        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue || destroyed || isAsset) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            Engine.ActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (live && !Engine.loading) Engine.Awaken(this, false);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Engine.Call(c, methodName, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name != rootName || !root.activeInHierarchy) continue;
                    Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (live && activeInHierarchy) Engine.Deactivate(this);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) c.Dispose();
            transform.SetParentRaw(null);
            Engine.RemoveRoot(this);
            destroyed = true;
        }

        // a copied hierarchy enters the scene: Awake and OnEnable run for what is active
        internal void Attach()
        {
            SetLive(this);
            if (transform.parent == null) Engine.AddRoot(this);
            if (!Engine.loading) Engine.Awaken(this, true);
        }
        static void SetLive(GameObject go)
        {
            go.live = true;
            go.isAsset = false;
            foreach (Transform child in go.transform.children) SetLive(child.gameObject);
        }
    }
}
