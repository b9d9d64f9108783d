// Stand-in for UnityEngine.UI.Text (Unity engine, not on this machine): a UI label holding its string
// (null is kept as "", as in Unity); the host lists it through Host.Texts.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField]
        protected string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
