// Stand-in for Unity's 2D physics: bodies with gravity and drag, box colliders pushed out of
// static ones, contact and trigger messages, raycasts and overlap queries. It is not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float drag;
    }

    // A box of the given size centred on its object.
    public class Collider2D : Component
    {
        /// <summary>
        /// Unity's Collider2D is abstract and has no size; here it acts as a box, and the object's
        /// scale and rotation do not change that box.
        /// </summary>
        public Vector2 size;
        public bool isTrigger;

        internal Vector2 min => (Vector2)transform.position - size * 0.5f;
        internal Vector2 max => (Vector2)transform.position + size * 0.5f;

        // How far the boxes overlap on each axis; negative when apart.
        internal Vector2 Overlap(Collider2D other)
        {
            return new Vector2(Math.Min(max.x, other.max.x) - Math.Max(min.x, other.min.x),
                Math.Min(max.y, other.max.y) - Math.Max(min.y, other.min.y));
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private const float touchTolerance = 0.01f;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            foreach (Collider2D box in Colliders(layerMask))
            {
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, box.min.x, box.max.x, ref near, ref far)
                    && Slab(origin.y, d.y, box.min.y, box.max.y, ref near, ref far)
                    && (!best || near < best.distance))
                {
                    best = new RaycastHit2D { collider = box, distance = near };
                }
            }
            return best;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(box =>
            {
                Vector2 closest = new Vector2(Mathf.Clamp(point.x, box.min.x, box.max.x),
                    Mathf.Clamp(point.y, box.min.y, box.max.y));
                return (closest - point).magnitude <= radius;
            }).ToArray();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            return Colliders(layerMask).Where(box =>
                box.min.x <= Math.Max(pointA.x, pointB.x) && box.max.x >= Math.Min(pointA.x, pointB.x)
                && box.min.y <= Math.Max(pointA.y, pointB.y) && box.max.y >= Math.Min(pointA.y, pointB.y)).ToArray();
        }

        // Clips the ray's span [near, far] to one axis of a box; false when nothing is left.
        private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0)
            {
                return origin >= min && origin <= max;
            }
            float a = (min - origin) / direction, b = (max - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        private static List<Collider2D> Colliders(int layerMask = ~0)
        {
            return Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
        }

        internal static void Step()
        {
            List<Collider2D> all = Colliders();
            // Only colliders that are not triggers and have no Rigidbody2D block bodies here; in
            // Unity, two dynamic bodies also push each other apart.
            List<Collider2D> walls = all.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D body in Engine.objects.Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                Vector2 v = body.velocity;
                v.y -= 9.81f * body.gravityScale * Time.deltaTime;
                v *= 1 / (1 + body.drag * Time.deltaTime);
                body.transform.position += (Vector3)(v * Time.deltaTime);
                Collider2D own = body.GetComponent<Collider2D>();
                foreach (Collider2D wall in own == null || own.isTrigger ? Enumerable.Empty<Collider2D>() : walls)
                {
                    Vector2 overlap = own.Overlap(wall);
                    if (overlap.x <= 0 || overlap.y <= 0)
                    {
                        continue;
                    }
                    Vector3 position = body.transform.position;
                    if (overlap.x < overlap.y)
                    {
                        float side = position.x < wall.transform.position.x ? -1 : 1;
                        position.x += side * overlap.x;
                        v.x = v.x * side < 0 ? 0 : v.x;
                    }
                    else
                    {
                        float side = position.y < wall.transform.position.y ? -1 : 1;
                        position.y += side * overlap.y;
                        v.y = v.y * side < 0 ? 0 : v.y;
                    }
                    body.transform.position = position;
                }
                body.velocity = v;
            }
            Touch(all);
        }

        // Sends the contact and trigger messages for the pairs that start, go on or stop touching.
        private static void Touch(List<Collider2D> all)
        {
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Unlike Unity, this stub still sends messages for a pair where neither object
                    // has a Rigidbody2D.
                    bool trigger = a.isTrigger || b.isTrigger;
                    Vector2 overlap = a.Overlap(b);
                    float least = trigger ? 0 : -touchTolerance;
                    if (overlap.x <= least || overlap.y <= least)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool was = contacts.Contains((a, b));
                    if (trigger)
                    {
                        Send(a, b, was ? "OnTriggerStay2D" : "OnTriggerEnter2D");
                    }
                    else if (!was)
                    {
                        Send(a, b, "OnCollisionEnter2D");
                    }
                }
            }
            foreach (var (a, b) in contacts.Where(pair => !now.Contains(pair)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, b, "OnTriggerExit2D");
                }
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        // The message goes to the behaviours on both objects that are still in the scene, each
        // with the other one's collider.
        private static void Send(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (self.gameObject.activeInHierarchy)
                {
                    object argument = message == "OnCollisionEnter2D" ? new Collision2D { collider = other } : other;
                    foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>())
                    {
                        behaviour.Send(message, argument);
                    }
                }
            }
        }
    }
}
