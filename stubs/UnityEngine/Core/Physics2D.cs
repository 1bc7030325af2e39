// Stand-in for Unity's 2D physics: Box/Circle/Capsule/Polygon colliders with world bounds in XY, Rigidbody2D as
// the object a collider is attached to, and the per-frame trigger check that raises OnTriggerEnter2D/Exit2D
// once per start and end of overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;
        internal abstract Vector2 LocalSize { get; }

        internal Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                // Rotation is ignored, and every shape is treated as an axis-aligned box. A
                // circle's box scales x and y separately, while Unity scales a circle's radius by
                // the larger of the two.
                return new Bounds(transform.TransformPoint(offset), new Vector3(LocalSize.x * Mathf.Abs(s.x), LocalSize.y * Mathf.Abs(s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => Vector2.one * radius * 2f;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public CapsuleDirection2D direction;
        internal override Vector2 LocalSize => size;
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public void SetPath(int index, Vector2[] path) => points = (Vector2[])path.Clone();
        internal override Vector2 LocalSize
        {
            get
            {
                if (points.Length == 0) return Vector2.zero;
                var xs = points.Select(p => p.x).ToList();
                var ys = points.Select(p => p.y).ToList();
                return new Vector2(xs.Max() - xs.Min(), ys.Max() - ys.Min());
            }
        }
        internal Vector2 LocalCenter => points.Length == 0 ? Vector2.zero
            : new Vector2((points.Max(p => p.x) + points.Min(p => p.x)) / 2, (points.Max(p => p.y) + points.Min(p => p.y)) / 2);
    }

    /// <summary>
    /// Has no body type, velocity or simulation. Here it only marks which object receives the
    /// trigger messages of colliders beneath it.
    /// </summary>
    public class Rigidbody2D : Component { }

    internal static class Triggers
    {
        static readonly HashSet<(GameObject, Collider2D)> _touching = new HashSet<(GameObject, Collider2D)>();

        internal static void Reset() => _touching.Clear();

        static Bounds WorldBounds(Collider2D c)
        {
            var b = c.bounds;
            if (c is PolygonCollider2D p) b.center = c.transform.TransformPoint(p.LocalCenter + c.offset);
            return b;
        }

        /// <summary>The object a collider's messages go to: that of the nearest Rigidbody2D in its parents, or its own.</summary>
        static GameObject Owner(Collider2D c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() != null) return t.gameObject;
            return c.gameObject;
        }

        internal static void Check()
        {
            var colliders = World.FindAll<Collider2D>().Where(c => c.enabled).ToList();
            var owners = colliders.ToDictionary(c => c, Owner);
            var listeners = owners.Values.Distinct()
                .Where(g => g._components.OfType<MonoBehaviour>().Any(m => World.HasMessage(m, "OnTriggerEnter2D") || World.HasMessage(m, "OnTriggerExit2D")))
                .ToList();
            var now = new HashSet<(GameObject, Collider2D)>();
            foreach (var l in listeners)
            {
                var own = colliders.Where(c => owners[c] == l).ToList();
                var ownBounds = own.Select(WorldBounds).ToList();
                foreach (var other in colliders)
                {
                    // No Rigidbody2D is needed on either side. In Unity, a pair with none raises
                    // no trigger messages. Here it is enough that one of the two is a trigger.
                    if (owners[other] == l || (!other.isTrigger && own.All(o => !o.isTrigger))) continue;
                    var ob = WorldBounds(other);
                    if (ownBounds.Any(b => b.Intersects(ob))) now.Add((l, other));
                }
            }
            foreach (var pair in now.Where(p => !_touching.Contains(p)).ToList()) Tell(pair.Item1, "OnTriggerEnter2D", pair.Item2);
            foreach (var pair in _touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 != null && pair.Item2 != null) Tell(pair.Item1, "OnTriggerExit2D", pair.Item2);
            _touching.Clear();
            _touching.UnionWith(now);
        }

        static void Tell(GameObject listener, string message, Collider2D other)
        {
            foreach (var mb in listener._components.OfType<MonoBehaviour>().ToList())
                if (!mb._destroyed && mb.isActiveAndEnabled) World.Send(mb, message, other);
        }
    }
}
