// Stand-in for DOTween's core (DG.Tweening, a tween engine not served by any package registry):
// DOTween.To, the delegate types and the enums the game names. Live tweens are advanced once a frame by
// a component on a "[DOTween]" GameObject kept across scene loads, as DOTween does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InOutSine, InQuad, OutQuad, InOutQuad, OutCubic, InQuart, InOutQuart }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum AxisConstraint { None }

    public static class DOTween
    {
        static DOTweenComponent host; // holds the live tweens; a destroyed one takes its tweens with it

        /// <summary>Tweens a float through a getter/setter pair (no target object).</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(null, duration, () => { float s = getter(); return f => setter(s + (endValue - s) * f); });
        }

        /// <summary>Starts a tween; begin runs on its first update, reads the start value and returns the setter of an eased 0..1 fraction.</summary>
        internal static Tweener Add(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            if (host == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                host = go.AddComponent<DOTweenComponent>();
            }
            var t = new Tweener { target = target, hasTarget = target != null, duration = duration, begin = begin };
            host.live.Add(t);
            return t;
        }
    }

    /// <summary>DOTween's updater: advances every live tween by the frame's scaled time.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tweener> live = new List<Tweener>();

        void Update()
        {
            foreach (Tweener t in live.ToArray())
            {
                try { t.Step(Time.deltaTime); }
                catch (Exception e) { t.active = false; Debug.LogError(e); }
            }
            live.RemoveAll(t => !t.active);
        }
    }
}
