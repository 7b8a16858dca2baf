/*
 * Stand-in for Unity's physics (UnityEngine), the least that lets the scenes play: axis-aligned box
 * and sphere colliders, rigidbodies that fall under gravity and are pushed out of solid colliders,
 * trigger and collision messages, raycasts and overlap queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    // a body of mass 1
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 linearVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            linearVelocity += mode == ForceMode.Impulse ? force : force * Engine.FrameTime;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // the box that holds the turned, scaled box
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 half = new Vector3(Math.Abs(scale.x * size.x), Math.Abs(scale.y * size.y), Math.Abs(scale.z * size.z)) / 2;
                Quaternion rotation = transform.rotation;
                Vector3 extents = Vector3.zero;
                for (int axis = 0; axis < 3; axis++)
                {
                    Vector3 column = rotation * new Vector3(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0);
                    extents += new Vector3(Math.Abs(column.x), Math.Abs(column.y), Math.Abs(column.z)) * half[axis];
                }
                return new Bounds(transform.TransformPoint(center), extents * 2);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }

        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        private const int AllLayers = ~0;

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private const float ContactSlop = 0.01f;
        private static readonly HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        private static readonly HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

        private static List<Collider> ActiveColliders()
        {
            return Engine.ActiveObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
        }

        // The push that moves a out of b (along the normal from b to a), or depth <= 0 when apart.
        private static (Vector3 normal, float depth) Penetration(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                Vector3 d = sa.bounds.center - sb.bounds.center;
                float distance = d.magnitude;
                return (distance > 1e-6f ? d / distance : Vector3.up, sa.WorldRadius + sb.WorldRadius - distance);
            }
            if (a is SphereCollider sphere)
            {
                return SphereBox(sphere, b.bounds);
            }
            if (b is SphereCollider other)
            {
                (Vector3 normal, float depth) reverse = SphereBox(other, a.bounds);
                return (-reverse.normal, reverse.depth);
            }
            // Two boxes are compared through their world bounds, so a turned box collides as the
            // larger axis-aligned box that holds it, unlike Unity, which uses the turned box
            // itself.
            Bounds ba = a.bounds, bb = b.bounds;
            Vector3 best = Vector3.up;
            float least = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float overlap = Math.Min(ba.max[axis], bb.max[axis]) - Math.Max(ba.min[axis], bb.min[axis]);
                if (overlap < least)
                {
                    least = overlap;
                    best = Vector3.zero;
                    best[axis] = ba.center[axis] >= bb.center[axis] ? 1 : -1;
                }
            }
            return (best, least);
        }

        private static (Vector3 normal, float depth) SphereBox(SphereCollider sphere, Bounds box)
        {
            Vector3 center = sphere.bounds.center;
            float radius = sphere.WorldRadius;
            Vector3 closest = box.ClosestPoint(center);
            Vector3 d = center - closest;
            float distance = d.magnitude;
            if (distance > 1e-6f)
            {
                return (d / distance, radius - distance);
            }
            // the centre is inside the box: out through the nearest face
            Vector3 best = Vector3.up;
            float least = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                foreach (int side in new[] { -1, 1 })
                {
                    float gap = side > 0 ? box.max[axis] - center[axis] : center[axis] - box.min[axis];
                    if (gap < least)
                    {
                        least = gap;
                        best = Vector3.zero;
                        best[axis] = side;
                    }
                }
            }
            return (best, least + radius);
        }

        private static bool IsDynamic(Rigidbody body) => body != null && !body.isKinematic;

        private static (Collider, Collider) Pair(Collider a, Collider b)
        {
            return a.GetHashCode() <= b.GetHashCode() ? (a, b) : (b, a);
        }

        // Gravity, contacts, then the trigger and collision messages.
        internal static void Step(float deltaTime)
        {
            List<Collider> colliders = ActiveColliders();
            List<Rigidbody> bodies = colliders.Select(c => c.attachedRigidbody).Where(IsDynamic).Distinct().ToList();
            foreach (Rigidbody body in bodies)
            {
                if (body.useGravity)
                {
                    body.linearVelocity += gravity * deltaTime;
                }
                body.transform.position += body.linearVelocity * deltaTime;
            }

            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders.Where(c => !c.isTrigger && IsDynamic(c.attachedRigidbody)))
            {
                Rigidbody body = a.attachedRigidbody;
                foreach (Collider b in colliders)
                {
                    if (b.isTrigger || b.attachedRigidbody == body)
                    {
                        continue;
                    }
                    (Vector3 normal, float depth) = Penetration(a, b);
                    if (depth > -ContactSlop)
                    {
                        touching.Add(Pair(a, b));
                    }
                    // Only the push and the removal of the inward velocity act here, with no
                    // friction or bounce, unlike Unity, whose default physics material has
                    // friction.
                    if (depth > 0)
                    {
                        float share = IsDynamic(b.attachedRigidbody) ? 0.5f : 1f;
                        body.transform.position += normal * depth * share;
                        float into = Vector3.Dot(body.linearVelocity, normal);
                        if (into < 0)
                        {
                            body.linearVelocity -= normal * into;
                        }
                    }
                }
            }
            // Only OnCollisionEnter is sent, unlike Unity, which also sends OnCollisionStay and
            // OnCollisionExit.
            foreach ((Collider a, Collider b) in touching)
            {
                if (contactPairs.Add((a, b)))
                {
                    SendPair("OnCollisionEnter", a, new Collision { collider = b });
                    SendPair("OnCollisionEnter", b, new Collision { collider = a });
                }
            }
            contactPairs.IntersectWith(touching);

            HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Penetration(a, b).depth > 0)
                    {
                        overlapping.Add(Pair(a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in overlapping)
            {
                string message = triggerPairs.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                SendPair(message, a, b);
                SendPair(message, b, a);
            }
            foreach ((Collider a, Collider b) in triggerPairs.Where(p => !overlapping.Contains(p)).ToList())
            {
                // no exit for a collider that was destroyed or switched off, as in Unity
                if (colliders.Contains(a) && colliders.Contains(b))
                {
                    SendPair("OnTriggerExit", a, b);
                    SendPair("OnTriggerExit", b, a);
                }
            }
            triggerPairs.Clear();
            triggerPairs.UnionWith(overlapping);
        }

        // to the collider's object and, when another, its rigidbody's object
        private static void SendPair(string message, Collider receiver, object argument)
        {
            if (receiver.destroyed)
            {
                return;
            }
            foreach (Component component in receiver.gameObject.components.ToArray())
            {
                Engine.Send(component, message, argument);
            }
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject)
            {
                foreach (Component component in body.gameObject.components.ToArray())
                {
                    Engine.Send(component, message, argument);
                }
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider collider in ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                float distance = collider is SphereCollider sphere ? RaySphere(ray, sphere) : RayBox(ray, collider.bounds);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    found = true;
                    // a hit on a box lies on its surface, rounding aside
                    Vector3 point = ray.GetPoint(distance);
                    hitInfo = new RaycastHit { point = collider is SphereCollider ? point : collider.bounds.ClosestPoint(point), distance = distance, collider = collider };
                }
            }
            return found;
        }

        // the distance to where the ray enters the box, or -1; a ray that starts inside misses
        private static float RayBox(Ray ray, Bounds box)
        {
            float near = float.MinValue, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis];
                if (Math.Abs(direction) < 1e-8f)
                {
                    if (origin < box.min[axis] || origin > box.max[axis])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (box.min[axis] - origin) / direction, t2 = (box.max[axis] - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }

        private static float RaySphere(Ray ray, SphereCollider sphere)
        {
            Vector3 offset = ray.origin - sphere.bounds.center;
            float radius = sphere.WorldRadius;
            float b = Vector3.Dot(offset, ray.direction);
            float c = offset.sqrMagnitude - radius * radius;
            float discriminant = b * b - c;
            if (c <= 0 || discriminant < 0)
            {
                return -1;
            }
            float t = -b - MathF.Sqrt(discriminant);
            return t >= 0 ? t : -1;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            // A box is measured against its axis-aligned bounds, so a turned box can be found
            // beyond its real surface, unlike Unity, which tests the collider's own shape.
            return ActiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && DistanceTo(c, position) <= radius).ToArray();
        }

        private static float DistanceTo(Collider collider, Vector3 point)
        {
            if (collider is SphereCollider sphere)
            {
                return Math.Max(0, Vector3.Distance(point, sphere.bounds.center) - sphere.WorldRadius);
            }
            return Vector3.Distance(point, collider.bounds.ClosestPoint(point));
        }

        internal static void Reset()
        {
            triggerPairs.Clear();
            contactPairs.Clear();
        }
    }
}
