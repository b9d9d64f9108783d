// Stand-in for UnityEngine.UI.ScrollRect (Unity engine, not on this machine): keeps the vertical scroll
// position (0 bottom .. 1 top); nothing scrolls on screen.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        private float m_VerticalNormalizedPosition = 1f;

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Math.Clamp(value, 0f, 1f); }
        }
    }
}
