/*
 * Floating "+gain" label. Awake caches the child Text and Image. Show places the object and
 * restores it with Reset, then raises it one unit over one second. It then fades both graphics
 * over another second and deactivates itself.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

public class FXHBProxy : MonoBehaviour
{
    Text txtHB;
    Image imgHB;

    void Awake()
    {
        txtHB = Util.GetChildControl<Text>(gameObject, "Text");
        imgHB = Util.GetChildControl<Image>(gameObject, "Image");
    }

    // Start is called before the first frame update
    void Start() { }

    private void OnEnable()
    {
    }

    // Update is called once per frame
    void Update() { }

    /// <summary>
    /// Restores white colours, unit scale and active state, which undoes the fade and deactivation
    /// from the previous Show so the same object can be shown again.
    /// </summary>
    void Reset()
    {
        txtHB.color = Color.white;
        imgHB.color = Color.white;

        transform.localScale = Vector3.one;

        gameObject.SetActive(true);
    }

    public void Show(Vector3 pos, int gain)
    {
        transform.position = pos;

        Reset();

        txtHB.text = "+" + gain;

        transform
            .DOMoveY(transform.position.y + 1f, 1f)
            .OnComplete(() =>
            {
                txtHB.DOFade(0f, 1f);
                imgHB.DOFade(0f, 1f)
                    .OnComplete(() =>
                    {
                        gameObject.SetActive(false);
                    });
            });
    }
}
