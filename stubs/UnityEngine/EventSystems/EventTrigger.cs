// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity engine, not on this machine): a list of entries,
// each an event type and a callback; the host's pointer events (Host.Click/Tap) invoke the entries of their
// type in list order.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        // Made on first use and not copied by Instantiate: the entries hold runtime listeners only.
        [NonSerialized]
        private List<Entry> m_Delegates;

        public List<Entry> triggers => m_Delegates ??= new List<Entry>();
    }
}
