// Unity engine stand-in, the physics step (an addition Unity hasn't; the engine loop raises Engine.physicsStep after
// FixedUpdate). Once per fixed step it integrates the rigidbodies, lets the wheels find the ground and hold their
// bodies up, then finds the colliders that overlap (as oriented boxes), pushes solid ones apart, takes away the
// velocity into the contact and sends OnCollision*/OnTrigger* to the scripts on both objects, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        const float Skin = 0.01f;
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Collider> colliders = new List<Collider>();
        static Dictionary<(int, int), Pair> touching = new Dictionary<(int, int), Pair>();
        static bool hooked;

        class Pair { public Collider a, b; public bool trigger; public Collision forA, forB; }
        class Entry { public Collider c; public Rigidbody rb; public Box box; public Vector3 min, max; }

        internal static void Register(Rigidbody rb) { Hook(); bodies.Add(rb); }
        internal static void Register(Collider c) { Hook(); colliders.Add(c); }
        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.physicsStep += Step;
        }

        static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            List<Entry> before = null;
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb.Dynamic) Integrate(rb, dt, ref before);
                rb.ClearForces();
            }
            List<Entry> live = Snapshot();
            Wheels(live, dt);
            foreach (Entry e in live) if (e.rb != null) Measure(e);
            Contacts(live);
        }

        // ---- rigidbodies
        static void Integrate(Rigidbody rb, float dt, ref List<Entry> world)
        {
            float invMass = rb.mass > 0f ? 1f / rb.mass : 0f;
            Vector3 v = rb.velocity + (rb.force * invMass + rb.acceleration + (rb.useGravity ? Physics.gravity : Vector3.zero)) * dt
                + rb.impulse * invMass + rb.velocityChange;
            v *= Math.Max(0f, 1f - rb.drag * dt);
            rb.velocity = v = rb.Freeze(v, 2);

            Transform t = rb.transform;
            Quaternion rot = t.rotation;
            Vector3 w = rb.angularVelocity;
            Vector3 momentum = Quaternion.Inverse(rot) * (rb.torque * dt + rb.angularImpulse);
            if (momentum != Vector3.zero)
            {
                Vector3 inertia = Inertia(rb);
                w += rot * new Vector3(momentum.x / inertia.x, momentum.y / inertia.y, momentum.z / inertia.z);
            }
            w *= Math.Max(0f, 1f - rb.angularDrag * dt);
            if (w.magnitude > rb.maxAngularVelocity) w = w.normalized * rb.maxAngularVelocity;
            rb.angularVelocity = w = rb.Freeze(w, 16);

            if (w.sqrMagnitude > 1e-12f)
            {
                Vector3 com = rb.worldCenterOfMass;
                Quaternion turn = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized);
                t.rotation = Quaternion.Normalize(turn * rot);
                t.position = com + turn * (t.position - com);
            }
            t.position += Sweep(rb, v * dt, ref world);
        }

        // continuous detection, simply: a fast body heading into the static world stops at what its centre's ray
        // meets head-on instead of passing through it within one step
        static Vector3 Sweep(Rigidbody rb, Vector3 move, ref List<Entry> world)
        {
            float dist = move.magnitude;
            if (rb.collisionDetectionMode == CollisionDetectionMode.Discrete || dist < 0.5f) return move;
            Vector3 dir = move / dist, from = rb.worldCenterOfMass;
            float reach = 0f;
            foreach (Collider c in OwnColliders(rb))
            {
                Box b = c.WorldBox();
                reach = Math.Max(reach, Vector3.Dot(b.c - from, dir) + b.Radius(dir));
            }
            if (world == null) world = Snapshot();
            if (!Cast(world, from, dir, dist + reach, o => !o.isTrigger && o.attachedRigidbody == null, out RaycastHit hit)
                || Vector3.Dot(hit.normal, dir) > -0.7f) return move;
            return dir * Math.Max(0f, hit.distance - reach);
        }

        // a solid box's inertia, from the box around the body's colliders in its own axes
        static Vector3 Inertia(Rigidbody rb)
        {
            Transform t = rb.transform;
            Vector3[] axes = { t.right, t.up, t.forward };
            Vector3 lo = Vector3.zero, hi = Vector3.zero;
            bool any = false;
            foreach (Collider c in OwnColliders(rb))
            {
                Box b = c.WorldBox();
                for (int i = 0; i < 3; i++)
                {
                    float mid = Vector3.Dot(b.c - t.position, axes[i]);
                    float ext = 0f;
                    for (int j = 0; j < 3; j++) ext += Math.Abs(Vector3.Dot(axes[i], b.ax[j])) * (j == 0 ? b.h.x : j == 1 ? b.h.y : b.h.z);
                    float l = mid - ext, h = mid + ext;
                    if (!any || l < Get(lo, i)) lo = Set(lo, i, l);
                    if (!any || h > Get(hi, i)) hi = Set(hi, i, h);
                }
                any = true;
            }
            Vector3 s = any ? hi - lo : Vector3.one;
            float m = Math.Max(rb.mass, 1e-4f) / 12f, floor = m * 0.01f;
            return new Vector3(Math.Max(m * (s.y * s.y + s.z * s.z), floor), Math.Max(m * (s.x * s.x + s.z * s.z), floor),
                Math.Max(m * (s.x * s.x + s.y * s.y), floor));
        }
        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Set(Vector3 v, int i, float f) { if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f; return v; }
        static IEnumerable<Collider> OwnColliders(Rigidbody rb)
        {
            return rb.GetComponentsInChildren<Collider>().Where(c => c.Live && c.Solid && !c.isTrigger && c.attachedRigidbody == rb);
        }

        // ---- wheels
        static void Wheels(List<Entry> live, float dt)
        {
            var grounded = new Dictionary<Rigidbody, List<WheelCollider>>();
            foreach (Collider c in colliders.ToArray())
            {
                if (!(c is WheelCollider w) || !w.Live) continue;
                Rigidbody rb = w.attachedRigidbody;
                float r = w.WorldRadius;
                w.isGrounded = Cast(live, w.Top, -w.transform.up, r + w.suspensionDistance,
                    o => !o.isTrigger && (rb == null || !ReferenceEquals(o.attachedRigidbody, rb)) && LayersCollide(o.gameObject.layer, w.gameObject.layer), out RaycastHit hit);
                if (!w.isGrounded) continue;
                w.hitDistance = hit.distance;
                w.hit = new WheelHit { point = hit.point, normal = hit.normal };
                if (rb == null) continue;
                if (!grounded.TryGetValue(rb, out List<WheelCollider> list)) grounded[rb] = list = new List<WheelCollider>();
                list.Add(w);
            }
            foreach (var entry in grounded)
            {
                Rigidbody rb = entry.Key;
                if (rb.Dynamic) Hold(rb, entry.Value, dt);
            }
        }

        // the wheels on the ground carry the body at the suspension's rest height: it is lifted when lower, loses
        // its speed into the ground, it neither pitches nor rolls but turns to lie along the ground under the wheels, and
        // the motors and brakes push it
        static void Hold(Rigidbody rb, List<WheelCollider> wheels, float dt)
        {
            float lift = 0f;
            Vector3 up = Vector3.zero, normal = Vector3.zero;
            foreach (WheelCollider w in wheels)
            {
                float rest = w.WorldRadius + w.suspensionDistance * 0.5f;
                lift += Math.Max(0f, rest - w.hitDistance);
                up += w.transform.up;
                normal += w.hit.normal;
            }
            lift /= wheels.Count;
            up = up.normalized;
            normal = normal.normalized;
            Vector3 v = rb.velocity;
            if (lift > 0f)
            {
                rb.transform.position += rb.Freeze(up * lift, 2);
                foreach (WheelCollider w in wheels) w.hitDistance -= lift;
                float into = Vector3.Dot(v, normal);
                if (into < 0f) v -= normal * into;
            }
            foreach (WheelCollider w in wheels)
            {
                Vector3 fwd = w.Forward;
                float r = Math.Max(w.WorldRadius, 1e-3f);
                if (w.motorTorque != 0f) v += fwd * (w.motorTorque / r / rb.mass * dt);
                if (w.brakeTorque > 0f)
                {
                    float along = Vector3.Dot(v, fwd);
                    v -= fwd * Math.Sign(along) * Math.Min(Math.Abs(along), w.brakeTorque / r / rb.mass * dt);
                }
            }
            rb.velocity = rb.Freeze(v, 2);
            Transform t = rb.transform;
            Vector3 bodyUp = t.up;
            rb.angularVelocity = bodyUp * Vector3.Dot(rb.angularVelocity, bodyUp);
            float tilt = Vector3.Angle(bodyUp, normal);
            if (tilt > 0.01f && tilt < 30f)
            {
                Vector3 com = rb.worldCenterOfMass;
                Quaternion turn = Quaternion.Slerp(Quaternion.identity, Quaternion.FromToRotation(bodyUp, normal), 0.5f);
                t.rotation = turn * t.rotation;
                t.position = com + turn * (t.position - com);
            }
        }

        // ---- queries
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> accept, out RaycastHit hit)
        {
            return Cast(Snapshot(), origin, direction, maxDistance, accept, out hit);
        }
        static bool Cast(List<Entry> live, Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> accept, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            Vector3 end = origin + dir * Math.Min(maxDistance, 1e6f);
            var lo = new Vector3(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y), Math.Min(origin.z, end.z));
            var hi = new Vector3(Math.Max(origin.x, end.x), Math.Max(origin.y, end.y), Math.Max(origin.z, end.z));
            foreach (Entry e in live)
            {
                if (e.max.x < lo.x || e.min.x > hi.x || e.max.y < lo.y || e.min.y > hi.y || e.max.z < lo.z || e.min.z > hi.z) continue;
                if (!accept(e.c) || !e.box.Ray(origin, dir, out float d, out Vector3 n) || d > best) continue;
                best = d;
                found = true;
                hit = new RaycastHit { point = origin + dir * d, normal = n, distance = d };
            }
            return found;
        }

        // the project's layer collision matrix: a flashing car (layer Flash) passes through the other cars
        static bool LayersCollide(int a, int b)
        {
            int flash = LayerMask.NameToLayer("Flash"), vehicle = LayerMask.NameToLayer("Vehicle");
            return !((a == flash && (b == vehicle || b == flash)) || (b == flash && a == vehicle));
        }

        // the solid colliders as they stand, with their boxes and the world boxes around them (the bodies' ones are
        // measured again after the wheels have moved them)
        static List<Entry> Snapshot()
        {
            var live = new List<Entry>();
            foreach (Collider c in colliders)
            {
                if (!c.Live || !c.Solid) continue;
                var entry = new Entry { c = c, rb = c.attachedRigidbody };
                Measure(entry);
                live.Add(entry);
            }
            return live;
        }
        static void Measure(Entry entry)
        {
            entry.box = entry.c.WorldBox();
            Vector3 e = entry.box.Extents() + Vector3.one * Skin;
            entry.min = entry.box.c - e;
            entry.max = entry.box.c + e;
        }

        // ---- contacts
        static void Contacts(List<Entry> live)
        {
            var moving = new List<int>();
            for (int i = 0; i < live.Count; i++) if (live[i].rb != null) moving.Add(i);
            var current = new Dictionary<(int, int), Pair>();
            foreach (int i in moving)
                for (int j = 0; j < live.Count; j++)
                {
                    Entry a = live[i], b = live[j];
                    if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) continue;
                    if (ReferenceEquals(a.rb, b.rb) || (b.rb != null && j < i)) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    bool dynA = a.rb != null && a.rb.Dynamic, dynB = b.rb != null && b.rb.Dynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    if (!LayersCollide(a.c.gameObject.layer, b.c.gameObject.layer)) continue;
                    if (!a.box.Overlaps(b.box, Skin, out Vector3 n, out float depth)) continue;
                    var pair = new Pair { a = a.c, b = b.c, trigger = trigger };
                    if (!trigger)
                    {
                        Vector3 va = a.rb != null ? a.rb.velocity : Vector3.zero, vb = b.rb != null ? b.rb.velocity : Vector3.zero;
                        Vector3 point = ContactPointOf(a.box, b.box);
                        pair.forA = new Collision
                        {
                            collider = b.c, rigidbody = b.rb, relativeVelocity = vb - va,
                            contacts = new[] { new ContactPoint { point = point, normal = n } },
                        };
                        pair.forB = new Collision
                        {
                            collider = a.c, rigidbody = a.rb, relativeVelocity = va - vb,
                            contacts = new[] { new ContactPoint { point = point, normal = -n } },
                        };
                        Separate(dynA ? a.rb : null, dynB ? b.rb : null, n, depth);
                    }
                    int ia = a.c.GetInstanceID(), ib = b.c.GetInstanceID();
                    current[ia < ib ? (ia, ib) : (ib, ia)] = pair;
                }

            Dictionary<(int, int), Pair> before = touching;
            touching = current;
            foreach (var entry in current)
            {
                bool stays = before.TryGetValue(entry.Key, out Pair old) && old.trigger == entry.Value.trigger;
                Send(entry.Value, stays ? "Stay" : "Enter");
            }
            // a pair that ends because one side was disabled, deactivated or destroyed gets no Exit, as in Unity
            foreach (var entry in before)
                if (!current.ContainsKey(entry.Key) && entry.Value.a.Live && entry.Value.b.Live) Send(entry.Value, "Exit");
        }

        // where the boxes meet: the corners of one inside the other, else the middle of their closest points
        static Vector3 ContactPointOf(Box a, Box b)
        {
            foreach (var (inner, outer) in new[] { (a, b), (b, a) })
            {
                Vector3 sum = Vector3.zero;
                int count = 0;
                foreach (Vector3 p in inner.Corners()) if (outer.Contains(p, Skin)) { sum += p; count++; }
                if (count > 0) return sum / count;
            }
            Vector3 onB = b.Closest(a.c), onA = a.Closest(onB);
            return (onA + onB) * 0.5f;
        }

        // pushes the moving bodies out along the normal (shared by inverse mass) and stops their motion into each other
        static void Separate(Rigidbody a, Rigidbody b, Vector3 n, float depth)
        {
            float wa = a != null && a.mass > 0f ? 1f / a.mass : 0f, wb = b != null && b.mass > 0f ? 1f / b.mass : 0f;
            if (a != null && b != null && wa + wb == 0f) wa = wb = 1f;
            float sum = wa + wb;
            if (sum == 0f) return;
            if (a != null)
            {
                if (depth > 0f) a.transform.position += a.Freeze(n * (depth * wa / sum), 2);
                float into = Vector3.Dot(a.velocity, n);
                if (into < 0f) a.velocity -= n * into;
            }
            if (b != null)
            {
                if (depth > 0f) b.transform.position -= b.Freeze(n * (depth * wb / sum), 2);
                float into = Vector3.Dot(b.velocity, -n);
                if (into < 0f) b.velocity += n * into;
            }
        }

        // the message goes to the scripts on the collider's object and on its rigidbody's object
        static void Send(Pair pair, string phase)
        {
            string message = (pair.trigger ? "OnTrigger" : "OnCollision") + phase;
            Deliver(pair.a, message, pair.trigger ? (object)pair.b : pair.forA);
            Deliver(pair.b, message, pair.trigger ? (object)pair.a : pair.forB);
        }
        static void Deliver(Collider self, string message, object arg)
        {
            if (self.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (Component comp in go.components.ToArray())
                    if (comp is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Engine.Call(mb, message, arg);
        }
    }
}
