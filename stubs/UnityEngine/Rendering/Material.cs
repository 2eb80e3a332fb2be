// Unity engine stand-in: Shader (found by name) and Material, which keeps its shader properties in a dictionary
// so that code reads back what it set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public Shader() { }
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        internal Renderer instanceOf;

        public Shader shader { get; set; }

        public Material() { shader = Shader.Find("Standard"); }
        public Material(Material source)
        {
            shader = source.shader;
            properties = new Dictionary<string, object>(source.properties);
            name = source.name;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        // the standard shaders' colour and main texture are always there
        public bool HasProperty(string name) { return properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
    }
}
