// Stand-in for DOTween's Tween/Tweener and its TweenSettingsExtensions/TweenExtensions (DG.Tweening):
// a tween eases from the value read on its first update to the end value over its duration (times
// timeScale), then sets the end value, runs OnComplete and dies; one whose target was destroyed is killed.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        internal UnityEngine.Object target;
        internal bool hasTarget, active = true, playing = true;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        Action<float> apply;

        internal void Step(float dt)
        {
            if (!active || !playing) return;
            if (hasTarget && target == null) { active = false; return; }
            if (apply == null) apply = begin();
            elapsed += dt * timeScale;
            if (elapsed < duration) apply(Evaluate(ease, elapsed / duration));
            else Complete();
        }

        internal void Complete()
        {
            if (apply == null) apply = begin();
            apply(1f);
            active = false;
            onComplete?.Invoke();
        }

        /// <summary>DOTween's ease curves over x in 0..1.</summary>
        internal static float Evaluate(Ease e, float x)
        {
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * x) - 1f);
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return 1f - (1f - x) * (1f - x);
                case Ease.InOutQuad: return x < 0.5f ? 2f * x * x : 1f - 2f * (1f - x) * (1f - x);
                case Ease.OutCubic: return 1f - MathF.Pow(1f - x, 3f);
                case Ease.InQuart: return x * x * x * x;
                case Ease.InOutQuart: return x < 0.5f ? 8f * MathF.Pow(x, 4f) : 1f - 8f * MathF.Pow(1f - x, 4f);
                default: return x;
            }
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class TweenerCore : Tweener { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is (or, with complete, sets its end value and runs OnComplete). Null or dead: nothing.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Complete(); else t.active = false;
        }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
    }
}
