// Stand-in for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions), its Material DOColor and
// DOTween Pro's TMP_Text DOFade: each tween reads the value on its first update and writes the engine
// object's own value every frame. Rotations ease euler angles (Fast: each axis the short way round).
// The snapping flag (always false in the game) is not applied.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Move(target, false, endValue, duration);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) => MoveAxis(target, false, 1, endValue, duration);
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration) => MoveAxis(target, false, 2, endValue, duration);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) => Move(target, true, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) => MoveAxis(target, true, 0, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => MoveAxis(target, true, 1, endValue, duration);
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) => MoveAxis(target, true, 2, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, false, () => endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, true, () => endValue, duration, mode);

        /// <summary>Turns the transform to face towards (the end rotation is worked out when the tween starts).</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint)
            => Rotate(target, false, () => Quaternion.LookRotation(towards - target.position).eulerAngles, duration, RotateMode.Fast);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Add(target, duration, () => { Vector3 s = target.localScale; return f => target.localScale = Vector3.Lerp(s, endValue, f); });

        /// <summary>Moves at constant speed from the current position through the points: straight lines, or a Catmull-Rom curve sampled resolution times a segment.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
            => DOTween.Add(target, duration, () =>
            {
                var wp = new List<Vector3> { target.position };
                wp.AddRange(path);
                List<Vector3> pts = pathType == PathType.Linear ? wp : CatmullRom(wp, Math.Max(1, resolution));
                var len = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++) len[i] = len[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                return f => target.position = AtDistance(pts, len, f * len[len.Length - 1]);
            });

        static Tweener Move(Transform t, bool local, Vector3 end, float d) => DOTween.Add(t, d, () =>
        {
            Vector3 s = local ? t.localPosition : t.position;
            return f => { Vector3 v = Vector3.Lerp(s, end, f); if (local) t.localPosition = v; else t.position = v; };
        });

        // Only the one axis changes; the others keep whatever they are at each frame.
        static Tweener MoveAxis(Transform t, bool local, int axis, float end, float d) => DOTween.Add(t, d, () =>
        {
            Vector3 p = local ? t.localPosition : t.position;
            float s = axis == 0 ? p.x : axis == 1 ? p.y : p.z;
            return f =>
            {
                Vector3 v = local ? t.localPosition : t.position;
                float x = s + (end - s) * f;
                if (axis == 0) v.x = x; else if (axis == 1) v.y = x; else v.z = x;
                if (local) t.localPosition = v; else t.position = v;
            };
        });

        static Tweener Rotate(Transform t, bool local, Func<Vector3> end, float d, RotateMode mode) => DOTween.Add(t, d, () =>
        {
            Vector3 s = local ? t.localEulerAngles : t.eulerAngles, c = end() - s;
            if (mode == RotateMode.Fast) c = new Vector3(Short(c.x), Short(c.y), Short(c.z));
            return f => { Vector3 v = s + c * f; if (local) t.localEulerAngles = v; else t.eulerAngles = v; };
        });

        static float Short(float a) { a %= 360f; return a > 180f ? a - 360f : a < -180f ? a + 360f : a; }

        static List<Vector3> CatmullRom(List<Vector3> w, int res)
        {
            var pts = new List<Vector3>();
            int n = w.Count;
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 p0 = w[Math.Max(i - 1, 0)], p1 = w[i], p2 = w[i + 1], p3 = w[Math.Min(i + 2, n - 1)];
                for (int k = 0; k < res; k++)
                {
                    float u = (float)k / res;
                    pts.Add(p1 + ((p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + ((p1 - p2) * 3f + p3 - p0) * (u * u * u)) * 0.5f);
                }
            }
            pts.Add(w[n - 1]);
            return pts;
        }

        static Vector3 AtDistance(List<Vector3> pts, float[] len, float dst)
        {
            for (int i = 1; i < pts.Count; i++)
                if (dst <= len[i] && len[i] > len[i - 1]) return Vector3.Lerp(pts[i - 1], pts[i], (dst - len[i - 1]) / (len[i] - len[i - 1]));
            return pts[pts.Count - 1];
        }
    }

    public static class ShortcutExtensionsMaterial
    {
        /// <summary>Tweens the named colour property of the material (every renderer sharing it changes too).</summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
            => DOTween.Add(target, duration, () =>
            {
                Color s = target.GetColor(property);
                return f => target.SetColor(property, new Color(s.r + (endValue.r - s.r) * f, s.g + (endValue.g - s.g) * f, s.b + (endValue.b - s.b) * f, s.a + (endValue.a - s.a) * f));
            });
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration) => DOTweenModuleUI.Fade(target, endValue, duration);
    }
}
