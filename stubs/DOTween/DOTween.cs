// Stand-in for DOTween's DOTween class (no DOTween here): keeps the running tweens and advances them once per frame
// in UnityEngine.Engine.LateFrame by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            Subscribe();
        }

        /// <summary>A tween of no object: calls setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, null, p => setter(startValue + (endValue - startValue) * p));
        }

        /// <summary>Called by Engine.Reset: drops every running tween.</summary>
        internal static void ResetAll()
        {
            _tweens.Clear();
            ShortcutExtensions.ResetRandom();
            Subscribe();
        }

        internal static void Add(Tween t)
        {
            _tweens.Add(t);
        }

        private static void Subscribe()
        {
            Engine.LateFrame -= Update;
            Engine.LateFrame += Update;
        }

        private static void Update()
        {
            // tweens started by a callback during this update wait for the next frame
            Tween[] running = _tweens.ToArray();
            foreach (Tween t in running)
            {
                if (!t.active)
                    continue;
                if (t.IsTargetDestroyed)
                {
                    t.active = false;
                    continue;
                }
                t.Step(Time.deltaTime);
            }
            _tweens.RemoveAll(t => !t.active);
        }
    }
}
