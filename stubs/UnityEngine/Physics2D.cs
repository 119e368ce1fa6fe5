// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, Physics2D.Raycast), not the engine: each
// frame bodies are integrated (gravity x gravityScale, forces, torque, angular drag, constraints),
// pushed out of solid colliders along the axis of least penetration (with friction when resting on
// top), and trigger enter/exit messages are sent for colliders that start/stop overlapping. Colliders
// are axis-aligned boxes from the object's position and |lossyScale| times size; rotation is ignored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();

        public Vector2 velocity;
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public float mass = 1f;
        public float angularDrag = 0.05f;

        private Vector2 force;
        private float torque;

        public Rigidbody2D()
        {
            all.Add(this);
        }

        /// <summary>Force mode acts over the next step (velocity += force / mass * dt); Impulse changes velocity at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        /// <summary>Torque in radian units against an inertia equal to the mass.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += torque / mass * Mathf.Rad2Deg;
            }
            else
            {
                this.torque += torque;
            }
        }

        internal void Integrate(float dt)
        {
            velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            angularVelocity = (angularVelocity + torque / mass * Mathf.Rad2Deg * dt) * (1f / (1f + angularDrag * dt));
            force = Vector2.zero;
            torque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                velocity.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                velocity.y = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularVelocity = 0f;
            }
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
            if (angularVelocity != 0f)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();

        public bool isTrigger;
        /// <summary>Box size in the object's scaled units (the host sets it to fit the art).</summary>
        public Vector2 size = Vector2.one;

        public Collider2D()
        {
            all.Add(this);
        }

        /// <summary>The body on this object or its nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal bool Live
        {
            get { return this != null && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Centre (x, y) and half size (hx, hy) of the box.</summary>
        internal void Box(out float x, out float y, out float hx, out float hy)
        {
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            x = p.x;
            y = p.y;
            hx = Math.Abs(s.x) * size.x / 2f;
            hy = Math.Abs(s.y) * size.y / 2f;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>Touching within this distance counts as overlapping (keeps a resting body's contact steady).</summary>
        private const float Contact = 0.001f;

        private static List<(Collider2D, Collider2D)> pairs = new List<(Collider2D, Collider2D)>();

        /// <summary>One physics step, called by EngineHost.Step: integrate and resolve each body, then trigger messages.</summary>
        internal static void Simulate(float dt)
        {
            if (dt == 0f)
            {
                return;
            }
            Rigidbody2D.all.RemoveAll(b => b.destroyed);
            // All bodies move first, then each is pushed out where they now overlap, so a body
            // resting on a falling one stays in touch with it.
            var moving = Rigidbody2D.all.FindAll(b => !b.isKinematic && b.gameObject.activeInHierarchy);
            foreach (Rigidbody2D body in moving)
            {
                body.Integrate(dt);
            }
            foreach (Rigidbody2D body in moving)
            {
                Resolve(body, dt);
            }
            UpdatePairs();
        }

        /// <summary>Friction of both colliders (Unity's default material: 0.4) on a body resting on top of another.</summary>
        private const float Friction = 0.4f;

        /// <summary>
        /// Pushes the body's solid colliders out of other objects' solid colliders, that velocity component
        /// taking the other's (0 unless it is a moving body); pushed up (resting on top), friction slows
        /// its x speed by Friction x its weight.
        /// </summary>
        private static void Resolve(Rigidbody2D body, float dt)
        {
            foreach (Collider2D own in Collider2D.all)
            {
                if (!own.Live || own.isTrigger || own.attachedRigidbody != body)
                {
                    continue;
                }
                foreach (Collider2D other in Collider2D.all)
                {
                    if (!other.Live || other.isTrigger || other.attachedRigidbody == body)
                    {
                        continue;
                    }
                    own.Box(out float ax, out float ay, out float ahx, out float ahy);
                    other.Box(out float bx, out float by, out float bhx, out float bhy);
                    float px = ahx + bhx - Math.Abs(ax - bx);
                    float py = ahy + bhy - Math.Abs(ay - by);
                    if (px <= 0f || py <= 0f)
                    {
                        continue;
                    }
                    Vector3 p = body.transform.position;
                    Rigidbody2D pusher = other.attachedRigidbody;
                    Vector2 carry = pusher != null && !pusher.isKinematic ? pusher.velocity : Vector2.zero;
                    if (px < py)
                    {
                        p.x += ax < bx ? -px : px;
                        body.velocity.x = carry.x;
                    }
                    else
                    {
                        p.y += ay < by ? -py : py;
                        body.velocity.y = carry.y;
                        if (ay > by)
                        {
                            float slow = Friction * Math.Abs(gravity.y * body.gravityScale) * dt;
                            body.velocity.x = Math.Sign(body.velocity.x) * Math.Max(0f, Math.Abs(body.velocity.x) - slow);
                        }
                    }
                    body.transform.position = p;
                }
            }
        }

        /// <summary>
        /// Overlapping pairs of live colliders on different bodies/objects, at least one a trigger; pairs
        /// that ended get OnTriggerExit2D, then new ones OnTriggerEnter2D, on both objects.
        /// </summary>
        private static void UpdatePairs()
        {
            Collider2D.all.RemoveAll(c => c.destroyed);
            var live = Collider2D.all.FindAll(c => c.Live);
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody)
                        || !(a.isTrigger || b.isTrigger))
                    {
                        continue;
                    }
                    a.Box(out float ax, out float ay, out float ahx, out float ahy);
                    b.Box(out float bx, out float by, out float bhx, out float bhy);
                    if (Math.Abs(ax - bx) <= ahx + bhx + Contact && Math.Abs(ay - by) <= ahy + bhy + Contact)
                    {
                        now.Add((a, b));
                    }
                }
            }
            List<(Collider2D, Collider2D)> before = pairs;
            pairs = now;
            foreach ((Collider2D a, Collider2D b) in before.FindAll(p => !now.Contains(p)))
            {
                Send(a, b, "OnTriggerExit2D");
            }
            foreach ((Collider2D a, Collider2D b) in now.FindAll(p => !before.Contains(p)))
            {
                Send(a, b, "OnTriggerEnter2D");
            }
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a != null)
            {
                a.gameObject.SendMessage(message, b);
            }
            if (b != null)
            {
                b.gameObject.SendMessage(message, a);
            }
        }

        /// <summary>
        /// The closest live collider whose box the segment from origin along direction (up to distance)
        /// crosses; a start inside a box counts. Layer 2 (Ignore Raycast) is skipped, as Unity's default mask does.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            float dx = direction.x / length, dy = direction.y / length;
            var hit = new RaycastHit2D();
            float best = float.MaxValue;
            foreach (Collider2D c in Collider2D.all)
            {
                if (!c.Live || c.gameObject.layer == 2)
                {
                    continue;
                }
                c.Box(out float x, out float y, out float hx, out float hy);
                float near = 0f, far = distance;
                if (Slab(origin.x, dx, x - hx, x + hx, ref near, ref far) && Slab(origin.y, dy, y - hy, y + hy, ref near, ref far)
                    && near < far && near < best)
                {
                    best = near;
                    hit.collider = c;
                }
            }
            return hit;
        }

        /// <summary>Narrows [near, far] to the part of the ray inside [min, max] on one axis.</summary>
        private static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0f)
            {
                return o > min && o < max;
            }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return true;
        }
    }
}
