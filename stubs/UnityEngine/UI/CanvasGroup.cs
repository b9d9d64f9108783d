// Stand-in for UnityEngine.CanvasGroup (Unity engine, not on this machine): keeps the group's alpha
// (kept within 0..1, as in Unity), faded by window-opening animations.
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Math.Clamp(value, 0f, 1f); }
        }
    }
}
