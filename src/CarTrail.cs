/*
 * Manages the trail renderers on a pooled object's children. It shows them from a clean state and
 * ties their lifetime to a speed factor. It returns the object to the ObjectPool either at once on
 * a station change, or after a delay that lets the trails fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarTrail : MonoBehaviour
{
    private List<TrailRenderer> trailList = new List<TrailRenderer>();
    public float delayTime = 1.5f;
    public float originTime = 1.5f;
    public float waitTime = 0f;
    public float DEFAULT_TIME = 1.5f;
    public bool isWait = false;

    private void Awake()
    {
        // Both delays start at originTime, and only delayTime follows SetTrailTime afterwards.
        delayTime = originTime;
        waitTime = originTime;
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            TrailRenderer tr = transform.GetChild(i).GetComponent<TrailRenderer>();
            trailList.Add(tr);
        }
    }

    public void ShowTrail()
    {
        foreach (var item in trailList)
        {
            // Clearing before SetActive drops points left from the last pooled use, so no streak
            // jumps in from the old position.
            item.Clear();
        }
        gameObject.SetActive(true);
    }

    public void ClearTrail(bool isStationChange)
    {
        if (isStationChange)
            ClearTrail();
        // The reparent happens even when the object is inactive; recycling is then skipped.
        transform.SetParent(Singleton<ObjectPool>.Instance.PoolTrans);
        if (gameObject.activeSelf)
        {
            if (isStationChange)
            {
                Singleton<ObjectPool>.Instance.Recycle(gameObject, false);
            }
            else
            {
                StartCoroutine(CoDelay());
            }
        }
    }

    IEnumerator CoDelay()
    {
        // With isWait set, the fixed waitTime applies and the speed-scaled delayTime is ignored.
        if (isWait)
        {
            yield return new WaitForSeconds(waitTime);
        }
        else
        {
            yield return new WaitForSeconds(delayTime);
        }
        ClearTrail();
        Singleton<ObjectPool>.Instance.Recycle(gameObject, false);
    }

    public void SetTrailTime(float speedTime)
    {
        // For example, originTime 1.5 and speedTime 2 give 0.75 s, so the trails and the recycle
        // delay match; speedTime must not be 0.
        float time = originTime / speedTime;
        this.delayTime = time;
        foreach (var item in trailList)
        {
            item.time = time;
        }
    }

    private void ClearTrail()
    {
        foreach (var item in trailList)
        {
            item.Clear();
        }
    }
}
