// Publisher SDK stand-in (Ivy "RiseJson", MiniJSON style): Deserialize gives Dictionary<string,object>,
// List<object>, long, double, string, bool or null (null for text that is not JSON); Serialize writes dictionaries,
// lists, strings, numbers and booleans, anything else as its ToString() text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class RiseJson
{
    public static object Deserialize(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
        }
        catch (JsonException) { return null; }
    }

    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
                return dict;
            case JsonValueKind.Array:
                var list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number:
                string raw = e.GetRawText();
                long l;
                if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    public static string Serialize(object obj)
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, obj);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    static void Write(Utf8JsonWriter w, object value)
    {
        switch (value)
        {
            case null: w.WriteNullValue(); return;
            case string s: w.WriteStringValue(s); return;
            case bool b: w.WriteBooleanValue(b); return;
            case char c: w.WriteStringValue(c.ToString()); return;
            case IDictionary dict:
                w.WriteStartObject();
                foreach (DictionaryEntry kv in dict)
                {
                    w.WritePropertyName(kv.Key.ToString());
                    Write(w, kv.Value);
                }
                w.WriteEndObject();
                return;
            case IList list:
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
                return;
            case float f:
                if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteNullValue();
                else w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
                return;
            case double d:
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteNullValue(); else w.WriteNumberValue(d);
                return;
            case decimal m: w.WriteNumberValue(m); return;
            case int _: case uint _: case long _: case sbyte _: case byte _: case short _: case ushort _: case ulong _:
                w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                return;
            default: w.WriteStringValue(value.ToString()); return;
        }
    }
}
