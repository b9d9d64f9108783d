// Stand-in for DOTween's Tweener and its TweenSettingsExtensions/TweenExtensions (DG.Tweening):
// a tween eases from the value read on its first update to the end value over its duration (times
// timeScale), then sets the end value, runs OnComplete and dies; one whose target was destroyed is killed.
using System;

namespace DG.Tweening
{
    public class Tweener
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
            if (elapsed < duration) { apply(Evaluate(ease, elapsed / duration)); return; }
            apply(1f);
            active = false;
            onComplete?.Invoke();
        }

        /// <summary>DOTween's ease curves over x in 0..1.</summary>
        static float Evaluate(Ease e, float x)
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

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease) { t.ease = ease; return t; }
        public static Tweener OnComplete(this Tweener t, TweenCallback action) { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is (the game never asks for complete).</summary>
        public static void Kill(this Tweener t, bool complete = false) { if (t != null) t.active = false; }
        public static void Pause(this Tweener t) => t.playing = false;
        public static void Play(this Tweener t) => t.playing = true;
    }
}
