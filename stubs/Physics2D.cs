// Stand-in for UnityEngine's 2D physics: box and circle colliders (axis-aligned, rotation left out),
// the queries the scripts make, Rigidbody2D motion with gravity and forces, and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => (Vector2)transform.position + Scaled(offset);

        internal Vector2 Scaled(Vector2 v)
        {
            Vector3 scale = transform.lossyScale;
            return new Vector2(v.x * scale.x, v.y * scale.y);
        }

        public abstract Bounds bounds { get; }

        internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();

        internal bool Active => enabled && !destroyed && gameObject.activeInHierarchy;

        public bool OverlapPoint(Vector2 point) => Distance(point) <= 0f;

        /// <summary>Distance from the point to the shape, negative inside it.</summary>
        internal abstract float Distance(Vector2 point);

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D circle)
            {
                return other.Distance(Center) <= circle.Radius;
            }
            if (other is CircleCollider2D)
            {
                return other.Overlaps(this);
            }
            Bounds a = bounds, b = other.bounds;
            return Mathf.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x
                && Mathf.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Vector2 scaled = Scaled(size);
                return new Bounds(Center, new Vector2(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y)));
            }
        }

        internal override float Distance(Vector2 point)
        {
            Bounds box = bounds;
            float dx = Mathf.Abs(point.x - box.center.x) - box.extents.x;
            float dy = Mathf.Abs(point.y - box.center.y) - box.extents.y;
            return dx <= 0f && dy <= 0f ? Mathf.Max(dx, dy) : new Vector2(Mathf.Max(dx, 0f), Mathf.Max(dy, 0f)).magnitude;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float Radius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        public override Bounds bounds => new Bounds(Center, new Vector2(Radius * 2f, Radius * 2f));

        internal override float Distance(Vector2 point) => Vector2.Distance(point, Center) - Radius;
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public bool isKinematic;
        public float gravityScale = 1f;
        public float mass = 1f;
        Vector2 force;
        Vector2? moveTo;

        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                this.force += force;
            }
        }

        public void MovePosition(Vector2 position) => moveTo = position;

        /// <summary>
        /// Bodies only integrate their own velocity: solid colliders are never pushed apart and no
        /// OnCollision messages are sent, unlike Unity's solver.
        /// </summary>
        internal void Step()
        {
            if (moveTo != null)
            {
                transform.position = moveTo.Value;
                moveTo = null;
                return;
            }
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * Time.fixedDeltaTime;
            }
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
        }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Gravity is fixed here, while Unity's Physics2D.gravity can also be set.
        /// </summary>
        public static Vector2 gravity => new Vector2(0f, -9.81f);

        static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.Active).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
            => Colliders().Where(c => c.Distance(point) <= radius).ToArray();

        public static Collider2D[] OverlapPointAll(Vector2 point) => Colliders().Where(c => c.OverlapPoint(point)).ToArray();

        /// <summary>
        /// Only the collider is filled in, with no point, normal or distance as Unity gives. The
        /// ray is marched in steps of 0.01, so a shape narrower than a step can be passed over.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 step = direction.normalized * 0.01f;
            List<Collider2D> colliders = Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
            for (float travelled = 0f; travelled <= distance; travelled += 0.01f)
            {
                Vector2 point = origin + step * (travelled / 0.01f);
                Collider2D hit = colliders.FirstOrDefault(c => c.OverlapPoint(point));
                if (hit != null)
                {
                    return new RaycastHit2D { collider = hit };
                }
            }
            return new RaycastHit2D();
        }

        internal static void Clear() => touching.Clear();

        /// <summary>Finds the pairs that overlap where the bodies stand, moves the simulated bodies, then
        /// sends the trigger messages of the pairs found.</summary>
        internal static void Step()
        {
            List<Collider2D> colliders = Colliders();
            var bodies = colliders.ToDictionary(c => c, c => c.Body is Rigidbody2D b && b.simulated ? b : null);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (bodies[a] != null || bodies[b] != null) && bodies[a] != bodies[b] && a.Overlaps(b))
                    {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>().Where(b => b.simulated && b.gameObject.activeInHierarchy))
            {
                body.Step();
            }
            foreach (var pair in now.ToList())
            {
                if (!pair.Item1.Active || !pair.Item2.Active)
                {
                    now.Remove(pair);
                    continue;
                }
                Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                Send(pair, "OnTriggerExit2D");
            }
            touching = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        static void Deliver(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.gameObject.InScene && receiver.gameObject.activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in receiver.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(behaviour, message, other);
                }
            }
        }
    }
}
