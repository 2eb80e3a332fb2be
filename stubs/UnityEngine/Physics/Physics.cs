// Unity engine stand-in: Physics (gravity and raycasts against the colliders' oriented boxes), RaycastHit,
// LayerMask with Unity's built-in layers and the game's own, and the physics enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionY = 4, FreezeRotationY = 32, FreezeRotation = 112
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers, then the game's own (its project settings are not in src)
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Road", "RoadSide", "Vehicle", "Item", "Region", "Map", "Flash", "",
        };

        [SerializeField] int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // triggers are hit too, as with Unity's default (queries hit triggers)
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return PhysicsWorld.Cast(origin, direction, maxDistance, c => (layerMask & (1 << c.gameObject.layer)) != 0, out RaycastHit hit);
        }

        // the world box around a box given in the transform's local space
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Box box = Box.Of(t, center, size);
            return new Bounds(box.c, box.Extents() * 2f);
        }
    }

    // an oriented box in world space: centre, unit axes and half sizes
    internal struct Box
    {
        public Vector3 c, h;
        public Vector3[] ax;

        public static Box Of(Transform t, Vector3 center, Vector3 size)
        {
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            return new Box
            {
                c = t.TransformPoint(center),
                ax = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
                h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f,
            };
        }
        float H(int i) { return i == 0 ? h.x : i == 1 ? h.y : h.z; }

        // half sizes of the axis-aligned box around this one
        public Vector3 Extents()
        {
            var e = new float[3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) e[i] += Math.Abs(Get(ax[j], i)) * H(j);
            return new Vector3(e[0], e[1], e[2]);
        }
        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        public float Radius(Vector3 axis)
        {
            return Math.Abs(Vector3.Dot(ax[0], axis)) * h.x + Math.Abs(Vector3.Dot(ax[1], axis)) * h.y + Math.Abs(Vector3.Dot(ax[2], axis)) * h.z;
        }

        public Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - c, q = c;
            for (int i = 0; i < 3; i++) q += ax[i] * Mathf.Clamp(Vector3.Dot(d, ax[i]), -H(i), H(i));
            return q;
        }
        public bool Contains(Vector3 p, float skin)
        {
            Vector3 d = p - c;
            for (int i = 0; i < 3; i++) if (Math.Abs(Vector3.Dot(d, ax[i])) > H(i) + skin) return false;
            return true;
        }
        public IEnumerable<Vector3> Corners()
        {
            for (int i = 0; i < 8; i++)
                yield return c + ax[0] * ((i & 1) == 0 ? -h.x : h.x) + ax[1] * ((i & 2) == 0 ? -h.y : h.y) + ax[2] * ((i & 4) == 0 ? -h.z : h.z);
        }

        // the slab test; a ray starting inside the box does not hit it, as in Unity
        public bool Ray(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0f;
            Vector3 d = origin - c;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(d, ax[i]), v = Vector3.Dot(dir, ax[i]), half = H(i);
                if (Math.Abs(v) < 1e-8f)
                {
                    if (Math.Abs(o) > half) return false;
                    continue;
                }
                float t1 = (-half - o) / v, t2 = (half - o) / v;
                Vector3 n = ax[i] * (v > 0f ? -1f : 1f);
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) { tMin = t1; normal = n; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (tMin < 0f) return false;
            distance = tMin;
            return true;
        }

        // separating-axis test; on overlap gives the depth and the axis (pointing from other to this) to separate along
        public bool Overlaps(Box other, float skin, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = float.MaxValue;
            Vector3 t = c - other.c;
            var axes = new List<Vector3>(15);
            axes.AddRange(ax);
            axes.AddRange(other.ax);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 cr = Vector3.Cross(ax[i], other.ax[j]);
                    if (cr.sqrMagnitude > 1e-6f) axes.Add(cr.normalized);
                }
            foreach (Vector3 axis in axes)
            {
                float dist = Vector3.Dot(t, axis);
                float overlap = Radius(axis) + other.Radius(axis) - Math.Abs(dist);
                if (overlap < -skin) return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = dist >= 0f ? axis : -axis;
                }
            }
            return true;
        }
    }
}
