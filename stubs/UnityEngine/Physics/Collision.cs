// Unity engine stand-in: Collision and ContactPoint, what OnCollisionEnter/Stay/Exit receive from the physics world.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        // points out of the other collider, toward the one receiving the message
        public Vector3 normal { get; internal set; }
    }

    // what this side of a touching pair hit: the other collider and, when it has one, its rigidbody
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public GameObject gameObject { get { return transform.gameObject; } }
        // the other body's velocity less this one's
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }
}
