/*
 * Floats a "+amount" text up 6 units over one second from a given or default spawn point. It fades
 * out during the last 0.35 s and is recycled to the ObjectPool when the rise ends.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EarnProxy : MonoBehaviour
{
    private Vector3 SpawnPos = new Vector3(81.5f, 12.3f, -9.7f);
    private TextMeshPro txtEarn;
    private float MOVE_TIME = 1;
    private float END_HEIGH = 6f;

    private void Awake()
    {
        txtEarn = GetComponent<TextMeshPro>();
    }

    public void SetData(BigNumber num, Vector3 pos)
    {
        // Resets the text to opaque white, because a pooled instance keeps the alpha of 0 left by
        // its last fade.
        txtEarn.color = ToolMgr.HexToColor("FFFFFF");
        txtEarn.text = string.Format("+{0}", num.ToString());
        transform.position = pos;
        MoveAndFade();
    }

    public void SetData(BigNumber num)
    {
        SetData(num, SpawnPos);
    }

    private void MoveAndFade()
    {
        float originHeigh = transform.position.y;
        transform.DOMoveY(END_HEIGH + originHeigh, MOVE_TIME).OnComplete(() => { Singleton<ObjectPool>.Instance.Recycle(gameObject); });
        StartCoroutine(CoFade());
    }

    private IEnumerator CoFade()
    {
        float waitTime = 0.65f;
        yield return new WaitForSeconds(waitTime);
        // The fade lasts 1 - 0.65 = 0.35 s, so it ends together with the rise.
        txtEarn.DOFade(0f, MOVE_TIME - waitTime);
    }
}
