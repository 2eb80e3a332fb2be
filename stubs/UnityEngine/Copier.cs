// Unity engine stand-in: the deep copy behind Instantiate. The copy gets every component with its serialized
// data (the stand-in's own components with all their fields); references to objects inside the copied hierarchy
// point at their copies, references outside it stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Copier
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyObjects(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                if (from is Behaviour fb) ((Behaviour)to).SetEnabledRaw(fb.enabled);
                foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Value(f.GetValue(from), map, 0));
            }
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, false) { layer = source.layer, tag = source.tag };
            if (!source.activeSelf) copy.SetActiveRaw(false);
            map[source] = copy;
            var ts = (RectTransform)source.transform;
            var tc = (RectTransform)copy.transform;
            map[ts] = tc;
            tc.localPosition = ts.localPosition;
            tc.localRotation = ts.localRotation;
            tc.localScale = ts.localScale;
            tc.sizeDelta = ts.sizeDelta;
            tc.anchorMin = ts.anchorMin;
            tc.anchorMax = ts.anchorMax;
            tc.pivot = ts.pivot;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectRef = copy;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children)
                CopyObjects(child.gameObject, map, pairs).transform.SetParentRaw(tc);
            return copy;
        }

        // the stand-in's own types keep all their fields; the game's keep what Unity serializes
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            if (type.Assembly != engine) return JsonUtility.SerializedFields(type);
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !JsonUtility.IsEngineBase(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            list.RemoveAll(f => f.IsInitOnly);
            return list;
        }

        static object Value(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || depth > 8) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Value(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (JsonUtility.ElementType(t) != null)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(Value(item, map, depth + 1));
                return list;
            }
            if (v is Events.IEventCopy ev) return ev.CopyEvent();
            if (!t.IsSerializable || t.Assembly == engine || typeof(Delegate).IsAssignableFrom(t)) return v;
            object c = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in JsonUtility.SerializedFields(t)) f.SetValue(c, Value(f.GetValue(v), map, depth + 1));
            return c;
        }

        internal static Object CopyAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            var map = new Dictionary<Object, Object>();
            foreach (FieldInfo f in Fields(original.GetType())) f.SetValue(copy, Value(f.GetValue(original), map, 0));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
