// Stand-in for UnityEngine.AudioSource (Unity engine, not on this machine): keeps its clip and loop flag;
// this machine plays no sound, so Play records the clip's name through the host ("Sound <clip>"); without
// a clip nothing plays.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private bool m_Loop;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public void Play()
        {
            if (m_Clip != null)
                Host.Record("Sound " + m_Clip.name);
        }
    }
}
