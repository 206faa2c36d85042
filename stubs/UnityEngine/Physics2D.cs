// Stand-in for Unity's 2D physics: plain and axis-aligned (a collider is its bounds, rotation is ignored). Bodies fall
// and are pushed out of solid colliders, leaving a small contact gap; trigger and collision messages go out; the
// queries that src/ calls are answered. Written from src/'s calls, not Unity's or Box2D's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        internal Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // The force acts over the next step.
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) => force += f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 Size => Vector2.zero;

        /// <summary>
        /// Bounds here take the collider's size as given; in Unity the object's scale also scales a
        /// collider's bounds.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Size);
        /// <summary>
        /// Looks only on the collider's own object; Unity's attachedRigidbody also finds a
        /// Rigidbody2D on a parent object.
        /// </summary>
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size => new Vector2(radius * 2f, radius * 2f);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // A resting body keeps this gap from what it stands on; colliders within two gaps touch.
        private const float ContactGap = 0.01f;
        private const float Epsilon = 1e-5f;

        private static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            triggers.Clear();
            contacts.Clear();
        }

        // Queries see every enabled collider on an active object, triggers included, as Unity's do by default.
        private static IEnumerable<Collider2D> Colliders(int layerMask) =>
            PlayerLoop.Live<Collider2D>().Where(c => c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0);

        /// <summary>
        /// A default layerMask of -1 includes every layer in these queries; Unity's default,
        /// DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) =>
            Colliders(layerMask).FirstOrDefault(c => Inside(point, c.bounds));

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            Colliders(layerMask).FirstOrDefault(c => (Closest(point, c.bounds) - point).sqrMagnitude < radius * radius);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) =>
            Cast(origin, Vector2.zero, direction, distance, layerMask);

        /// <summary>
        /// The angle is ignored and the box is always swept axis-aligned; Unity rotates the cast
        /// box by it.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) =>
            Cast(origin, size, direction, distance, layerMask);

        // Sweeps a box (a point when size is zero) and returns the nearest hit. A collider the cast starts in is hit
        // at distance 0; the point is where the swept box meets the collider's bounds.
        private static RaycastHit2D Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized, half = size * 0.5f;
            RaycastHit2D best = new RaycastHit2D { distance = float.PositiveInfinity };
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float near = 0f, far = distance;
                if (!Slab(origin.x, dir.x, b.min.x - half.x, b.max.x + half.x, ref near, ref far)) continue;
                if (!Slab(origin.y, dir.y, b.min.y - half.y, b.max.y + half.y, ref near, ref far)) continue;
                if (near < best.distance)
                {
                    best = new RaycastHit2D { collider = c, distance = near, point = Closest(origin + dir * near, b) };
                }
            }
            return best.collider == null ? default : best;
        }

        private static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < Epsilon) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        private static bool Inside(Vector2 p, Bounds b) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

        private static Vector2 Closest(Vector2 p, Bounds b) =>
            new Vector2(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y));

        private static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        // One step: non-kinematic bodies take gravity and their forces and are pushed out of solid colliders, then
        // trigger and collision messages go out for what began, stayed or ended.
        internal static void Step(float dt)
        {
            List<Collider2D> all = Colliders(-1).ToList();
            foreach (Rigidbody2D rb in PlayerLoop.Live<Rigidbody2D>().ToArray())
            {
                // A kinematic body is never moved here; in Unity a kinematic Rigidbody2D still
                // moves by its velocity, though gravity and forces leave it alone.
                if (!rb.isKinematic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    rb.position += rb.velocity * dt;
                    Collider2D own = rb.GetComponent<Collider2D>();
                    if (own != null && own.enabled && !own.isTrigger)
                    {
                        foreach (Collider2D other in all.Where(o => !o.isTrigger && o.gameObject != rb.gameObject)) PushOut(rb, own.bounds, other.bounds);
                    }
                }
                rb.force = Vector2.zero;
            }

            var nowTriggers = new HashSet<(Collider2D, Collider2D)>();
            var nowContacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra == null && rb == null)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a.bounds, b.bounds, 0f)) nowTriggers.Add((a, b));
                    }
                    else if (((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)) && Overlap(a.bounds, b.bounds, 2 * ContactGap + 1e-3f))
                    {
                        nowContacts.Add((a, b));
                    }
                }
            }
            Dispatch("OnTrigger", triggers, nowTriggers, false);
            Dispatch("OnCollision", contacts, nowContacts, true);
            triggers = nowTriggers;
            contacts = nowContacts;
        }

        private static void PushOut(Rigidbody2D rb, Bounds a, Bounds b)
        {
            float left = a.max.x - (b.min.x - ContactGap), right = b.max.x + ContactGap - a.min.x;
            float down = a.max.y - (b.min.y - ContactGap), up = b.max.y + ContactGap - a.min.y;
            if (left <= Epsilon || right <= Epsilon || down <= Epsilon || up <= Epsilon) return;
            if (Math.Min(left, right) < Math.Min(down, up))
            {
                rb.position += new Vector2(left < right ? -left : right, 0f);
                rb.velocity.x = 0f;
            }
            else
            {
                rb.position += new Vector2(0f, down < up ? -down : up);
                rb.velocity.y = 0f;
            }
        }

        private static void Dispatch(string kind, HashSet<(Collider2D, Collider2D)> before, HashSet<(Collider2D, Collider2D)> now, bool collision)
        {
            foreach (var pair in now) Send(pair, kind + (before.Contains(pair) ? "Stay2D" : "Enter2D"), collision);
            foreach (var pair in before.Where(p => !now.Contains(p))) Send(pair, kind + "Exit2D", collision);
        }

        private static void Send((Collider2D a, Collider2D b) pair, string message, bool collision)
        {
            PlayerLoop.SendAll(pair.a.gameObject, message, collision ? new Collision2D { collider = pair.b } : (object)pair.b);
            PlayerLoop.SendAll(pair.b.gameObject, message, collision ? new Collision2D { collider = pair.a } : (object)pair.a);
        }
    }
}
