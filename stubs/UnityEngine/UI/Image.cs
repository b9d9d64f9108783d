// Stand-in for UnityEngine.UI.Image (Unity engine, not on this machine): a UI picture holding its sprite and
// fill amount (kept within 0..1, as in Unity).
using System;

namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }

        // Sizes the rect to the sprite's pixels; the placeholder sprites have no pixels, so the rect keeps
        // its size (Unity likewise leaves it when there is no sprite).
        public void SetNativeSize()
        {
        }
    }
}
