// Stand-in for UnityEngine.MeshFilter (Unity engine, not on this machine): holds the mesh a model shows.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }
}
