// Stand-in for the game engine's 2D physics: layers, point queries and trigger messages. No bodies move.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] _layers = { "Default", null, null, null, null, null, null, null, "GroundObject" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string name) => System.Array.IndexOf(_layers, name);
        /// <summary>
        /// Unity leaves out names that are not layers, but here such a name adds 1 &lt;&lt; -1, the
        /// sign bit, and because the masks are summed a name given twice counts twice, so
        /// "Default", "Default" gives 2.
        /// </summary>
        public static int GetMask(params string[] names) => names.Sum(n => 1 << NameToLayer(n));
    }

    public class Rigidbody2D : Component { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal abstract Vector2 HalfSize { get; }
        internal Vector2 Scale => new Vector2(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y));
        internal bool Live => Alive && enabled && gameObject.activeInHierarchy;

        internal bool Contains(Vector2 p) => Overlaps(p, Vector2.zero, false);

        internal bool Overlaps(Vector2 p, Vector2 half, bool circle)
        {
            Vector2 d = p - (Vector2)transform.position;
            d = new Vector2(Mathf.Abs(d.x), Mathf.Abs(d.y));
            if (this is CircleCollider2D && circle) return d.x * d.x + d.y * d.y <= (HalfSize.x + half.x) * (HalfSize.x + half.x);
            if (this is CircleCollider2D || circle)
            {
                // A box against a circle: the nearest point of the box to the circle's centre.
                var box = this is CircleCollider2D ? half : HalfSize;
                float r = this is CircleCollider2D ? HalfSize.x : half.x;
                float nx = System.Math.Max(0, d.x - box.x), ny = System.Math.Max(0, d.y - box.y);
                return nx * nx + ny * ny <= r * r;
            }
            // The box test is axis-aligned, so a turned box is tested as if unturned, whereas
            // Unity turns the box with its transform.
            return d.x <= HalfSize.x + half.x && d.y <= HalfSize.y + half.y;
        }

        internal bool Overlaps(Collider2D other) => Overlaps(other.transform.position, other.HalfSize, other is CircleCollider2D);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize => new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize
        {
            get { float r = radius * System.Math.Max(Scale.x, Scale.y); return new Vector2(r, r); }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Only the zero direction is used: the collider whose shape holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => new RaycastHit2D
        {
            collider = Host.Components.OfType<Collider2D>().FirstOrDefault(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(origin)),
        };

        internal static void Reset() => _touching.Clear();

        internal static void Step()
        {
            var live = Host.Components.OfType<Collider2D>()
                .Where(c => c.Live && (c.isTrigger || c.GetComponent<Rigidbody2D>() != null)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, b) = (live[i], live[j]);
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Overlaps(b))
                        now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !_touching.Contains(p)).ToList()) Tell(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in _touching.Where(p => !now.Contains(p)).ToList()) Tell(a, b, "OnTriggerExit2D");
            _touching = now;
        }

        static void Tell(Collider2D a, Collider2D b, string message)
        {
            if (a.Alive) Host.SendAll(a.gameObject, message, b);
            if (b.Alive) Host.SendAll(b.gameObject, message, a);
        }
    }
}
