// Stand-in for UnityEngine's Physics2D (no engine here): ray/circle/box casts, layer collision matrix, and Simulate(step) that moves bodies and pushes them out of solid colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;

        static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> s_live = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_moving = new List<Rigidbody2D>();
        static readonly List<RaycastHit2D> s_hits = new List<RaycastHit2D>();
        static readonly Shape2D s_query = new Shape2D();
        static readonly Shape2D s_sum = new Shape2D();
        static readonly int[] s_layerCollisions = new int[32];   // bit L of [K]: layers K and L collide

        static Physics2D()
        {
            // Every layer pair starts out colliding here; Unity instead starts from the collision
            // matrix in the project's Physics 2D settings.
            for (int i = 0; i < 32; i++)
                s_layerCollisions[i] = -1;
        }

        // ---- registry (Collider2D / Rigidbody2D OnAttached / OnDetached) ----

        internal static void Register(Collider2D c) { if (!s_colliders.Contains(c)) s_colliders.Add(c); }
        internal static void Unregister(Collider2D c) { s_colliders.Remove(c); s_live.Remove(c); }
        internal static void Register(Rigidbody2D b) { if (!s_bodies.Contains(b)) s_bodies.Add(b); }
        internal static void Unregister(Rigidbody2D b) { s_bodies.Remove(b); s_moving.Remove(b); }

        // The first Rigidbody2D on the transform or its parents.
        internal static Rigidbody2D FindBody(Transform t)
        {
            for (; (object)t != null; t = t.parent)
                foreach (var b in s_bodies)
                    if ((object)b.transform == t)
                        return b;
            return null;
        }

        internal static IEnumerable<Collider2D> CollidersOf(Rigidbody2D body)
        {
            foreach (var c in s_colliders.ToArray())
                if ((object)FindBody(c.transform) == body && c.IsLive)
                    yield return c;
        }

        /// <summary>
        /// Layer numbers are not range-checked in this stub: a first layer above 31 fails on the
        /// array index, and a second layer of 32 or more shifts round to a low bit. Unity instead
        /// rejects layers outside 0 to 31 with an argument error.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                s_layerCollisions[layer1] &= ~(1 << layer2);
                s_layerCollisions[layer2] &= ~(1 << layer1);
            }
            else
            {
                s_layerCollisions[layer1] |= 1 << layer2;
                s_layerCollisions[layer2] |= 1 << layer1;
            }
        }

        // ---- queries ----

        // Live colliders passing the layer mask and trigger rule.
        static IEnumerable<Collider2D> Candidates(int mask, bool triggers)
        {
            foreach (var c in s_colliders.ToArray())
            {
                if (c == null || (c.isTrigger && !triggers) || !c.enabled)
                    continue;
                if ((mask & (1 << c.gameObject.layer)) == 0 || !c.IsLive)
                    continue;
                yield return c;
            }
        }

        // Sweeps 'cast' (a world shape whose reference point is 'origin'; null for a ray) along the
        // direction. The hits, sorted by distance, are copied into 'results' (or kept in s_hits if null).
        static int Cast(Shape2D cast, Vector2 origin, Vector2 direction, float distance, int mask, bool triggers, RaycastHit2D[] results)
        {
            s_hits.Clear();
            float len = Geometry2D.Length(direction);
            if (len < 1e-9f)
                return 0;
            Vector2 d = direction / len;
            if (cast == null)
            {
                cast = s_query;
                cast.Clear();
                cast.Add(origin);
                cast.UpdateBox();
            }
            if (float.IsNaN(distance) || distance < 0)
                distance = 0;
            float far = System.MathF.Min(distance, 100000f);
            Vector2 end = d * far;
            Vector2 min = new Vector2(cast.Min.x + System.MathF.Min(0, end.x), cast.Min.y + System.MathF.Min(0, end.y));
            Vector2 max = new Vector2(cast.Max.x + System.MathF.Max(0, end.x), cast.Max.y + System.MathF.Max(0, end.y));
            foreach (var c in Candidates(mask, triggers))
            {
                var shape = c.WorldShape();
                if (!shape.BoxOverlaps(min, max, 0))
                    continue;
                Geometry2D.Minkowski(cast, origin, shape, s_sum);
                if (!Geometry2D.RayCast(s_sum, origin, d, far, out float t, out Vector2 normal, out bool inside))
                    continue;
                if (inside && !queriesStartInColliders)
                    continue;
                var hit = new RaycastHit2D();
                hit.collider = c;
                hit.distance = t;
                hit.fraction = far > 0 ? t / far : 0;
                hit.normal = normal;
                hit.centroid = origin + d * t;
                hit.point = inside ? origin : Geometry2D.SupportPoint(cast, normal, d * t);
                s_hits.Add(hit);
            }
            s_hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            if (results == null)
                return s_hits.Count;
            int n = System.Math.Min(s_hits.Count, results.Length);
            for (int i = 0; i < n; i++)
                results[i] = s_hits[i];
            return n;
        }

        static RaycastHit2D First(int count)
        {
            return count > 0 ? s_hits[0] : default(RaycastHit2D);
        }

        static Shape2D Circle(Vector2 center, float radius)
        {
            s_query.Clear();
            s_query.Add(center);
            s_query.R = System.MathF.Max(0, radius);
            s_query.UpdateBox();
            return s_query;
        }

        static Shape2D Box(Vector2 center, Vector2 size, float angle)
        {
            s_query.Clear();
            Vector2 h = size * 0.5f;
            s_query.Add(center + Geometry2D.Rotate(new Vector2(-h.x, -h.y), angle));
            s_query.Add(center + Geometry2D.Rotate(new Vector2(h.x, -h.y), angle));
            s_query.Add(center + Geometry2D.Rotate(new Vector2(h.x, h.y), angle));
            s_query.Add(center + Geometry2D.Rotate(new Vector2(-h.x, h.y), angle));
            s_query.Finish();
            return s_query;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(null, origin, direction, distance, layerMask, queriesHitTriggers, null));
        }

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return Cast(null, origin, direction, distance, contactFilter.Mask, contactFilter.useTriggers, results);
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results)
        {
            return Cast(null, origin, direction, float.PositiveInfinity, DefaultRaycastLayers, queriesHitTriggers, results);
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return Cast(Circle(origin, radius), origin, direction, distance, contactFilter.Mask, contactFilter.useTriggers, results);
        }

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(Cast(Box(origin, size, angle), origin, direction, distance, layerMask, queriesHitTriggers, null));
        }

        // ---- simulation ----

        const float ContactReach = 0.02f;   // solid colliders this close count as touching (Unity's contact offsets)
        const float MaxMovePerSubstep = 0.25f;

        // One physics step: gravity and forces, movement by velocity (in sub-steps for fast bodies),
        // dynamic bodies pushed out of solid colliders, then the touching contacts for IsTouching.
        public static bool Simulate(float step)
        {
            if (!(step > 0))
                return false;
            s_colliders.RemoveAll(c => c == null);
            s_bodies.RemoveAll(b => b == null);
            s_live.Clear();
            foreach (var b in s_bodies)
                b._colliders.Clear();
            foreach (var c in s_colliders)
            {
                c._contacts.Clear();
                if (!c.IsLive)
                    continue;
                c._body = FindBody(c.transform);
                c._layer = c.gameObject.layer;
                c.WorldShape();
                s_live.Add(c);
                if ((object)c._body != null)
                    c._body._colliders.Add(c);
            }

            s_moving.Clear();
            float fastest = 0;
            foreach (var b in s_bodies)
            {
                if (!b.IsMoving)
                    continue;
                b.BeginStep(step);
                s_moving.Add(b);
                fastest = System.MathF.Max(fastest, Geometry2D.Length(b.velocity) * step);
            }

            // Unity steps bodies with Box2D. This stub moves each body by its velocity and then
            // pushes it back out of overlaps in Resolve. A step is split into ceil(fastest travel
            // / 0.25) sub-steps, clamped to 1 to 8. For example, a body travelling 1.1 units in
            // the step gives ceil(4.4) = 5 sub-steps of step / 5 each.
            int substeps = System.Math.Clamp((int)System.MathF.Ceiling(fastest / MaxMovePerSubstep), 1, 8);
            float h = step / substeps;
            for (int i = 0; i < substeps; i++)
            {
                foreach (var b in s_moving)
                    b.Integrate(h);
                Resolve(h);
            }
            UpdateContacts();
            return true;
        }

        static bool Collide(int layer1, int layer2)
        {
            return (s_layerCollisions[layer1] & (1 << layer2)) != 0;
        }

        static void Resolve(float h)
        {
            for (int iteration = 0; iteration < 4; iteration++)
            {
                bool pushed = false;
                foreach (var b in s_moving)
                {
                    if (!b.IsDynamic)
                        continue;
                    foreach (var ca in b._colliders)
                    {
                        if (ca.isTrigger)
                            continue;
                        foreach (var cb in s_live)
                        {
                            if (cb.isTrigger || (object)cb._body == b || !Collide(ca._layer, cb._layer))
                                continue;
                            if (!ca._shape.BoxOverlaps(cb._shape.Min, cb._shape.Max, 0))
                                continue;
                            float sep = Geometry2D.Separation(ca._shape, cb._shape, out Vector2 n, out _);
                            if (sep >= -1e-5f)
                                continue;
                            Rigidbody2D o = cb._body;
                            bool oMoves = (object)o != null && o.IsMoving;
                            float ia = b.InverseMass, ib = oMoves ? o.InverseMass : 0, sum = ia + ib;
                            if (sum <= 0)
                                continue;
                            pushed = true;
                            b.Translate(n * (-sep * ia / sum));
                            if (ib > 0)
                                o.Translate(n * (sep * ib / sum));

                            // Remove the velocity into the surface, with Unity's default friction (no material, no bounce).
                            Vector2 rel = b.velocity - (oMoves ? o.velocity : Vector2.zero);
                            float vn = Geometry2D.Dot(rel, n);
                            if (vn >= 0)
                                continue;
                            const float f = 0.4f;
                            Vector2 impulse = n * (-vn / sum);
                            Vector2 tangent = rel - n * vn;
                            float vt = Geometry2D.Length(tangent);
                            if (vt > 1e-6f)
                                impulse -= tangent * (System.MathF.Min(vt, -f * vn) / vt / sum);
                            b.velocity += impulse * ia;
                            if (ib > 0)
                                o.velocity -= impulse * ib;
                            b.angularVelocity *= 1f / (1f + 20f * f * h);
                        }
                    }
                }
                if (!pushed)
                    break;
            }
        }

        // Pairs need a non-static body (solid pairs a dynamic one), not the same body, and colliding
        // layers. Solid pairs touch within ContactReach, pairs with a trigger when they overlap.
        static void UpdateContacts()
        {
            for (int i = 0; i < s_live.Count; i++)
            {
                var a = s_live[i];
                for (int j = i + 1; j < s_live.Count; j++)
                {
                    var b = s_live[j];
                    if ((object)a._body == b._body || !Collide(a._layer, b._layer))
                        continue;
                    bool solid = !a.isTrigger && !b.isTrigger;
                    if (solid ? !IsDynamic(a._body) && !IsDynamic(b._body) : IsStatic(a._body) && IsStatic(b._body))
                        continue;
                    float reach = solid ? ContactReach : 0;
                    if (!a._shape.BoxOverlaps(b._shape.Min, b._shape.Max, reach))
                        continue;
                    if (Geometry2D.Separation(a._shape, b._shape, out _, out _) > reach)
                        continue;
                    a._contacts.Add(b);
                    b._contacts.Add(a);
                }
            }
        }

        static bool IsDynamic(Rigidbody2D b) { return (object)b != null && b.IsDynamic; }
        static bool IsStatic(Rigidbody2D b) { return (object)b == null || b.bodyType == RigidbodyType2D.Static; }
    }
}
