// Stand-in for UnityEngine.SpriteRenderer (Unity engine, not on this machine): a world sprite, keeping its
// tint colour (white by default).
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
