// Stand-in for Unity's 2D physics (not Unity's physics engine): axis-aligned boxes, gravity on
// dynamic bodies, push-out along the axis of least overlap, and the collision and trigger
// messages that the game's scripts rely on.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    /// <summary>
    /// Step applies gravity and velocity to dynamic bodies, pushes solid pairs apart, and compares
    /// the touching pairs with the previous step's set to send enter and exit messages. EndContacts
    /// and Forget drop pairs whose colliders leave.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public enum ForceMode2D { Force, Impulse }

    public enum CollisionDetectionMode2D { Discrete, Continuous }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        /// <summary>
        /// Step never reads constraints or collisionDetectionMode, so a frozen axis still moves,
        /// unlike in Unity.
        /// </summary>
        public RigidbodyConstraints2D constraints { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.deltaTime;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override void Added()
        {
            Sprite sprite = GetComponent<SpriteRenderer>()?.sprite;
            if (!(sprite is null)) size = sprite.size;
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.localScale;
                Vector3 pos = transform.position;
                // The offset is scaled by the absolute scale and rotation is ignored, so a flipped
                // or turned box keeps its offset and stays axis-aligned. In Unity, a negative
                // scale mirrors the offset and the bounds enclose the rotated box.
                return new Bounds(new Vector3(pos.x + offset.x * Math.Abs(scale.x), pos.y + offset.y * Math.Abs(scale.y), pos.z),
                    new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0f));
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }
}

namespace StandIn
{
    internal static class Physics2DWorld
    {
        private const float Gravity = -9.81f;
        // Pairs in contact, the lower id first.
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => contacts.Clear();

        private static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b) => a.id < b.id ? (a, b) : (b, a);

        private static Rigidbody2D Body(Collider2D c) => c.gameObject.GetComponent<Rigidbody2D>();

        private static bool IsDynamic(Rigidbody2D body) => !(body is null) && body.bodyType == RigidbodyType2D.Dynamic;

        private static bool Live(Collider2D c) => !c.destroyed && c.enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy;

        internal static void Step(float dt)
        {
            var colliders = new List<Collider2D>();
            foreach (GameObject go in Engine.Live())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabled) colliders.Add(col);
                    // Only dynamic bodies move here: a kinematic body's velocity is ignored, while
                    // Unity moves kinematic bodies by their velocity.
                    if (c is Rigidbody2D body && body.bodyType == RigidbodyType2D.Dynamic)
                    {
                        body.velocity += new Vector2(0f, Gravity * body.gravityScale * dt);
                        go.transform.position += (Vector3)(body.velocity * dt);
                    }
                }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (Collider2D a in colliders)
            {
                if (!IsDynamic(Body(a))) continue;
                foreach (Collider2D b in colliders)
                {
                    if (ReferenceEquals(a, b) || ReferenceEquals(a.gameObject, b.gameObject) || (IsDynamic(Body(b)) && b.id < a.id)) continue;
                    if (!a.isTrigger && !b.isTrigger) Separate(a, b);
                    if (!Touching(a.bounds, b.bounds)) continue;
                    var pair = Pair(a, b);
                    now.Add(pair);
                    if (!contacts.Contains(pair)) entered.Add(pair);
                }
            }

            var exited = new List<(Collider2D, Collider2D)>();
            foreach (var pair in contacts)
                if (!now.Contains(pair)) exited.Add(pair);
            contacts.Clear();
            contacts.UnionWith(now);

            foreach (var (a, b) in exited) Exit(a, b, true, true);
            foreach (var (a, b) in entered)
            {
                if (!contacts.Contains((a, b))) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        }

        /// <summary>Overlapping, or sharing a stretch of edge; boxes meeting at a corner only are apart.</summary>
        private static bool Touching(Bounds a, Bounds b)
        {
            float overlapX = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
            float overlapY = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
            return overlapX >= 0f && overlapY >= 0f && (overlapX > 0f || overlapY > 0f);
        }

        /// <summary>Pushes the dynamic (or lighter) box out of the other along the axis of least overlap.</summary>
        private static void Separate(Collider2D a, Collider2D b)
        {
            Rigidbody2D bodyA = Body(a), bodyB = Body(b);
            if (IsDynamic(bodyB) && bodyB.mass < bodyA.mass)
            {
                (a, b) = (b, a);
                bodyA = bodyB;
            }
            Bounds ba = a.bounds, bb = b.bounds;
            float overlapX = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
            float overlapY = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
            if (overlapX <= 0f || overlapY <= 0f) return;
            bool vertical = overlapY <= overlapX;
            bool positive = On(ba.center, vertical) >= On(bb.center, vertical);
            float goal = On(positive ? bb.max : bb.min, vertical);
            Transform t = a.transform;
            Vector3 p = t.position;
            p = With(p, vertical, On(p, vertical) + goal - On(positive ? ba.min : ba.max, vertical));
            t.position = p;
            // Rounding must leave the boxes exactly touching, never overlapping.
            for (int i = 0; i < 16 && (positive ? On(a.bounds.min, vertical) < goal : On(a.bounds.max, vertical) > goal); i++)
            {
                float edge = On(p, vertical);
                p = With(p, vertical, positive ? MathF.BitIncrement(edge) : MathF.BitDecrement(edge));
                t.position = p;
            }
            Vector2 v = bodyA.velocity;
            bodyA.velocity = vertical ? new Vector2(v.x, 0f) : new Vector2(0f, v.y);
        }

        private static float On(Vector3 v, bool vertical) => vertical ? v.y : v.x;

        private static Vector3 With(Vector3 v, bool vertical, float value) => vertical ? new Vector3(v.x, value, v.z) : new Vector3(value, v.y, v.z);

        private static void Exit(Collider2D a, Collider2D b, bool tellA, bool tellB)
        {
            // Pairs with a trigger end silently, with no OnTriggerExit2D sent, unlike Unity.
            if (a.isTrigger || b.isTrigger) return;
            if (tellA && Live(a)) Engine.SendToObject(a.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = b.gameObject });
            if (tellB && Live(b)) Engine.SendToObject(b.gameObject, "OnCollisionExit2D", new Collision2D { gameObject = a.gameObject });
        }

        /// <summary>Ends the contacts of the object's colliders (with its children's when asked); the other side is told.</summary>
        internal static void EndContacts(GameObject go, bool withChildren)
        {
            foreach (GameObject g in withChildren ? Engine.Subtree(go) : new List<GameObject> { go })
                foreach (Component c in g.components.ToArray())
                    if (c is Collider2D col) Forget(col, true);
        }

        internal static void Forget(Collider2D col, bool tellOthers)
        {
            foreach (var pair in new List<(Collider2D, Collider2D)>(contacts))
            {
                if (!ReferenceEquals(pair.Item1, col) && !ReferenceEquals(pair.Item2, col)) continue;
                contacts.Remove(pair);
                if (tellOthers) Exit(pair.Item1, pair.Item2, !ReferenceEquals(pair.Item1, col), !ReferenceEquals(pair.Item2, col));
            }
        }
    }
}
