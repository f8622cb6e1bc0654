// Stand-in for DOTween's Tween/Tweener and their setting extensions (no DOTween here): a tween runs from a start value
// (taken at its first step) to an end value over its duration, eased by OutQuad or by a set AnimationCurve.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool isIndependentUpdate;
        internal bool active = true;
        internal bool linearByDefault;
        internal AnimationCurve easeCurve;
        internal TweenCallback onComplete;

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
                Complete();
        }

        internal void Kill(bool complete)
        {
            if (!active)
                return;
            if (complete)
            {
                if (!_started)
                {
                    _started = true;
                    Startup();
                }
                Apply(Ease(1f));
                Complete();
            }
            active = false;
        }

        private void Complete()
        {
            active = false;
            if (onComplete != null)
                onComplete();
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

        /// <summary>true: the tween advances by unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete = true it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }
    }
}
