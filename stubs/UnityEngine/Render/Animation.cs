// Stand-in for UnityEngine.Animation (Unity engine, not on this machine): the legacy clip player; Play
// starts its default clip, of which nothing is drawn.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        [SerializeField]
        private bool m_Playing;

        public bool Play()
        {
            m_Playing = true;
            return true;
        }
    }
}
