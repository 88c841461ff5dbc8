// Stand-in for the Unity engine's physics (UnityEngine): colliders with world bounds, raycasts against
// them, and each fixed step's trigger and collision messages. Nothing is integrated: a Rigidbody moves
// only through MovePosition, and its velocity is only what the scripts set and read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        /// <summary>What a hit or a collision names as its transform: the Rigidbody's object, else the collider's.</summary>
        internal Transform BodyTransform
        {
            get
            {
                Rigidbody body = attachedRigidbody;
                return body != null ? body.transform : transform;
            }
        }
        public Bounds bounds { get { return Bounds.FromPoints(Corners()); } }
        protected abstract Vector3 HalfSize { get; }

        Vector3[] Corners()
        {
            var corners = new Vector3[8];
            Vector3 h = HalfSize;
            for (int i = 0; i < 8; i++)
                corners[i] = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
            return corners;
        }
        internal bool Active { get { return enabled && gameObject.live && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 HalfSize { get { return size / 2; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 HalfSize { get { return new Vector3(radius, radius, radius); } }
    }

    /// <summary>Upright along local Y.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        protected override Vector3 HalfSize { get { return new Vector3(radius, Math.Max(height / 2, radius), radius); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        [NonSerialized] bool sleeping;

        /// <summary>
        /// The position changes at once in this stub, while Unity applies MovePosition during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        /// <summary>
        /// Here the velocity changes at once and a sleeping body stays asleep, unlike Unity, which
        /// wakes the body and applies the force during the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                default: velocity += force * Time.fixedDeltaTime; break;
            }
        }
        /// <summary>An impulse away from the blast, falling off linearly to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float falloff = explosionRadius > 0 ? Math.Max(0, 1 - away.magnitude / explosionRadius) : 1;
            AddForce(away.normalized * explosionForce * falloff * Time.fixedDeltaTime, ForceMode.Impulse);
        }
        public void Sleep() { sleeping = true; velocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider.BodyTransform; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.BodyTransform; } }
    }

    public static class Physics
    {
        /// <summary>Every layer but "Ignore Raycast".</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> ActiveColliders()
        {
            var found = new List<Collider>();
            foreach (var go in UnityHost.objects)
                foreach (var c in go.components)
                    if (c is Collider col && col.Active) found.Add(col);
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>
        /// The nearest collider whose bounds the ray enters within maxDistance, on a layer in the mask;
        /// triggers count, and a collider the ray starts inside does not.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            bool hit = false;
            foreach (var col in ActiveColliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                Bounds b = col.bounds;
                // Only the axis-aligned world bounds are tested here, so a sphere or capsule is
                // hit as its box, while Unity tests the collider's own shape.
                if (b.Contains(origin) || !Enter(origin, d, b, out float t, out Vector3 normal) || t > best) continue;
                best = t;
                hit = true;
                hitInfo = new RaycastHit { collider = col, point = origin + d * t, normal = normal, distance = t };
            }
            return hit;
        }

        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float tEnter, out Vector3 normal)
        {
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) { normal = Vector3.zero; return false; }
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                tExit = Math.Min(tExit, t2);
            }
            var n = new float[3];
            n[axis] = dd[axis] > 0 ? -1 : 1;
            normal = new Vector3(n[0], n[1], n[2]);
            return tEnter >= 0 && tEnter <= tExit;
        }

        /// <summary>
        /// One fixed step's contacts: each pair of colliders whose bounds overlap, at least one with a
        /// Rigidbody and not both on the same one, gets Enter, Stay or Exit messages on both sides.
        /// </summary>
        internal static void Step()
        {
            var cols = ActiveColliders();
            var bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var bounds = cols.ConvertAll(c => c.bounds);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Any Rigidbody counts here, so kinematic bodies also get OnCollision
                    // messages, which Unity sends only when at least one of the two bodies is
                    // non-kinematic.
                    if ((bodies[i] is null && bodies[j] is null) || ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (bounds[i].Intersects(bounds[j])) now.Add((cols[i], cols[j]));
                }
            foreach (var pair in now) Dispatch(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in contacts)
                if (!now.Contains(pair) && pair.Item1.Active && pair.Item2.Active) Dispatch(pair, "Exit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Dispatch((Collider, Collider) pair, string phase)
        {
            bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
            Tell(pair.Item1, pair.Item2, trigger, phase);
            Tell(pair.Item2, pair.Item1, trigger, phase);
        }

        /// <summary>Sent to the scripts on the collider's object and on its Rigidbody's object.</summary>
        static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            if (!self.Active || !other.Active) return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? (object)other : new Collision { collider = other };
            var receivers = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (var go in receivers)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && go.activeInHierarchy) UnityHost.Invoke(mb, message, arg);
        }
    }
}
