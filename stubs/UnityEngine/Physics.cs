// Stand-in for the Unity engine (not Unity's code): plain physics. Colliders are boxes placed by
// their transforms (a MeshCollider with no mesh hits nothing); rays, line casts, box casts and
// sphere overlaps test the enabled colliders of active objects; a Rigidbody under gravity falls
// until it meets a collider, rests there and sends OnCollisionEnter once. Written from the calls
// that src/ makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool isEnabled = true;

        public bool enabled { get => isEnabled; set => isEnabled = value; }

        // The box in the collider's own space; null when the collider has no shape to hit.
        internal virtual (Vector3 min, Vector3 max)? LocalBox => null;

        // World-space bounds of the box.
        internal (Vector3 min, Vector3 max) WorldBounds()
        {
            (Vector3 min, Vector3 max) = LocalBox.Value;
            Vector3 low = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 high = -low;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 p = transform.TransformPoint(new Vector3(
                    (corner & 1) == 0 ? min.x : max.x, (corner & 2) == 0 ? min.y : max.y, (corner & 4) == 0 ? min.z : max.z));
                low = new Vector3(Math.Min(low.x, p.x), Math.Min(low.y, p.y), Math.Min(low.z, p.z));
                high = new Vector3(Math.Max(high.x, p.x), Math.Max(high.y, p.y), Math.Max(high.z, p.z));
            }
            return (low, high);
        }

        internal bool Contains(Vector3 worldPoint)
        {
            (Vector3 min, Vector3 max) = LocalBox.Value;
            Vector3 p = transform.InverseTransformPoint(worldPoint);
            const float e = 1e-4f;
            return p.x >= min.x - e && p.x <= max.x + e && p.y >= min.y - e && p.y <= max.y + e && p.z >= min.z - e && p.z <= max.z + e;
        }

        // Distance along a ray to the box, worked out in the collider's space; null on a miss or when the ray starts inside.
        internal float? Cast(Vector3 origin, Vector3 direction)
        {
            (Vector3 min, Vector3 max) = LocalBox.Value;
            Vector3 from = transform.InverseTransformPoint(origin);
            Vector3 along = transform.InverseTransformPoint(origin + direction) - from;
            return Physics.Slab(from, along, min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max)? LocalBox => (size * -0.5f, size * 0.5f);
    }

    public class MeshCollider : Collider { }

    public struct RaycastHit
    {
        internal float hitDistance;
        internal Collider hitCollider;

        public Collider collider => hitCollider;
        /// <summary>
        /// Always the transform of the collider that was hit. Unity gives the transform of the
        /// collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform => hitCollider == null ? null : hitCollider.transform;
        public float distance => hitDistance;
    }

    public class Collision
    {
        internal Collider other;

        public GameObject gameObject => other.gameObject;
        public Transform transform => other.transform;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;

        [NonSerialized] internal Vector3 velocity;
        [NonSerialized] internal bool sleeping;
        [NonSerialized] internal List<Collider> contacts = new List<Collider>();

        public bool IsSleeping() => sleeping;

        public void WakeUp() => sleeping = false;
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Solid() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.LocalBox.HasValue);

        // Ray against an axis-aligned box: the entry distance, or null on a miss or a start inside.
        internal static float? Slab(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max)
        {
            double near = double.NegativeInfinity, far = double.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                        return null;
                    continue;
                }
                double t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0)
                return null;
            return (float)near;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            Vector3 dir = direction.normalized;
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in Solid())
            {
                float? distance = c.Cast(origin, dir);
                if (distance.HasValue && distance.Value <= best)
                {
                    best = distance.Value;
                    hit = true;
                    hitInfo = new RaycastHit { hitCollider = c, hitDistance = best };
                }
            }
            return hit;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));

        // The box is swept along the direction against each collider's bounds grown by its half extents.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance) =>
            Sweep(center, halfExtents, direction.normalized, Solid()).Any(hit => hit.distance <= maxDistance);

        /// <summary>
        /// BoxCast's orientation reaches nothing here. The swept box stays aligned to the world
        /// axes, and each collider is tested as its world bounds grown by the half extents, whereas
        /// Unity turns the box by the orientation and tests the real collider shapes.
        /// </summary>
        static IEnumerable<(Collider collider, float distance)> Sweep(Vector3 center, Vector3 halfExtents, Vector3 direction, IEnumerable<Collider> colliders)
        {
            foreach (Collider c in colliders)
            {
                (Vector3 min, Vector3 max) = c.WorldBounds();
                float? distance = Slab(center, direction, min - halfExtents, max + halfExtents);
                if (distance.HasValue)
                    yield return (c, distance.Value);
            }
        }

        /// <summary>
        /// The closest point is taken on the collider's world-axis bounds, so a sphere near the
        /// corner of a turned box can report that box without touching it. Unity tests the real
        /// shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Solid().Where(c => c.Contains(position) || (radius > 0f && Vector3.Distance(Closest(c, position), position) <= radius)).ToArray();

        static Vector3 Closest(Collider c, Vector3 point)
        {
            (Vector3 min, Vector3 max) = c.WorldBounds();
            return new Vector3(Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        // Bodies under gravity fall until they meet another collider, rest there and report the new contacts.
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                // A body that is not kinematic but has gravity off is stopped here every step,
                // with its velocity set to zero. In Unity such a body keeps moving with its
                // velocity.
                if (body.isKinematic || !body.useGravity)
                {
                    body.velocity = Vector3.zero;
                    body.sleeping = false;
                    body.contacts.Clear();
                    continue;
                }
                Collider own = body.GetComponent<Collider>();
                Vector3 half = own != null && own.LocalBox.HasValue ? (own.WorldBounds().max - own.WorldBounds().min) * 0.5f : Vector3.zero;
                List<Collider> others = Solid().Where(c => c.gameObject != body.gameObject).ToList();
                List<Collider> touching = Touching(body, half, others);
                if (touching.Count == 0)
                {
                    body.velocity += gravity * deltaTime;
                    Vector3 move = body.velocity * deltaTime;
                    Vector3 center = Center(body, own);
                    var first = Sweep(center, half, move.normalized, others).Where(h => h.distance <= move.magnitude).OrderBy(h => h.distance).FirstOrDefault();
                    if (first.collider != null)
                        move = move.normalized * (first.distance + 1e-3f);
                    body.transform.position += move;
                    touching = Touching(body, half, others);
                }
                // A body counts as sleeping as soon as it touches any collider, and only
                // OnCollisionEnter is sent. Unity puts a body to sleep only after its motion stays
                // small for a while, and also sends OnCollisionStay and OnCollisionExit.
                body.sleeping = touching.Count > 0;
                if (body.sleeping)
                    body.velocity = Vector3.zero;
                List<Collider> fresh = touching.Where(c => !body.contacts.Contains(c)).ToList();
                body.contacts = touching;
                foreach (Collider c in fresh)
                {
                    foreach (MonoBehaviour script in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Send(script, "OnCollisionEnter", new Collision { other = c });
                    if (own != null)
                        foreach (MonoBehaviour script in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                            Engine.Send(script, "OnCollisionEnter", new Collision { other = own });
                }
            }
        }

        static Vector3 Center(Rigidbody body, Collider own)
        {
            if (own == null || !own.LocalBox.HasValue)
                return body.transform.position;
            (Vector3 min, Vector3 max) = own.WorldBounds();
            return (min + max) * 0.5f;
        }

        static List<Collider> Touching(Rigidbody body, Vector3 half, List<Collider> others)
        {
            Vector3 center = Center(body, body.GetComponent<Collider>());
            return others.Where(c => Overlap((center - half, center + half), c.WorldBounds())).ToList();
        }
    }
}
