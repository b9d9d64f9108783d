// Stand-in for UnityEngine.Renderer (Unity engine, not on this machine): base of the renderers, with its own
// enabled flag and material. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial => m_Material;

        // Unity hands out a private copy when `material` is read; the scripts only assign it.
        public Material material
        {
            set { m_Material = value; }
        }
    }
}
