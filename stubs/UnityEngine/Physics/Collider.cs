// Unity engine stand-in: colliders. Each one is a box for the stand-in's physics; they register themselves with
// the physics world (PhysicsWorld.cs).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        protected Collider() { PhysicsWorld.Register(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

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
}
