// Stand-in for Unity's 2D physics (UnityEngine), written for this project: bodies move by their
// velocity and pass through each other; axis-aligned boxes report when they start to touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// Write-only here and applied straight to the transform, unlike Unity, whose rotation can
        /// also be read.
        /// </summary>
        public float rotation { set => transform.rotation = Quaternion.Euler(0, 0, value); }

        //a force over one fixed step, on a mass of 1
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force * .02f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal virtual Vector2 Extent => Vector2.zero;

        //does the circle touch this box (scale and rotation aside)
        internal bool Touches(Vector2 point, float radius)
        {
            Vector2 centre = transform.position, extent = Extent;
            float dx = System.Math.Max(Mathf.Abs(point.x - centre.x) - extent.x, 0);
            float dy = System.Math.Max(Mathf.Abs(point.y - centre.y) - extent.y, 0);
            return dx * dx + dy * dy <= radius * radius;
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector2 distance = transform.position - other.transform.position, reach = Extent + other.Extent;
            return Mathf.Abs(distance.x) < reach.x && Mathf.Abs(distance.y) < reach.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Half the size around the transform position, with no offset or scale, unlike Unity,
        /// which applies both.
        /// </summary>
        internal override Vector2 Extent => size / 2;
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public struct ContactFilter2D { }

    public struct LayerMask
    {
        public int value;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
    }

    public class HingeJoint2D : Behaviour
    {
        public JointMotor2D motor;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<Collider2D> Colliders() =>
            Engine.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Collider2D>()).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, LayerMask layerMask) =>
            Colliders().FirstOrDefault(c => (layerMask.value & 1 << c.gameObject.layer) != 0 && c.Touches(point, radius));

        /// <summary>
        /// The filter is empty and never consulted, so every touching collider counts, unlike
        /// Unity, where the filter can limit results by layer, depth or triggers.
        /// </summary>
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D c in Colliders())
                if (count < results.Length && c.Touches(point, radius))
                    results[count++] = c;
            return count;
        }

        internal static void Clear() => touching.Clear();

        //one fixed step: move the bodies, then tell the pairs that start to touch, and the triggers that go on touching
        internal static void Step(float dt)
        {
            foreach (GameObject o in Engine.objects.ToArray())
                if (o.Live && o.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                    o.transform.position += (Vector3)(body.velocity * dt);

            touching.RemoveWhere(pair => !pair.Item1.gameObject.Live || !pair.Item2.gameObject.Live);
            Collider2D[] all = Colliders().ToArray();
            bool[] moves = all.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !moves[i] && !moves[j])
                        continue;
                    if (!a.gameObject.Live || !b.gameObject.Live || !a.Overlaps(b))
                    {
                        // Leaving contact only forgets the pair and sends no exit message, unlike
                        // Unity, which calls OnTriggerExit2D or OnCollisionExit2D.
                        touching.Remove((a, b));
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (touching.Add((a, b)))
                    {
                        Engine.Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)b : new Collision2D(b.gameObject));
                        Engine.Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)a : new Collision2D(a.gameObject));
                    }
                    if (trigger)
                    {
                        Engine.Send(a.gameObject, "OnTriggerStay2D", b);
                        Engine.Send(b.gameObject, "OnTriggerStay2D", a);
                    }
                }
        }
    }
}
