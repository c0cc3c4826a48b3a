// Stand-in for Unity's physics (Unity cannot run here): plain axis-aligned bounds, rotation ignored.
// Gravity drops rigidbodies onto colliders without one, and OnCollisionEnter is sent when bounds
// start to overlap. No physics engine is rebuilt.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Vector3 Extents => Vector3.one * 0.5f;
        internal virtual Vector3 Center => default;

        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, Center), e = Vector3.Scale(s, Extents);
            e = new Vector3(System.Math.Abs(e.x), System.Math.Abs(e.y), System.Math.Abs(e.z));
            return (c - e, c + e);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Extents => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => center;
        internal override Vector3 Extents => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0: X, 1: Y, 2: Z.</summary>
        public int direction = 1;
        internal override Vector3 Center => center;
        internal override Vector3 Extents
        {
            get
            {
                float half = System.Math.Max(height * 0.5f, radius);
                return new Vector3(direction == 0 ? half : radius, direction == 1 ? half : radius, direction == 2 ? half : radius);
            }
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        internal float fallSpeed;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    internal static class Physics
    {
        internal static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, bool withY = true) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.z < b.max.z && b.min.z < a.max.z
            && (!withY || (a.min.y < b.max.y && b.min.y < a.max.y));

        internal static void Step(float dt)
        {
            var colliders = Engine.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            var statics = colliders.Where(c => c.GetComponent<Rigidbody>() == null).ToHashSet();

            foreach (var body in Engine.Live().Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null && b.useGravity).ToList())
            {
                var shape = body.GetComponent<Collider>();
                float bottom = shape != null ? shape.Bounds().min.y : 0f;
                body.fallSpeed += 9.81f * dt;
                body.transform.position -= new Vector3(0f, body.fallSpeed * dt, 0f);
                if (shape == null || !shape.enabled) continue;
                var now = shape.Bounds();
                foreach (var s in statics)
                {
                    var b = s.Bounds();
                    if (Overlap(now, b, false) && bottom >= b.max.y - 0.001f && now.min.y < b.max.y)
                    {
                        body.transform.position += new Vector3(0f, b.max.y - now.min.y, 0f);
                        body.fallSpeed = 0f;
                        now = shape.Bounds();
                    }
                }
            }

            // Only objects with an OnCollisionEnter script are tested against the rest.
            var bounds = colliders.ToDictionary(c => c, c => c.Bounds());
            var listeners = colliders.Where(c => c.gameObject.components.OfType<MonoBehaviour>()
                .Any(b => Engine.Method(b.GetType(), "OnCollisionEnter") != null)).ToList();
            var touchingNow = new HashSet<(int, int)>();
            var enter = new List<(GameObject, GameObject)>();
            foreach (var l in listeners)
            {
                bool lStatic = statics.Contains(l);
                foreach (var c in colliders)
                {
                    if (c.gameObject == l.gameObject || (lStatic && statics.Contains(c))) continue;
                    if (!Overlap(bounds[l], bounds[c])) continue;
                    var key = l.id < c.id ? (l.id, c.id) : (c.id, l.id);
                    if (touchingNow.Add(key) && !touching.Contains(key)) enter.Add((l.gameObject, c.gameObject));
                }
            }
            touching = touchingNow;

            foreach (var (a, b) in enter)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static void Send(GameObject target, GameObject other)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
                if (b.enabled && target.activeInHierarchy)
                    Engine.Send(b, "OnCollisionEnter", new Collision { gameObject = other });
        }
    }
}
