// Stand-in for DOTween's Tween/Tweener and their setting extensions (no DOTween here): a tween runs from a start value
// (taken at its first step) to an end value over its duration, eased by OutQuad or by a set AnimationCurve.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool active = true;
        internal bool linearByDefault;
        internal AnimationCurve easeCurve;

        private bool _started;

        /// <summary>Takes the start values; called once, at the tween's first step.</summary>
        protected abstract void Startup();

        /// <summary>Applies the eased progress (0 = start, 1 = end; curves may go beyond).</summary>
        protected abstract void Apply(float progress);

        internal bool IsTargetDestroyed
        {
            get { return (object)target != null && target == null; }
        }

        internal void Step(float deltaTime)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            elapsed += deltaTime;
            float t = duration <= 0 ? 1f : Math.Min(1f, elapsed / duration);
            Apply(Ease(t));
            if (t >= 1f)
                active = false;
        }

        private float Ease(float t)
        {
            if (easeCurve != null)
            {
                Keyframe[] keys = easeCurve.keys;
                float end = keys != null && keys.Length > 0 ? keys[keys.Length - 1].time : 1f;
                return easeCurve.Evaluate(t * end);
            }
            if (linearByDefault)
                return t;
            return t * (2f - t); // OutQuad, DOTween's default ease
        }
    }

    /// <summary>A tween of one value, given by start and apply functions.</summary>
    public class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
            _apply = apply;
            DOTween.Add(this);
        }

        protected override void Startup()
        {
            if (_startup != null)
                _startup();
        }

        protected override void Apply(float progress)
        {
            _apply(progress);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }
    }
}
