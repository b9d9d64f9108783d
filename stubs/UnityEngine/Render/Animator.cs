// Stand-in for UnityEngine.Animator (Unity engine, not on this machine): keeps the state last played, the
// playback speed and the bool/trigger parameters; no state machine runs and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        private float m_Speed = 1f;
        [SerializeField]
        private string m_State;
        // Made on first use and not copied by Instantiate: parameters are runtime values.
        [NonSerialized]
        private Dictionary<string, bool> m_Params;

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
        }

        public void SetBool(string name, bool value)
        {
            (m_Params ??= new Dictionary<string, bool>())[name] = value;
        }

        // A trigger stays set, as nothing here consumes it with a transition.
        public void SetTrigger(string name)
        {
            SetBool(name, true);
        }
    }
}
