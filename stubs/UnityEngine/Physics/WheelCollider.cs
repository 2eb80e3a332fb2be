// Unity engine stand-in: WheelCollider. Each fixed step the physics world casts a ray down from the wheel against
// the other colliders: a wheel that reaches the ground holds its rigidbody up at the suspension's rest height and
// pushes it along the wheel's forward with its motor torque. Friction and tyre slip are not simulated.
namespace UnityEngine
{
    public struct WheelHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 forwardDir { get; set; }
        public Vector3 sidewaysDir { get; set; }
        public float force { get; set; }
        public float forwardSlip { get; set; }
        public float sidewaysSlip { get; set; }
        public Collider collider { get; set; }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip { get; set; }
        public float extremumValue { get; set; }
        public float asymptoteSlip { get; set; }
        public float asymptoteValue { get; set; }
        public float stiffness { get; set; }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public sealed class WheelCollider : Collider
    {
        internal WheelHit hit;
        internal float hitDistance;

        public float radius { get; set; } = 0.5f;
        public float suspensionDistance { get; set; } = 0.3f;
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public WheelFrictionCurve forwardFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
        public WheelFrictionCurve sidewaysFriction { get; set; } = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
        public Vector3 center { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }
        public float steerAngle { get; set; }
        public float rpm { get; internal set; }
        public bool isGrounded { get; internal set; }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = this.hit;
            return isGrounded;
        }

        // the wheel's centre along its suspension, turned by the steer angle
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            float r = WorldRadius;
            float travel = isGrounded ? Mathf.Clamp(hitDistance - r, 0f, suspensionDistance) : suspensionDistance;
            pos = Top - transform.up * travel;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }

        internal float WorldRadius { get { return radius * System.Math.Abs(transform.lossyScale.y); } }
        internal Vector3 Top { get { return transform.TransformPoint(center); } }
        internal Vector3 Forward { get { return transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward; } }
        internal override bool Solid { get { return false; } }
        internal override Box WorldBox() { return Box.Of(transform, center, Vector3.one * radius * 2f); }
    }
}
