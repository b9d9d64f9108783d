// Stand-in for UnityEngine.TrailRenderer (Unity engine, not on this machine): keeps how long a trail point
// lives (Unity's default 5 s); no points are recorded, so Clear has none to remove.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        [SerializeField]
        private float m_Time = 5f;

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public void Clear()
        {
        }
    }
}
