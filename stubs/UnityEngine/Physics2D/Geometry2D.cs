// Stand-in for the shape maths inside UnityEngine's 2D physics (no engine here): convex shapes, overlaps and casts.
using System.Collections.Generic;

namespace UnityEngine
{
    // A world shape: a convex polygon (counter-clockwise) grown by the radius R; a circle is one vertex.
    internal sealed class Shape2D
    {
        public Vector2[] V = new Vector2[4];
        public int Count;
        public float R;
        public Vector2 Min, Max;

        public Vector2 Center { get { return (Min + Max) * 0.5f; } }

        public void Clear()
        {
            Count = 0;
            R = 0;
        }

        public void Add(Vector2 p)
        {
            if (Count == V.Length)
                System.Array.Resize(ref V, Count * 2);
            V[Count++] = p;
        }

        // Makes the vertices counter-clockwise and computes the bounding box.
        public void Finish()
        {
            if (Count >= 3)
            {
                float area = 0;
                for (int i = 0; i < Count; i++)
                    area += Geometry2D.Cross(V[i], V[(i + 1) % Count]);
                if (area < 0)
                    System.Array.Reverse(V, 0, Count);
            }
            UpdateBox();
        }

        public void UpdateBox()
        {
            if (Count == 0)
            {
                Min = Max = Vector2.zero;
                return;
            }
            float x0 = V[0].x, y0 = V[0].y, x1 = x0, y1 = y0;
            for (int i = 1; i < Count; i++)
            {
                x0 = System.MathF.Min(x0, V[i].x);
                y0 = System.MathF.Min(y0, V[i].y);
                x1 = System.MathF.Max(x1, V[i].x);
                y1 = System.MathF.Max(y1, V[i].y);
            }
            Min = new Vector2(x0 - R, y0 - R);
            Max = new Vector2(x1 + R, y1 + R);
        }

        public void Translate(Vector2 d)
        {
            for (int i = 0; i < Count; i++)
                V[i] += d;
            Min += d;
            Max += d;
        }

        public bool BoxOverlaps(Vector2 min, Vector2 max, float margin)
        {
            return Min.x <= max.x + margin && min.x <= Max.x + margin && Min.y <= max.y + margin && min.y <= Max.y + margin;
        }
    }

    internal static class Geometry2D
    {
        public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        public static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
        public static float Length(Vector2 a) { return System.MathF.Sqrt(a.x * a.x + a.y * a.y); }

        // Outward normal of edge i of a counter-clockwise shape.
        public static Vector2 EdgeNormal(Shape2D s, int i)
        {
            Vector2 e = s.V[(i + 1) % s.Count] - s.V[i];
            float len = Length(e);
            return len > 1e-9f ? new Vector2(e.y / len, -e.x / len) : Vector2.zero;
        }

        public static Vector2 Rotate(Vector2 v, float degrees)
        {
            float r = degrees * (System.MathF.PI / 180f);
            float c = System.MathF.Cos(r), s = System.MathF.Sin(r);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }

        // Convex hull (monotone chain, counter-clockwise) of the points into the shape's vertices.
        public static void Hull(List<Vector2> pts, Shape2D into)
        {
            into.Count = 0;
            if (pts.Count == 0)
                return;
            pts.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            if (pts.Count == 1)
            {
                into.Add(pts[0]);
                return;
            }
            var h = new Vector2[pts.Count * 2];
            int k = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                while (k >= 2 && Cross(h[k - 1] - h[k - 2], pts[i] - h[k - 2]) <= 0)
                    k--;
                h[k++] = pts[i];
            }
            for (int i = pts.Count - 2, t = k + 1; i >= 0; i--)
            {
                while (k >= t && Cross(h[k - 1] - h[k - 2], pts[i] - h[k - 2]) <= 0)
                    k--;
                h[k++] = pts[i];
            }
            for (int i = 0; i < k - 1; i++)
                into.Add(h[i]);
            if (into.Count == 2 && (into.V[0] - into.V[1]).sqrMagnitude < 1e-12f)
                into.Count = 1;
        }

