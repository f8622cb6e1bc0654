// Stand-in for UnityEngine's Collider2D, BoxCollider2D, CircleCollider2D and PolygonCollider2D (no engine here): world shapes from the transform, queries, contacts of the last step.
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;

		internal Shape2D _shape = new Shape2D();
		internal List<ContactPoint2D> _contacts = new List<ContactPoint2D>();
		internal Rigidbody2D _body;   // attached body, refreshed each step
		internal int _layer;          // layer, refreshed each step

		internal override void OnAttached()
		{
			base.OnAttached();
			_shape = new Shape2D();
			_contacts = new List<ContactPoint2D>();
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

		// Material of the collider, else of its body, else Unity's default (friction 0.4, bounciness 0).
		public float friction { get { var m = Material(attachedRigidbody); return m != null ? m.friction : 0.4f; } }
		public float bounciness { get { var m = Material(attachedRigidbody); return m != null ? m.bounciness : 0f; } }

		internal PhysicsMaterial2D Material(Rigidbody2D body)
		{
			return sharedMaterial != null ? sharedMaterial : body != null ? body.sharedMaterial : null;
		}

		// Contact state of the last physics step; both colliders must still be live.
		public bool IsTouching(Collider2D collider)
		{
			if ((object)collider == null || !IsLive || !collider.IsLive)
				return false;
			foreach (var c in _contacts)
				if ((object)c.collider == collider)
					return true;
			return false;
		}

		public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers)
		{
			if (!IsLive)
				return false;
			foreach (var c in _contacts)
				if (c.collider != null && c.collider.IsLive && (layerMask & (1 << c.collider.gameObject.layer)) != 0)
					return true;
			return false;
		}

		public bool OverlapPoint(Vector2 point)
		{
			return IsLive && Geometry2D.Contains(WorldShape(), point);
		}

		public int GetContacts(ContactPoint2D[] contacts)
		{
			int n = 0;
			if (IsLive)
				foreach (var c in _contacts)
					if (n < contacts.Length && c.collider != null && c.collider.IsLive)
						contacts[n++] = c;
			return n;
		}

		public int GetContacts(Collider2D[] colliders)
		{
			int n = 0;
			if (IsLive)
				foreach (var c in _contacts)
					if (n < colliders.Length && c.collider != null && c.collider.IsLive)
						colliders[n++] = c.collider;
			return n;
		}

		// Colliders overlapping this one now, filtered like a query.
		public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
		{
			if (!IsLive)
				return 0;
			var own = new Shape2D();
			own.CopyFrom(WorldShape());
			return Physics2D.Overlap(own, contactFilter.Mask, contactFilter.useTriggers, this, results);
		}

		// A ray from the collider's position (its offset point) that ignores this collider.
		public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = Physics2D.AllLayers)
		{
			return Physics2D.Cast(null, WorldPoint(offset), direction, distance, layerMask, Physics2D.queriesHitTriggers, this, null, results);
		}

		public int Raycast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
		{
			return Physics2D.Cast(null, WorldPoint(offset), direction, distance, contactFilter.Mask, contactFilter.useTriggers, this, null, results);
		}

		// Sweeps this collider's shape; centroid is the shape's centre at the hit.
		public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
		{
			return CastShape(direction, Physics2D.AllLayers, Physics2D.queriesHitTriggers, results, distance, ignoreSiblingColliders);
		}

		public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
		{
			return CastShape(direction, contactFilter.Mask, contactFilter.useTriggers, results, distance, ignoreSiblingColliders);
		}

		int CastShape(Vector2 direction, int mask, bool triggers, RaycastHit2D[] results, float distance, bool ignoreSiblings)
		{
			if (!IsLive)
				return 0;
			var own = new Shape2D();
			own.CopyFrom(WorldShape());
			return Physics2D.Cast(own, own.Center, direction, distance, mask, triggers, this, ignoreSiblings ? attachedRigidbody : null, results);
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

	// The shape is the convex hull of all path points.
	public sealed class PolygonCollider2D : Collider2D
	{
		Vector2[][] _paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
		Vector2[] _hull;

		public Vector2[] points
		{
			get { return _paths.Length > 0 ? (Vector2[])_paths[0].Clone() : new Vector2[0]; }
			set { SetPath(0, value); }
		}

		public int pathCount
		{
			get { return _paths.Length; }
			set
			{
				int old = _paths.Length;
				System.Array.Resize(ref _paths, System.Math.Max(0, value));
				for (int i = old; i < _paths.Length; i++)
					_paths[i] = new Vector2[0];
				_hull = null;
			}
		}

		public Vector2[] GetPath(int index)
		{
			return (Vector2[])_paths[index].Clone();
		}

		public void SetPath(int index, Vector2[] points)
		{
			if (index >= _paths.Length)
				pathCount = index + 1;
			_paths[index] = points != null ? (Vector2[])points.Clone() : new Vector2[0];
			_hull = null;
		}

		public int GetTotalPointCount()
		{
			int n = 0;
			foreach (var p in _paths)
				n += p.Length;
			return n;
		}

		internal override bool HasShape { get { return GetTotalPointCount() > 0; } }

		internal override void BuildShape(Shape2D s)
		{
			if (_hull == null)
			{
				var pts = new List<Vector2>();
				foreach (var path in _paths)
					pts.AddRange(path);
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
