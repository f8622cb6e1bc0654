// Stand-in for UnityEngine's Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D (no engine here): world shapes from the transform, queries, contacts of the last step.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Shape2D _shape = new Shape2D();
        internal List<Collider2D> _contacts = new List<Collider2D>();   // colliders touching in the last step
        internal Rigidbody2D _body;   // attached body, refreshed each step
        internal int _layer;          // layer, refreshed each step

        internal override void OnAttached()
        {
            base.OnAttached();
            _shape = new Shape2D();
            _contacts = new List<Collider2D>();
            _body = null;
            Physics2D.Register(this);
        }

        internal override void OnDetached()
        {
            base.OnDetached();
            Physics2D.Unregister(this);
            _contacts.Clear();
        }

        // Adds the world vertices (and radius) of this collider to the shape.
        internal abstract void BuildShape(Shape2D s);

        internal virtual bool HasShape { get { return true; } }

        internal Shape2D WorldShape()
        {
            _shape.Clear();
            BuildShape(_shape);
            _shape.Finish();
            return _shape;
        }

        internal Vector2 WorldPoint(Vector2 local)
        {
            return (Vector2)transform.TransformPoint(new Vector3(local.x, local.y, 0));
        }

        // Enabled, in an active hierarchy, and its body (if any) simulated.
        internal bool IsLive
        {
            get
            {
                if (!enabled || !HasShape || !gameObject.activeInHierarchy)
                    return false;
                var body = attachedRigidbody;
                return body == null || body.simulated;
            }
        }

        public Rigidbody2D attachedRigidbody { get { return Physics2D.FindBody(transform); } }

        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                Vector2 c = s.Center, size = s.Max - s.Min;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(size.x, size.y, 0));
            }
        }

        // Contact state of the last physics step; both colliders must still be live.
        public bool IsTouching(Collider2D collider)
        {
            if ((object)collider == null || !IsLive || !collider.IsLive)
                return false;
            foreach (var c in _contacts)
                if ((object)c == collider)
                    return true;
            return false;
        }

        public bool OverlapPoint(Vector2 point)
        {
            return IsLive && Geometry2D.Contains(WorldShape(), point);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override void BuildShape(Shape2D s)
        {
            Vector2 h = size * 0.5f;
            s.Add(WorldPoint(offset + new Vector2(-h.x, -h.y)));
            s.Add(WorldPoint(offset + new Vector2(h.x, -h.y)));
            s.Add(WorldPoint(offset + new Vector2(h.x, h.y)));
            s.Add(WorldPoint(offset + new Vector2(-h.x, h.y)));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void BuildShape(Shape2D s)
        {
            Vector3 scale = transform.lossyScale;
            s.Add(WorldPoint(offset));
            s.R = radius * System.MathF.Max(System.MathF.Abs(scale.x), System.MathF.Abs(scale.y));
        }
    }

    // The shape is the convex hull of the points.
    public sealed class PolygonCollider2D : Collider2D
    {
        Vector2[] _points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        Vector2[] _hull;

        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set
            {
                _points = value != null ? (Vector2[])value.Clone() : new Vector2[0];
                _hull = null;
            }
        }

        internal override bool HasShape { get { return _points.Length > 0; } }

        /// <summary>
        /// A concave point list is filled out to its convex hull here, unlike Unity, which keeps a
        /// concave outline as given.
        /// </summary>
        internal override void BuildShape(Shape2D s)
        {
            if (_hull == null)
            {
                var pts = new List<Vector2>(_points);
                var local = new Shape2D();
                Geometry2D.Hull(pts, local);
                var hull = new Vector2[local.Count];
                System.Array.Copy(local.V, hull, local.Count);
                _hull = hull;
            }
            foreach (var p in _hull)
                s.Add(WorldPoint(offset + p));
        }
    }
}
