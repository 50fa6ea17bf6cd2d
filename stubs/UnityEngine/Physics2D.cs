// Stand-in for Unity's 2D physics, kept plain: every collider is an axis-aligned box, bodies fall and
// are pushed out of solid colliders, trigger and collision messages are sent. Written for this project;
// not Unity's code.
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] internal Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        /// <summary>The body this collider moves with: on its own object or a parent.</summary>
        internal Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);

        /// <summary>Box size before scaling (local units).</summary>
        internal abstract Vector2 LocalSize { get; }

        /// <summary>World box: offset and size scaled by the lossy scale; rotation only moves the centre.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.TransformPoint(m_Offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.IsAsset;

        /// <summary>True when the point is in the box; a box with no area (scaled to 0) is never hit.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return b.size.x > 0 && b.size.y > 0 && point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        /// <summary>True while both boxes overlap or touch (within Unity's 0.01 contact offset).</summary>
        public bool IsTouching(Collider2D other) =>
            Live && other != null && other.Live && Physics2DWorld.Overlap(bounds, other.bounds, Physics2DWorld.ContactOffset);

        /// <summary>Sprite box of a SpriteRenderer on the same object, if it has a sprite.</summary>
        internal bool SpriteBox(out Bounds box)
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            box = sr != null && sr.sprite != null ? sr.sprite.bounds : default;
            return sr != null && sr.sprite != null;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1, 1);

        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 LocalSize => m_Size;

        internal override void Added()
        {
            if (SpriteBox(out Bounds b)) { m_Size = b.size; m_Offset = b.center; }
        }
    }

    /// <summary>Treated as the box around its shape (the sprite's box when added, else a unit box).</summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_BoxSize = new Vector2(1, 1);

        internal override Vector2 LocalSize => m_BoxSize;

        internal override void Added()
        {
            if (SpriteBox(out Bounds b)) { m_BoxSize = b.size; m_Offset = b.center; }
        }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_FreezeRotation;

        Vector2 force;

        public Vector2 velocity { get; set; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool freezeRotation { get => m_FreezeRotation; set => m_FreezeRotation = value; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Angle about z in degrees, in (-180, 180].</summary>
        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                return z > 180f ? z - 360f : z;
            }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / m_Mass;
            else force += f;
        }

        internal bool Dynamic => !m_IsKinematic;
        internal bool Live => !destroyed && gameObject.activeInHierarchy && !gameObject.IsAsset;

        internal void Integrate(float dt)
        {
            if (Dynamic)
                velocity += (Physics2DWorld.Gravity * m_GravityScale + force / m_Mass) * dt;
            force = Vector2.zero;
            if (velocity != Vector2.zero) position += velocity * dt;
        }
    }

    /// <summary>What OnCollisionEnter2D receives: the other side of the contact.</summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other) { gameObject = other.gameObject; }

        public GameObject gameObject { get; }
    }
}

namespace UnityStandIn
{
    using UnityEngine;

    /// <summary>
    /// One physics step: bodies integrate (gravity, forces, velocity); dynamic bodies are pushed out of
    /// solid colliders along the axis they came in by (velocity on that axis zeroed); then contacts are
    /// compared with the last step's and OnTriggerEnter2D and OnCollisionEnter2D are sent for new ones.
    /// A trigger pair starts when either side has a Rigidbody2D or either collider moved since the last
    /// step (Unity needs a body; objects moved by code or tweens are let in too).
    /// </summary>
    internal static class Physics2DWorld
    {
        internal const float ContactOffset = 0.01f;
        internal static readonly Vector2 Gravity = new Vector2(0, -9.81f);

        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<Collider2D, Bounds> lastBounds = new Dictionary<Collider2D, Bounds>();

        internal static void Clear()
        {
            contacts.Clear();
            lastBounds.Clear();
        }

        internal static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Engine.All<Rigidbody2D>().FindAll(b => b.Live);
            Dictionary<Rigidbody2D, Vector2> before = new Dictionary<Rigidbody2D, Vector2>();
            foreach (Rigidbody2D rb in bodies)
            {
                before[rb] = rb.position;
                rb.Integrate(dt);
            }

            List<Collider2D> colliders = Engine.All<Collider2D>().FindAll(c => c.Live);
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D c in colliders) bodyOf[c] = c.attachedRigidbody;

