// Stand-in for UnityEngine.UI.Button (Unity engine, not on this machine): onClick and the interactable flag;
// the host (Host.Click) invokes onClick when the button is active, enabled and interactable.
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

        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private Graphic m_TargetGraphic;
        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // The target graphic as an Image; by default the Image on the button's own object (Unity's editor
        // sets it so when the Button is added).
        public Image image
        {
            get { return (m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Image>()) as Image; }
            set { m_TargetGraphic = value; }
        }
    }
}
