// Stand-in for Unity's physics, plain: every collider is an axis-aligned box that moves and scales with
// its transform; casts test those boxes; bodies are integrated each fixed step, pushed out of solid
// colliders, and told of contacts and triggers with OnCollisionEnter/Exit and OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    public class PhysicMaterial : Object
    {
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform); }
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.attachedRigidbody?.transform ?? collider.transform; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        [NonSerialized] internal Vector3 force;
        [NonSerialized] internal Vector3 torque;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: this.force += force / mass; break;
                case ForceMode.Acceleration: this.force += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            // The position is ignored, so this is the same as AddForce. Unity also adds the torque
            // that the force gives about the centre of mass.
            AddForce(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Mass and inertia are ignored: an impulse is added straight to angular velocity, and
            // a torque acts as an angular acceleration. Unity divides by the body's inertia
            // tensor.
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange) angularVelocity += torque;
            else this.torque += torque;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            angularVelocity += torque * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            force = torque = Vector3.zero;
            Freeze();
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }

        internal void Freeze()
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            // Any of the three rotation flags stops all spin, whereas Unity freezes rotation only
            // about the flagged axes.
            if ((constraints & RigidbodyConstraints.FreezeRotation) != 0) angularVelocity = Vector3.zero;
        }
    }

    public abstract class Collider : Component
    {
        private static int count;
        [NonSerialized] internal readonly int id = ++count;
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }

        protected abstract Vector3 Size(Vector3 scale);

        internal Vector3 Min
        {
            get { return Center - Size(Abs(transform.lossyScale)) / 2f; }
        }

        internal Vector3 Max
        {
            get { return Center + Size(Abs(transform.lossyScale)) / 2f; }
        }

        private Vector3 Center
        {
            get { return transform.position + Vector3.Scale(transform.lossyScale, center); }
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        protected override Vector3 Size(Vector3 scale)
        {
            return Vector3.Scale(size, scale);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        protected override Vector3 Size(Vector3 scale)
        {
            return Vector3.one * 2f * radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        protected override Vector3 Size(Vector3 scale)
        {
            float r = 2f * radius * Mathf.Max(scale.x, scale.z);
            return new Vector3(r, Mathf.Max(height * scale.y, r), r);
        }
    }

    // The mesh's bounds are the size the host gives.
    public class MeshCollider : Collider
    {
        public Vector3 size = Vector3.one;

        protected override Vector3 Size(Vector3 scale)
        {
            return Vector3.Scale(size, scale);
        }
    }

    public static class Physics
    {
        private const float Skin = 0.01f;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        // Triggers are left out of every query.
        private static IEnumerable<T> Active<T>(int layerMask) where T : Component
        {
            return Host.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<T>());
        }

        private static List<Collider> Colliders(int layerMask)
        {
            // In Unity, queries hit trigger colliders by default, as Physics.queriesHitTriggers
            // starts true.
            return Active<Collider>(layerMask).Where(c => c.enabled && !c.isTrigger).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            // The maximum distance has to be given here, whereas Unity also has overloads that
            // default it to Mathf.Infinity.
            return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }

        // The sphere is swept as a box of its radius. A cast doesn't hit the box it starts in.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            Vector3 grow = Vector3.one * radius;
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 min = c.Min, max = c.Max;
                if (Inside(origin, min, max)) continue;
                if (!Cast(origin, dir, min - grow, max + grow, out float t, out Vector3 normal) || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, distance = t, normal = normal, point = origin + dir * t - normal * radius };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).Where(c => (Vector3.Max(c.Min, Vector3.Min(position, c.Max)) - position).magnitude <= radius).ToArray();
        }

        private static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        private static bool Cast(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float near, out Vector3 normal)
        {
            near = 0f;
            normal = Vector3.zero;
            float far = float.PositiveInfinity, closest = float.PositiveInfinity;
            bool inside = Inside(origin, min, max);
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis];
                // Starting within the grown box is a hit at once, on its nearest face.
                if (inside && Mathf.Min(o - min[axis], max[axis] - o) < closest)
                {
                    closest = Mathf.Min(o - min[axis], max[axis] - o);
                    normal = Vector3.zero;
                    normal[axis] = o - min[axis] < max[axis] - o ? -1 : 1;
                }
                if (inside) continue;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                if (Mathf.Min(t1, t2) >= near)
                {
                    near = Mathf.Min(t1, t2);
                    normal = Vector3.zero;
                    normal[axis] = d > 0 ? -1 : 1;
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return inside || (near <= far && far >= 0f);
        }

        internal static void Simulate(float dt)
        {
            List<Collider> all = Active<Collider>(-1).Where(c => c.enabled).ToList();
            Dictionary<Collider, Rigidbody> bodyOf = all.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Rigidbody> bodies = Active<Rigidbody>(-1).ToList();
            foreach (Rigidbody body in bodies) body.Integrate(dt);
            foreach (Rigidbody body in bodies.Where(b => !b.isKinematic))
            {
                foreach (Collider own in all.Where(c => !c.isTrigger && bodyOf[c] == body))
                {
                    foreach (Collider other in all.Where(c => !c.isTrigger && bodyOf[c] != body)) PushOut(body, own, other, bodyOf[other]);
                }
            }

            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            HashSet<(Collider, Collider)> inTrigger = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                foreach (Collider b in all.Where(c => c.id > a.id && bodyOf[c] != bodyOf[a]))
                {
                    // Only pairs with no Rigidbody on either side are skipped, so two kinematic
                    // bodies also get contact messages here. Unity sends collision messages only
                    // when at least one of the bodies is non-kinematic.
                    if (bodyOf[a] == null && bodyOf[b] == null) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        // Two triggers never report each other here, whereas Unity sends
                        // OnTriggerEnter between two triggers when at least one has a Rigidbody.
                        if (!(a.isTrigger && b.isTrigger) && Overlap(a, b, 0f)) inTrigger.Add((a, b));
                    }
                    else if (Overlap(a, b, Skin))
                    {
                        touching.Add((a, b));
                    }
                }
            }
            // Only OnCollisionEnter, OnCollisionExit and OnTriggerEnter are sent. Unity also sends
            // OnCollisionStay, OnTriggerStay and OnTriggerExit.
            foreach (var pair in touching.Where(p => !contacts.Contains(p)).ToList()) Tell(pair, "OnCollisionEnter");
            foreach (var pair in contacts.Where(p => !touching.Contains(p)).ToList()) Tell(pair, "OnCollisionExit");
            foreach (var (a, b) in inTrigger.Where(p => !triggers.Contains(p)).ToList())
            {
                Host.SendCollision(Receiver(a), "OnTriggerEnter", b);
                Host.SendCollision(Receiver(b), "OnTriggerEnter", a);
            }
            contacts.Clear();
            contacts.UnionWith(touching);
            triggers.Clear();
            triggers.UnionWith(inTrigger);
        }

        private static GameObject Receiver(Collider c)
        {
            return c.attachedRigidbody?.gameObject ?? c.gameObject;
        }

        private static void Tell((Collider a, Collider b) pair, string message)
        {
            Host.SendCollision(Receiver(pair.a), message, new Collision { collider = pair.b });
            Host.SendCollision(Receiver(pair.b), message, new Collision { collider = pair.a });
        }

        private static bool Overlap(Collider a, Collider b, float margin)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            for (int axis = 0; axis < 3; axis++)
            {
                if (aMin[axis] > bMax[axis] + margin || bMin[axis] > aMax[axis] + margin) return false;
            }
            return true;
        }

        // Moves the body out along the axis of least overlap (half the way against another moving body)
        // and takes away its speed into the other collider.
        private static void PushOut(Rigidbody body, Collider own, Collider other, Rigidbody otherBody)
        {
            Vector3 aMin = own.Min, aMax = own.Max, bMin = other.Min, bMax = other.Max;
            float depth = float.PositiveInfinity;
            Vector3 normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float up = bMax[axis] - aMin[axis], down = aMax[axis] - bMin[axis];
                if (up <= 0f || down <= 0f) return;
                if (Mathf.Min(up, down) < depth)
                {
                    depth = Mathf.Min(up, down);
                    normal = Vector3.zero;
                    normal[axis] = up < down ? 1 : -1;
                }
            }
            bool shared = otherBody && !otherBody.isKinematic;
            body.transform.position += normal * depth * (shared ? 0.5f : 1f);
            if (Vector3.Dot(body.velocity, normal) < 0f) body.velocity -= normal * Vector3.Dot(body.velocity, normal);
            if (!shared) return;
            otherBody.transform.position -= normal * depth * 0.5f;
            if (Vector3.Dot(otherBody.velocity, normal) > 0f) otherBody.velocity -= normal * Vector3.Dot(otherBody.velocity, normal);
        }
    }
}