            foreach (Collider2D a in colliders)
            {
                Rigidbody2D ra = bodyOf[a];
                if (a.isTrigger || ra == null || !ra.Dynamic || !before.ContainsKey(ra)) continue;
                foreach (Collider2D b in colliders)
                {
                    Rigidbody2D rbB = bodyOf[b];
                    if (b == a || b.isTrigger || (rbB != null && rbB == ra) || !a.Live || !b.Live) continue;
                    PushOut(a, ra, before[ra], b, rbB != null && rbB.Dynamic ? rbB : null);
                }
            }

            UpdateContacts(colliders, bodyOf);
        }

        /// <summary>Moves body a out of b along the axis it entered by (the smaller overlap if unclear).</summary>
        static void PushOut(Collider2D a, Rigidbody2D ra, Vector2 raBefore, Collider2D b, Rigidbody2D dynamicB)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            float ox = Mathf.Min(ba.max.x, bb.max.x) - Mathf.Max(ba.min.x, bb.min.x);
            float oy = Mathf.Min(ba.max.y, bb.max.y) - Mathf.Max(ba.min.y, bb.min.y);
            const float eps = 1e-4f;
            if (ox <= eps || oy <= eps) return;

            Vector2 moved = ra.position - raBefore;
            Vector3 prevCenter = ba.center - (Vector3)moved;
            bool wasX = Mathf.Abs(prevCenter.x - bb.center.x) < ba.extents.x + bb.extents.x - eps;
            bool wasY = Mathf.Abs(prevCenter.y - bb.center.y) < ba.extents.y + bb.extents.y - eps;
            bool alongY = wasX && !wasY ? true : wasY && !wasX ? false : oy <= ox;

            Vector2 push = alongY
                ? new Vector2(0, prevCenter.y >= bb.center.y ? oy : -oy)
                : new Vector2(prevCenter.x >= bb.center.x ? ox : -ox, 0);
            if (dynamicB != null)
            {
                push *= 0.5f;
                dynamicB.position -= push;
                dynamicB.velocity = Stop(dynamicB.velocity, -push);
            }
            ra.position += push;
            ra.velocity = Stop(ra.velocity, push);
        }

        /// <summary>Zeroes the velocity on the push axis if it heads against the push.</summary>
        static Vector2 Stop(Vector2 v, Vector2 push)
        {
            if (push.x != 0 && v.x * push.x < 0) v.x = 0;
            if (push.y != 0 && v.y * push.y < 0) v.y = 0;
            return v;
        }

        static void UpdateContacts(List<Collider2D> colliders, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            Dictionary<Collider2D, Bounds> now = new Dictionary<Collider2D, Bounds>();
            foreach (Collider2D c in colliders) now[c] = c.bounds;

            List<(Collider2D, Collider2D, bool trigger)> entered = new List<(Collider2D, Collider2D, bool)>();
            HashSet<(Collider2D, Collider2D)> seen = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodyOf[a], rb = bodyOf[b];
                    if (ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    (Collider2D, Collider2D) key = (a, b);
                    bool known = contacts.Contains(key);
                    if (trigger)
                    {
                        if (!Overlap(now[a], now[b], known ? 0f : -1e-4f)) continue;
                        if (!known && ra == null && rb == null && !Moved(a, now[a]) && !Moved(b, now[b])) continue;
                    }
                    else
                    {
                        bool anyDynamic = (ra != null && ra.Dynamic) || (rb != null && rb.Dynamic);
                        if (!anyDynamic || !Overlap(now[a], now[b], ContactOffset)) continue;
                    }
                    seen.Add(key);
                    if (!known) entered.Add((a, b, trigger));
                }
            }

            contacts.RemoveWhere(key => !seen.Contains(key));
            foreach ((Collider2D a, Collider2D b, bool _) in entered) contacts.Add((a, b));

            lastBounds.Clear();
            foreach (KeyValuePair<Collider2D, Bounds> p in now) lastBounds[p.Key] = p.Value;

            foreach ((Collider2D a, Collider2D b, bool trigger) in entered)
                Notify(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger);
        }

        static bool Moved(Collider2D c, Bounds now) =>
            lastBounds.TryGetValue(c, out Bounds was) && (was.center != now.center || was.size != now.size);

        static void Notify(Collider2D a, Collider2D b, string message, bool trigger)
        {
            Send(a, b, message, trigger);
            Send(b, a, message, trigger);
        }

        /// <summary>To every script of the collider's object (and of its body's object), disabled ones too.</summary>
        static void Send(Collider2D self, Collider2D other, string message, bool trigger)
        {
            if (self.destroyed || other.destroyed) return;
            object arg = trigger ? other : new Collision2D(other);
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (mb.awoken && !mb.destroyed && go.activeInHierarchy) Messages.Send(mb, message, arg);
        }
    }
}
