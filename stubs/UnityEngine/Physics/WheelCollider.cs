// Unity engine stand-in: WheelCollider. Each fixed step the physics world casts a ray down from the wheel against
// the other colliders: a wheel that reaches the ground holds its rigidbody up at the suspension's rest height and
// pushes it along the wheel's forward with its motor torque. Friction and tyre slip are not simulated.
namespace UnityEngine
{
    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public sealed class WheelCollider : Collider
    {
        internal WheelHit hit;
        internal float hitDistance;

        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public Vector3 center { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public bool isGrounded { get; internal set; }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = this.hit;
            return isGrounded;
        }

        internal float WorldRadius { get { return radius * System.Math.Abs(transform.lossyScale.y); } }
        internal Vector3 Top { get { return transform.TransformPoint(center); } }
        internal Vector3 Forward { get { return transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward; } }
        internal override bool Solid { get { return false; } }
        internal override Box WorldBox() { return Box.Of(transform, center, Vector3.one * radius * 2f); }
    }
}
