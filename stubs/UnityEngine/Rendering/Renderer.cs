// Unity engine stand-in: Renderer and MeshRenderer keep their materials and flags; `material` hands each renderer
// its own copy of the shared material, as Unity does. Nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = { new Material { name = "Default-Material" } };
        bool enabledValue = true;

        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool useLightProbes { get; set; } = true;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        // the first read copies the shared material into one this renderer owns
        public Material material
        {
            get
            {
                if (shared.Length == 0 || shared[0] == null) return null;
                return shared[0] = Own(shared[0]);
            }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = Own(shared[i]);
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); }
        }
        Material Own(Material m)
        {
            if (m.instanceOf == this) return m;
            return new Material(m) { name = m.name + " (Instance)", instanceOf = this };
        }

        // the mesh's box (a unit box without one) in world space
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return Physics.WorldBox(transform, local.center, local.size);
            }
        }
    }

    public class MeshRenderer : Renderer { }
}
