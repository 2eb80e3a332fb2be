// Unity engine stand-in: Rigidbody. The physics world (PhysicsWorld.cs) integrates it once per fixed step:
// forces, gravity and drag into velocity, velocity into position, angular velocity into rotation.
using System;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        internal Vector3 force, acceleration, impulse, velocityChange, torque, angularImpulse;
        Vector3 velocityValue, angularVelocityValue;
        Vector3? centerOfMassValue;

        public Rigidbody() { PhysicsWorld.Register(this); }

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
        public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; } }
        public Vector3 centerOfMass { get { return centerOfMassValue ?? Vector3.zero; } set { centerOfMassValue = value; } }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: acceleration += f; break;
                case ForceMode.Impulse: impulse += f; break;
                default: velocityChange += f; break;
            }
        }
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) torque += t;
            else angularImpulse += t;
        }
        public void AddForceAtPosition(Vector3 f, Vector3 at) { AddForceAtPosition(f, at, ForceMode.Force); }
        public void AddForceAtPosition(Vector3 f, Vector3 at, ForceMode mode)
        {
            AddForce(f, mode);
            AddTorque(Vector3.Cross(at - worldCenterOfMass, f), mode);
        }

        // the push falls off with the distance from the explosion to the body's colliders; upwardsModifier lowers
        // the point it pushes from, which lifts the body
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 com = worldCenterOfMass;
            float dist = (com - explosionPosition).magnitude;
            foreach (Collider c in GetComponentsInChildren<Collider>())
                if (c.Live && c.Solid && c.attachedRigidbody == this) dist = Math.Min(dist, (c.WorldBox().Closest(explosionPosition) - explosionPosition).magnitude);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = (com - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            AddForce(dir * explosionForce * scale, mode);
        }

        // zeroes the world axes that the constraints freeze (first = 2 for position, 16 for rotation)
        internal Vector3 Freeze(Vector3 v, int first)
        {
            int c = (int)constraints;
            if ((c & first) != 0) v.x = 0f;
            if ((c & first * 2) != 0) v.y = 0f;
            if ((c & first * 4) != 0) v.z = 0f;
            return v;
        }
        internal void ClearForces() { force = acceleration = impulse = velocityChange = torque = angularImpulse = Vector3.zero; }
        internal bool Live { get { return !destroyed && gameObject != null && gameObject.activeInHierarchy; } }
        internal bool Dynamic { get { return Live && !isKinematic; } }
    }
}
