// Replacement for the JSONObject library (a Unity asset) that IvyCloudNew calls: a JSON text read into a tree and
// written back. Only the members the game calls: new JSONObject(text), new JSONObject(items) (an array of them),
// list (an array's items, an object's values), HasField, this[field], str (a string's value) and ToString().
// Text that is not JSON gives the null object ("null", no list), as in the library.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
    static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly JsonNode node;
    public List<JSONObject> list;

    public JSONObject(string json) : this(Parse(json)) { }
    public JSONObject(JSONObject[] items) : this(new JsonArray(items.Select(i => i.node == null ? null : i.node.DeepClone()).ToArray())) { }

    JSONObject(JsonNode node)
    {
        this.node = node;
        if (node is JsonArray array) list = array.Select(n => new JSONObject(n)).ToList();
        else if (node is JsonObject obj) list = obj.Select(p => new JSONObject(p.Value)).ToList();
    }

    static JsonNode Parse(string json)
    {
        try { return JsonNode.Parse(json); }
        catch (JsonException) { return null; }
    }

    public bool HasField(string name) { return node is JsonObject obj && obj.ContainsKey(name); }
    public JSONObject this[string name] { get { return HasField(name) ? new JSONObject(node[name]) : null; } }
    public string str { get { return node is JsonValue value && value.TryGetValue(out string s) ? s : null; } }

    public override string ToString() { return node == null ? "null" : node.ToJsonString(writeOptions); }
}
