// Unity engine stand-in: JsonUtility, real. Like Unity's it reads the serialized fields (public, or [SerializeField])
// of [Serializable] classes and structs, arrays and lists, enums as numbers; object references are not read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Fill(objectToOverwrite, doc.RootElement);
        }

        // ---- which fields Unity serializes
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }
        internal static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }
        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        // ---- reading
        static object Fill(object obj, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) return obj;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj)));
            }
            return obj;
        }
        static object Read(JsonElement v, Type t, object current)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? null : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsEnum) return Enum.ToObject(t, v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : (object)v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return v.ValueKind == JsonValueKind.Number ? Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture) : Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t)) return current;
            Type elem = ElementType(t);
            if (elem != null)
            {
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in v.EnumerateArray()) items.Add(Read(item, elem, null));
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (v.ValueKind != JsonValueKind.Object) return current;
            object target = current ?? Activator.CreateInstance(t, true);
            return Fill(target, v);
        }
    }
}
