// Stand-in for UnityEngine's 2D physics: bodies moved per fixed step, circles and boxes (a capsule or polygon by
// its bounds), enter callbacks once per new contact, ignored layer pairs and OverlapCircleAll.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool simulated = true;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        internal Vector2 force;
        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        /// <summary>Half extents in world units, for the box form.</summary>
        internal virtual Vector2 Half { get { return Vector2.zero; } }
        internal virtual float Radius { get { return -1; } }
        internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }

        public bool OverlapPoint(Vector2 p) { return Physics2D.Overlaps(this, p, 0); }
        internal bool Live { get { return enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy && !gameObject.isTemplate; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius * Math.Max(Scale.x, Scale.y); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half { get { return new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2); } }
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half { get { return new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2); } }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        internal override Vector2 Half
        {
            get
            {
                if (points.Length == 0) return Vector2.zero;
                float x = points.Max(p => Math.Abs(p.x)), y = points.Max(p => Math.Abs(p.y));
                return new Vector2(x * Scale.x, y * Scale.y);
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
        public static void IgnoreLayerCollision(int a, int b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); } else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static IEnumerable<Collider2D> Colliders()
        {
            return Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToList();
        }

        internal static bool Overlaps(Collider2D c, Vector2 p, float r)
        {
            Vector2 center = c.Center;
            if (c.Radius >= 0) return Vector2.Distance(center, p) <= c.Radius + r;
            // Shapes are tested unrotated: the box form is always axis-aligned, whatever the
            // transform's rotation, unlike Unity, whose colliders rotate with their transform.
            Vector2 h = c.Half;
            float dx = Math.Max(Math.Abs(p.x - center.x) - h.x, 0), dy = Math.Max(Math.Abs(p.y - center.y) - h.y, 0);
            return dx * dx + dy * dy <= r * r;
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            if (a.Radius >= 0) return Overlaps(b, a.Center, a.Radius);
            if (b.Radius >= 0) return Overlaps(a, b.Center, b.Radius);
            Vector2 ca = a.Center, cb = b.Center, ha = a.Half, hb = b.Half;
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
        }

        /// <summary>
        /// The default mask -1 takes in every layer, unlike Unity, whose default is
        /// Physics2D.DefaultRaycastLayers and so leaves out the Ignore Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -1); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(c, point, radius)).ToArray();
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>()).ToList())
            {
                if (!rb.simulated || rb.destroyed || rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                // Bodies move straight by their velocity, and touching colliders are only
                // reported, never pushed apart, unlike Unity, whose solver separates solid
                // contacts and changes velocities.
                rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) rb.transform.Rotate(0, 0, rb.angularVelocity * dt);
            }
            var cols = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var fresh = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null || !ra.simulated) && (rb == null || !rb.simulated)) continue;
                    if (ra != null && ra == rb) continue;
                    if (!Touch(a, b)) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b))) fresh.Add((a, b));
                }
            contacts = now;
            foreach (var (a, b) in fresh)
            {
                if (!a.Live || !b.Live) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    if (a.Live && b.Live) b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a }, SendMessageOptions.DontRequireReceiver);
                    if (a.Live && b.Live) b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b }, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        internal static void Reset() { ignored.Clear(); contacts.Clear(); }
    }
}
