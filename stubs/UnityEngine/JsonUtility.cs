// Unity engine stand-in: JsonUtility, real. Like Unity's it reads and writes the serialized fields (public, or
// [SerializeField]) of [Serializable] classes and structs, arrays and lists, enums as numbers; object references
// are written as {"instanceID":n} and not read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            object obj = Activator.CreateInstance(type, true);
            using (JsonDocument doc = JsonDocument.Parse(json)) obj = Fill(obj, doc.RootElement);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) Fill(objectToOverwrite, doc.RootElement);
        }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj);
            if (!prettyPrint) return sb.ToString();
            using (JsonDocument doc = JsonDocument.Parse(sb.ToString()))
                return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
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

        // ---- writing
        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(f.Name).Append("\":");
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }
        static void WriteValue(StringBuilder sb, object v, Type t)
        {
            if (t == typeof(string)) { sb.Append(JsonSerializer.Serialize((string)v ?? "")); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}'); return; }
            Type elem = ElementType(t);
            if (elem != null)
            {
                sb.Append('[');
                bool first = true;
                if (v != null)
                    foreach (object item in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        WriteValue(sb, item, elem);
                    }
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? Activator.CreateInstance(t, true));
        }
    }
}
