// Stand-in for DOTween's shortcut extensions on Transform/RectTransform (no DOTween here): tweens that move their target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // one generator for all shakes, so runs are repeatable
        private static System.Random _random = new System.Random(0);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration,
                () => start = target.position,
                p => target.position = start + (endValue - start) * p);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            return new Tweener(target, duration,
                () => start = target.rotation,
                p => target.rotation = SlerpUnclamped(start, endValue, p));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = Vector2.zero;
            return new Tweener(target, duration,
                () => start = target.anchoredPosition,
                p => target.anchoredPosition = start + (endValue - start) * p);
        }

        /// <summary>
        /// Moves the target through about vibrato * duration random points around its start position (each axis scaled
        /// by strength, fading to zero when fadeOut), and puts it back exactly on the start at the end.
        /// randomness (0..180 degrees) is how far each point may turn away from straight back through the start.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            Tweener tween = new Tweener(target, duration,
                () =>
                {
                    start = target.position;
                    points = ShakePoints(strength, vibrato, duration, randomness, fadeOut);
                },
                p =>
                {
                    int segments = points.Length - 1;
                    Vector3 offset = Vector3.zero;
                    if (p > 0f && p < 1f)
                    {
                        float s = p * segments;
                        int i = Math.Min((int)s, segments - 1);
                        offset = points[i] + (points[i + 1] - points[i]) * (s - i);
                    }
                    target.position = Snap(start + offset, snapping);
                });
            tween.linearByDefault = true;
            return tween;
        }

        /// <summary>
        /// Not a DOTween member: it restarts the shake generator from seed 0, so the shakes that
        /// follow pick the same points as after start-up.
        /// </summary>
        internal static void ResetRandom()
        {
            _random = new System.Random(0);
        }

        private static Vector3[] ShakePoints(Vector3 strength, int vibrato, float duration, float randomness, bool fadeOut)
        {
            int segments = Math.Max(2, (int)(vibrato * duration));
            float turn = Math.Clamp(randomness / 180f, 0f, 1f);
            var points = new Vector3[segments + 1]; // first and last stay zero (the start)
            Vector3 dir = RandomDirection();
            for (int i = 1; i < segments; i++)
            {
                if (i > 1)
                    dir = Normalize(dir * (turn - 1f) + RandomDirection() * turn);
                float fade = fadeOut ? (float)(segments - i) / (segments - 1) : 1f;
                points[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * fade;
            }
            return points;
        }

        private static Vector3 RandomDirection()
        {
            while (true)
            {
                var v = new Vector3((float)(_random.NextDouble() * 2 - 1), (float)(_random.NextDouble() * 2 - 1),
                    (float)(_random.NextDouble() * 2 - 1));
                float len = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
                if (len > 0.01f && len <= 1f)
                    return v * (1f / len);
            }
        }

        private static Vector3 Normalize(Vector3 v)
        {
            float len = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return len > 1e-5f ? v * (1f / len) : RandomDirection();
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        private static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f)
            {
                dot = -dot;
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            float wa, wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                double angle = Math.Acos(Math.Min(1.0, dot));
                double sin = Math.Sin(angle);
                wa = (float)(Math.Sin((1 - t) * angle) / sin);
                wb = (float)(Math.Sin(t * angle) / sin);
            }
            var q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
            float len = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return len > 1e-6f ? new Quaternion(q.x / len, q.y / len, q.z / len, q.w / len) : b;
        }
    }
}
