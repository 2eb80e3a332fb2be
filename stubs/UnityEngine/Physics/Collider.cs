// Unity engine stand-in: colliders. Each one is a box for the stand-in's physics (a sphere, capsule or mesh
// collider is taken as the box around it); they register themselves with the physics world (PhysicsWorld.cs).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        protected Collider() { PhysicsWorld.Register(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { Box b = WorldBox(); return new Bounds(b.c, b.Extents() * 2f); } }

        internal bool Live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }
        internal virtual bool Solid { get { return true; } }
        internal abstract Box WorldBox();
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Box WorldBox() { return Box.Of(transform, center, size); }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Box WorldBox() { return Box.Of(transform, center, Vector3.one * radius * 2f); }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Box WorldBox()
        {
            float d = radius * 2f, len = System.Math.Max(height, d);
            return Box.Of(transform, center, new Vector3(direction == 0 ? len : d, direction == 1 ? len : d, direction == 2 ? len : d));
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Box WorldBox()
        {
            Bounds b = sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
            return Box.Of(transform, b.center, b.size);
        }
    }
}