        static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 e = b - a;
            float ee = Dot(e, e);
            float u = ee > 0 ? System.Math.Clamp(Dot(p - a, e) / ee, 0f, 1f) : 0f;
            return a + e * u;
        }

        // Signed distance from p to the shape's core polygon (R ignored): negative inside. normal points
        // from the shape towards p, closest is the nearest point on the core's boundary.
        public static float SignedDistance(Shape2D s, Vector2 p, out Vector2 normal, out Vector2 closest)
        {
            if (s.Count == 1)
            {
                Vector2 d = p - s.V[0];
                float len = Length(d);
                normal = len > 1e-9f ? d / len : Vector2.up;
                closest = s.V[0];
                return len;
            }
            if (s.Count >= 3)
            {
                float maxSep = float.NegativeInfinity;
                Vector2 best = Vector2.zero;
                for (int i = 0; i < s.Count; i++)
                {
                    Vector2 n = EdgeNormal(s, i);
                    float sep = Dot(n, p - s.V[i]);
                    if (sep > maxSep)
                    {
                        maxSep = sep;
                        best = n;
                    }
                }
                if (maxSep <= 0)
                {
                    normal = best;
                    closest = p - best * maxSep;
                    return maxSep;
                }
            }
            float min = float.PositiveInfinity;
            closest = s.V[0];
            normal = Vector2.up;
            for (int i = 0; i < s.Count; i++)
            {
                Vector2 c = ClosestOnSegment(s.V[i], s.V[(i + 1) % s.Count], p);
                float dist = Length(p - c);
                if (dist < min)
                {
                    min = dist;
                    closest = c;
                    normal = dist > 1e-9f ? (p - c) / dist : EdgeNormal(s, i);
                }
            }
            return min;
        }

        public static bool Contains(Shape2D s, Vector2 p)
        {
            if (s.Count == 0 || p.x < s.Min.x || p.x > s.Max.x || p.y < s.Min.y || p.y > s.Max.y)
                return false;
            return SignedDistance(s, p, out _, out _) <= s.R;
        }

        // Largest separation of q's vertices along p's edge normals.
        static float MaxSeparation(Shape2D p, Shape2D q, out Vector2 axis, out float plane)
        {
            float best = float.NegativeInfinity;
            axis = Vector2.up;
            plane = 0;
            for (int i = 0; i < p.Count; i++)
            {
                Vector2 n = EdgeNormal(p, i);
                float min = float.PositiveInfinity;
                for (int j = 0; j < q.Count; j++)
                    min = System.MathF.Min(min, Dot(n, q.V[j] - p.V[i]));
                if (min > best)
                {
                    best = min;
                    axis = n;
                    plane = Dot(n, p.V[i]);
                }
            }
            return best;
        }

        // Separation of a and b (negative when overlapping); normal points from b towards a; point is
        // a point of the contact.
        public static float Separation(Shape2D a, Shape2D b, out Vector2 normal, out Vector2 point)
        {
            Vector2 closest;
            if (a.Count == 1)
            {
                float d = SignedDistance(b, a.V[0], out normal, out closest);
                point = closest + normal * b.R;
                return d - a.R - b.R;
            }
            if (b.Count == 1)
            {
                float d = SignedDistance(a, b.V[0], out Vector2 n, out closest);
                normal = -n;
                point = closest + n * a.R;
                return d - a.R - b.R;
            }
            float sa = MaxSeparation(a, b, out Vector2 axisA, out float planeA);
            float sb = MaxSeparation(b, a, out Vector2 axisB, out float planeB);
            Vector2 axis;
            float plane, sep;
            if (sb > sa + 1e-4f)
            {
                axis = axisB;
                plane = planeB;
                sep = sb;
                normal = axisB;
            }
            else
            {
                axis = axisA;
                plane = planeA;
                sep = sa;
                normal = -axisA;
            }
            // The point lies on the reference face, in the middle of the overlap of both shapes along it.
            Vector2 t = new Vector2(-axis.y, axis.x);
            float a0 = float.PositiveInfinity, a1 = float.NegativeInfinity, b0 = a0, b1 = a1;
            for (int i = 0; i < a.Count; i++)
            {
                float x = Dot(t, a.V[i]);
                a0 = System.MathF.Min(a0, x);
                a1 = System.MathF.Max(a1, x);
            }
            for (int i = 0; i < b.Count; i++)
            {
                float x = Dot(t, b.V[i]);
                b0 = System.MathF.Min(b0, x);
                b1 = System.MathF.Max(b1, x);
            }
            float m = (System.MathF.Max(a0, b0) + System.MathF.Min(a1, b1)) * 0.5f;
            point = axis * plane + t * m;
            return sep - a.R - b.R;
        }

        // Ray from p along the unit direction d against the shape. A ray starting inside hits at
        // distance 0 with normal -d (inside = true).
        public static bool RayCast(Shape2D s, Vector2 p, Vector2 d, float maxDistance, out float distance, out Vector2 normal, out bool inside)
        {
            distance = 0;
            normal = -d;
            inside = false;
            if (s.Count == 0)
                return false;
            if (SignedDistance(s, p, out _, out _) <= s.R)
            {
                inside = true;
                return true;
            }
            float best = float.PositiveInfinity;
            float r = s.R;
            if (s.Count >= 2)
            {
                for (int i = 0; i < s.Count; i++)
                {
                    Vector2 n = EdgeNormal(s, i);
                    float denom = Dot(n, d);
                    if (denom >= -1e-9f)
                        continue;
                    Vector2 a = s.V[i] + n * r;
                    Vector2 e = s.V[(i + 1) % s.Count] - s.V[i];
                    float t = Dot(n, a - p) / denom;
                    if (t < 0 || t >= best)
                        continue;
                    float u = Dot(p + d * t - a, e) / Dot(e, e);
                    if (u < -1e-6f || u > 1 + 1e-6f)
                        continue;
                    best = t;
                    normal = n;
                }
            }
            if (r > 0)
            {
                for (int i = 0; i < s.Count; i++)
                {
                    Vector2 m = p - s.V[i];
                    float b = Dot(m, d);
                    float c = Dot(m, m) - r * r;
                    float disc = b * b - c;
                    if (disc < 0)
                        continue;
                    float t = -b - System.MathF.Sqrt(disc);
                    if (t < 0 || t >= best)
                        continue;
                    best = t;
                    normal = (p + d * t - s.V[i]) / r;
                }
            }
            if (best > maxDistance)
                return false;
            distance = best;
            return true;
        }

        static readonly List<Vector2> s_points = new List<Vector2>();

        // The shape swept by 'cast' (placed with its reference point at the origin) meets 'b' where the
        // origin's ray meets this Minkowski difference.
        public static void Minkowski(Shape2D cast, Vector2 origin, Shape2D b, Shape2D into)
        {
            into.Clear();
            if (cast.Count == 1)
            {
                Vector2 shift = cast.V[0] - origin;
                for (int i = 0; i < b.Count; i++)
                    into.Add(b.V[i] - shift);
            }
            else
            {
                s_points.Clear();
                for (int i = 0; i < cast.Count; i++)
                    for (int j = 0; j < b.Count; j++)
                        s_points.Add(b.V[j] - (cast.V[i] - origin));
                Hull(s_points, into);
            }
            into.R = cast.R + b.R;
            into.UpdateBox();
        }

        // Point of the cast shape that touches along 'normal' once moved by 'move'.
        public static Vector2 SupportPoint(Shape2D cast, Vector2 normal, Vector2 move)
        {
            float min = float.PositiveInfinity;
            for (int i = 0; i < cast.Count; i++)
                min = System.MathF.Min(min, Dot(normal, cast.V[i]));
            Vector2 sum = Vector2.zero;
            int count = 0;
            for (int i = 0; i < cast.Count; i++)
            {
                if (Dot(normal, cast.V[i]) <= min + 1e-4f)
                {
                    sum += cast.V[i];
                    count++;
                }
            }
            return sum / count + move - normal * cast.R;
        }
    }
}
