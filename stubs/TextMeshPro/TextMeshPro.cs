// Stand-in for TMPro.TextMeshPro (TextMesh Pro package, not on this machine): a text label placed in the
// world (floating earnings, level and station labels).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
