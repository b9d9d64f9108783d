// Stand-in for TMPro.TMP_Text (TextMesh Pro package, not on this machine): base of the TextMesh Pro labels,
// holding its string (colour is Graphic's); the host lists it through Host.Texts.
namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        [UnityEngine.SerializeField]
        protected string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
