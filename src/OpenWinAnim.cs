/*
 * Plays an opening animation each time the object is enabled: the CanvasGroup fades in, then the
 * listed children pop from zero scale to full size one after another, and IsComplete becomes true
 * after the last one. Disabling clears the flag and kills the running tweens, so the next enable
 * starts again from zero alpha and zero scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class OpenWinAnim : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> winGos = new List<GameObject>();

    private CanvasGroup canvasGroup;

    private List<Tweener> openTW = new List<Tweener>();

    private Tweener fadeTW;

    private bool isComplete = false;

    private float animTime = 0.2f;

    public bool IsComplete { get { return isComplete; } set { isComplete = value; } }

    private void Awake()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        isComplete = false;
        Refresh();
    }

    private void OnDisable()
    {
        isComplete = false;
        StopAnim();
    }

    private void Refresh()
    {
        canvasGroup.alpha = 0;
        foreach (var go in winGos)
        {
            go.SetActive(false);
            go.transform.localScale = Vector3.zero;
        }
        float bgTime = 0.2f;
        // ShowAnim runs only when the fade completes; a fade killed in OnDisable does not reach
        // it.
        fadeTW = canvasGroup.DOFade(1.0f, bgTime).SetEase(Ease.InQuart).OnComplete(ShowAnim);
    }

    private void ShowAnim()
    {
        // Coroutines cannot be started on an inactive object, so the sequence is skipped if the
        // object was deactivated by then.
        if (!this.gameObject.activeInHierarchy)
            return;
        StartCoroutine(CoOpenAnim());
    }

    private void StopAnim()
    {
        // The fade is killed too, so a stale fade cannot start a second open animation.
        fadeTW.Kill();
        foreach (var tw in openTW)
        {
            tw.Kill();
        }
    }

    private IEnumerator CoOpenAnim() {
        openTW.Clear();
        var wait = new WaitForSeconds(animTime);

        for (int i = 0; i < winGos.Count; i++)
        {
            winGos[i].SetActive(true);
            Tweener tw = winGos[i].transform.DOScale(1.0f, animTime);
            openTW.Add(tw);
            // Each child starts animTime after the previous one: with three children and 0.2 s
            // they start at 0, 0.2 and 0.4 s, and IsComplete is set after the final wait at 0.6 s.
            yield return wait;
        }
        isComplete = true;
    }
}
