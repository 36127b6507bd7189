// Stand-in for the Unity engine: axis-aligned box physics, triggers, ray casts, the character
// controller and rigid bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }
        public bool Intersects(Bounds o)
        {
            return min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
        }
        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool Moving
        {
            get
            {
                if (this is CharacterController) return true;
                for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true;
                return false;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1));
                    Vector3 p = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds { min = min, max = max };
            }
        }
    }

    public class CharacterController : Collider
    {
        public float height = 2, radius = 0.5f;
        [NonSerialized] bool grounded;
        public bool isGrounded { get { return grounded; } }

        public override Bounds bounds { get { return new Bounds(transform.position, new Vector3(2 * radius, height, 2 * radius)); } }

        /// <summary>Moves, then stands on the top of any solid collider it would sink into.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController.Move, which sweeps the capsule, stops or slides
            // at colliders and returns CollisionFlags, this stub returns nothing and applies the
            // whole motion at once, so it passes through walls; its only response is the upward
            // lift below.
            transform.position += motion;
            grounded = false;
            Bounds[] solids = Physics.Live().Where(c => !c.isTrigger && !IsChild(c.transform)).Select(c => c.bounds).ToArray();
            for (int pass = 0; pass < 4; pass++)
            {
                Bounds b = bounds;
                float bottom = b.min.y;
                b.min.y -= 0.01f;
                float lift = 0;
                foreach (Bounds o in solids)
                {
                    if (!b.Intersects(o)) continue;
                    grounded = true;
                    lift = Math.Max(lift, o.max.y - bottom);
                }
                if (lift <= 1e-5f) break;
                transform.position += lift * Vector3.up;
            }
        }

        bool IsChild(Transform t)
        {
            for (; t != null; t = t.parent) if (t == transform) return true;
            return false;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void MovePosition(Vector3 position) { transform.position = position; }

        /// <summary>A push away from the centre that falls off to nothing at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
        {
            Vector3 d = transform.position - position;
            float falloff = radius > 0 ? Mathf.Clamp(1 - d.magnitude / radius, 0, 1) : 1;
            // The upwardsModifier argument is ignored and mass plays no part, unlike Unity, where
            // the modifier tilts the push upward and the body's mass scales the result.
            velocity += d.normalized * force * falloff * Time.deltaTime;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static HashSet<Tuple<Collider, Collider>> pairs = new HashSet<Tuple<Collider, Collider>>();

        internal static List<Collider> Live()
        {
            var found = new List<Collider>();
            foreach (GameObject g in Engine.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is Collider col && col.enabled) found.Add(col);
            return found;
        }

        /// <summary>Moves the bodies, then sends OnTriggerEnter and OnTriggerExit for pairs that start or stop overlapping.</summary>
        internal static void Step()
        {
            foreach (GameObject g in Engine.objects.ToArray())
            {
                Rigidbody r = g.GetComponent<Rigidbody>();
                // Bodies only drift by their velocity here, with no gravity and no collision
                // response, unlike Unity, where a rigidbody falls by default and is stopped by
                // colliders.
                if (r != null && g.activeInHierarchy) g.transform.position += r.velocity * Time.deltaTime;
            }
            List<Collider> live = Live();
            Dictionary<Collider, Bounds> box = live.ToDictionary(c => c, c => c.bounds);
            var now = new HashSet<Tuple<Collider, Collider>>();
            foreach (Collider a in live.Where(c => c.Moving))
                foreach (Collider b in live)
                    if (a != b && (a.isTrigger || b.isTrigger) && box[a].Intersects(box[b]))
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? Tuple.Create(a, b) : Tuple.Create(b, a));
            // No OnTriggerStay is sent for pairs that keep overlapping, unlike Unity, which sends
            // it on each physics step.
            foreach (var p in now.Where(p => !pairs.Contains(p)).OrderBy(Order).ToArray()) Send(p, "OnTriggerEnter");
            foreach (var p in pairs.Where(p => !now.Contains(p)).OrderBy(Order).ToArray()) Send(p, "OnTriggerExit");
            pairs = now;
        }

        static long Order(Tuple<Collider, Collider> p) { return (long)p.Item1.GetInstanceID() << 32 | (uint)p.Item2.GetInstanceID(); }

        static void Send(Tuple<Collider, Collider> p, string message)
        {
            if (!p.Item1 || !p.Item2 || !p.Item1.enabled || !p.Item2.enabled) return;
            foreach (MonoBehaviour b in p.Item1.GetComponents<MonoBehaviour>()) Engine.Call(b, message, p.Item2);
            foreach (MonoBehaviour b in p.Item2.GetComponents<MonoBehaviour>()) Engine.Call(b, message, p.Item1);
        }

        /// <summary>The nearest collider on the ray; one that holds the ray's start is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Live())
            {
                Bounds b = c.bounds;
                if (b.Contains(ray.origin)) continue;
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float hi = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) near = far + 1; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hit.distance)
                    hit = new RaycastHit { collider = c, distance = near };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Live().Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                return Vector3.Distance(p, position) <= radius;
            }).ToArray();
        }
    }
}
