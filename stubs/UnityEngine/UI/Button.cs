// Stand-in for UnityEngine.UI.Button (Unity engine, not on this machine): onClick, and the Image on the
// button's own object; the host (Host.Click) invokes onClick when the button is active and enabled.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        // The target graphic, which Unity's editor sets to the Image on the button's own object.
        public Image image => GetComponent<Image>();
    }
}
