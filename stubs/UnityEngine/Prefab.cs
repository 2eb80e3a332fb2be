// Unity engine stand-in, an addition Unity hasn't: the prefab builder. Unity fills a component's serialized
// fields from its prefab; the start builds its objects with this instead. Each null serialized reference field
// of a Component or GameObject type gets a child object named after the field, carrying that component (or the
// component of that type on the object itself or its parent, where there is one); other
// null serialized values get what Unity's deserializer gives (empty strings, arrays, lists, new [Serializable]
// objects), and art or asset fields a blank placeholder. Wire joins buttons to a dialog method that takes the
// clicked GameObject (OnClick(GameObject) and the like), as the prefab's button events do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Prefab
    {
        const int MaxDepth = 3;

        // a new object under parent (or at the root) carrying T, its fields filled
        public static T Create<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return Add<T>(go);
        }
        public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T)); }
        public static Component Add(GameObject go, Type type)
        {
            bool outer = !Engine.loading;
            if (outer) Engine.BeginLoad();
            try
            {
                Component c = go.GetComponent(type) ?? go.AddComponent(type);
                Fill(c, 0, new List<Type> { type });
                return c;
            }
            finally { if (outer) Engine.EndLoad(); }
        }

        // the child at path under parent, made where missing
        public static GameObject Child(GameObject parent, string path)
        {
            Transform t = parent.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    var go = new GameObject(part);
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        // children at these paths under the dialog get a Button that calls dialog.method(child)
        public static void Wire(Component dialog, string method, params string[] paths)
        {
            MethodInfo m = null;
            for (Type t = dialog.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, new[] { typeof(GameObject) }, null);
            if (m == null) throw new ArgumentException(dialog.GetType().Name + " has no " + method + "(GameObject)");
            foreach (string path in paths)
            {
                GameObject child = Child(dialog.gameObject, path);
                UI.Button button = child.GetComponent<UI.Button>() ?? child.AddComponent<UI.Button>();
                button.onClick.AddListener(() => m.Invoke(dialog, new object[] { child }));
            }
        }

        static void Fill(object target, int depth, List<Type> chain)
        {
            foreach (FieldInfo f in JsonUtility.SerializedFields(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v is Object o) { if (o) continue; }
                else if (v != null) continue;
                object made = Make(target, f.Name, f.FieldType, depth, chain);
                if (made != null) f.SetValue(target, made);
            }
        }

        static object Make(object owner, string name, Type t, int depth, List<Type> chain)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (JsonUtility.ElementType(t) != null) return Activator.CreateInstance(t);
            if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
            {
                if (!(owner is Component host) || depth >= MaxDepth || t.IsAbstract || t.IsInterface || chain.Contains(t)) return null;
                if (t != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(t))
                {
                    Transform up = host.transform.parent;
                    Component own = host.gameObject.GetComponent(t) ?? (up == null ? null : up.gameObject.GetComponent(t));
                    if (own != null) return own;
                }
                GameObject child = Child(host.gameObject, name);
                if (t == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
                Component c = child.GetComponent(t) ?? child.AddComponent(t);
                if (t.Assembly != typeof(Object).Assembly) Fill(c, depth + 1, new List<Type>(chain) { t });
                return c;
            }
            if (t == typeof(Object)) return new GameObject(name, false);
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : ScriptableObject.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
                var placeholder = (Object)Activator.CreateInstance(t);
                placeholder.name = name;
                return placeholder;
            }
            if (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && depth < MaxDepth && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object made = Activator.CreateInstance(t);
                Fill(made, depth + 1, chain);
                return made;
            }
            return null;
        }
    }
}
