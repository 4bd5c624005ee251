// Stand-in for the engine's 2D physics: a plain step for circle colliders, run on each fixed step.
// Dynamic bodies fall with gravity and move by their velocity; when two circles start to overlap
// both objects get OnCollisionEnter2D, then a dynamic one is pushed out and loses its speed toward
// the other.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField]
        private RigidbodyType2D type = RigidbodyType2D.Dynamic;

        public bool simulated = true;
        public float gravityScale = 1f;
        public float mass = 1f;
        public Vector2 velocity;

        /// <summary>
        /// A static body stays where its transform, and its parent, put it.
        /// </summary>
        public RigidbodyType2D bodyType
        {
            get { return type; }
            set
            {
                type = value;
                if (type == RigidbodyType2D.Static) velocity = Vector2.zero;
            }
        }

        internal bool IsMoving { get { return simulated && type == RigidbodyType2D.Dynamic && gameObject.live; } }

        /// <summary>
        /// Force mode: the velocity changes by force / mass over one fixed step.
        /// </summary>
        public void AddForce(Vector2 force)
        {
            if (type == RigidbodyType2D.Dynamic) velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>
        /// The position is ignored in this stub, so no turn results; Unity also applies the torque
        /// that the offset gives.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            AddForce(force);
        }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Only a Rigidbody2D on the collider's own object counts in this stub; Unity also takes
        /// one on a parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        internal bool IsSimulated
        {
            get
            {
                Rigidbody2D body = attachedRigidbody;
                return enabled && gameObject.live && (body == null || body.simulated);
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            }
        }
    }

    public class Collision2D
    {
        private readonly Collider2D other;

        internal Collision2D(Collider2D other)
        {
            this.other = other;
        }

        public Collider2D collider { get { return other; } }
        public GameObject gameObject { get { return other.gameObject; } }
    }

    public static class Physics2D
    {
        private const float PartingGap = 0.01f;
        private static readonly HashSet<long> contacts = new HashSet<long>();

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            // Only circle colliders are found in this stub, while Unity tests colliders of every
            // shape.
            return Engine.FindAll<CircleCollider2D>(false)
                .Where(c => c.IsSimulated && Vector2.Distance(c.transform.position, point) <= radius + c.WorldRadius)
                .ToArray<Collider2D>();
        }

        internal static void Reset()
        {
            contacts.Clear();
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.FindAll<Rigidbody2D>(false).Where(b => b.IsMoving).ToArray())
            {
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            CircleCollider2D[] colliders = Engine.FindAll<CircleCollider2D>(false).Where(c => c.IsSimulated).ToArray();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    long key = ((long)a.id << 32) | (uint)b.id;
                    if (!IsMoving(a) && !IsMoving(b))
                    {
                        contacts.Remove(key);
                        continue;
                    }

                    float gap = Vector2.Distance(a.transform.position, b.transform.position) - a.WorldRadius - b.WorldRadius;
                    if (gap >= 0f)
                    {
                        if (gap > PartingGap) contacts.Remove(key);
                        continue;
                    }

                    // Only OnCollisionEnter2D is sent in this stub; Unity also sends
                    // OnCollisionStay2D and OnCollisionExit2D.
                    if (contacts.Add(key))
                    {
                        SendCollision(a, b);
                        SendCollision(b, a);
                    }
                    Separate(a, b);
                }
            }
        }

        private static bool IsMoving(Collider2D collider)
        {
            Rigidbody2D body = collider.attachedRigidbody;
            return body != null && body.IsMoving;
        }

        private static void SendCollision(Collider2D target, Collider2D other)
        {
            if (target == null || other == null) return;
            foreach (MonoBehaviour mb in target.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb != null) Engine.Invoke(mb, "OnCollisionEnter2D", new Collision2D(other));
            }
        }

        private static void Separate(CircleCollider2D a, CircleCollider2D b)
        {
            if (a == null || b == null) return;
            bool aMoves = IsMoving(a), bMoves = IsMoving(b);
            if (!aMoves && !bMoves) return;

            Vector2 delta = b.transform.position - a.transform.position;
            float distance = delta.magnitude;
            float overlap = a.WorldRadius + b.WorldRadius - distance;
            if (overlap <= 0f) return;
            Vector2 normal = distance > 1e-6f ? delta / distance : new Vector2(1f, 0f);
            float share = aMoves && bMoves ? 0.5f : 1f;

            if (aMoves) Push(a.attachedRigidbody, -normal, overlap * share);
            if (bMoves) Push(b.attachedRigidbody, normal, overlap * share);
        }

        /// <summary>
        /// Moves the body along the normal, away from the other, and takes away its speed toward it.
        /// </summary>
        private static void Push(Rigidbody2D body, Vector2 away, float distance)
        {
            body.transform.position += (Vector3)(away * distance);
            float toward = -Vector2.Dot(body.velocity, away);
            if (toward > 0f) body.velocity += away * toward;
        }
    }
}
