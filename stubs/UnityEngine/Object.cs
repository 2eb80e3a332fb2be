// Unity engine stand-in: UnityEngine.Object with Unity's "destroyed equals null", Destroy at the end of the frame,
// DontDestroyOnLoad and Instantiate as a deep copy of the hierarchy with the references inside it remapped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Engine.Schedule(t, () => Destroy(obj)); return; }
            Engine.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) obj.DestroyNow(); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.transform.parent == null) go.dontDestroy = true;
            else Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays);
        }
        public static Object Instantiate(Object original) { return Clone(original, null, false); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return Copier.CopyAsset(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copier.CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            copy.Attach();
            return original is GameObject ? copy : map[original];
        }
    }
}
