/*
 * Shows a clickable gold pickup on a timer when station money is enabled in the current JSON
 * config. The pickup flies along an upward curve from a balloon transform to a fixed point, then
 * pays out when clicked. OnUpdate is meant to run each frame and adds up time while nothing is
 * shown; once the configured frequency is reached it sets isShow and calls SetActiveShow. Click
 * hides the root, resets the timer, adds the fly amount times the configured multiplier, and
 * spawns particle and floating-text feedback. isShow and curTime are shared by all three methods,
 * so the timer stays frozen from the pickup's appearance until it is clicked.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityRandom = UnityEngine.Random;
using MoreMountains.NiceVibrations;

public class ClickGold
{
    DG.Tweening.Tweener moveTW;
    GameObject itemGO;
    GameObject rootGO;
    GameObject effectGO;
    BoxCollider boxCollider;

    float heightOffset = 50;

    private Vector3 txtSpawnPos = new Vector3(81.47f, 18.9f, 17.34f);
    private Vector3 rootPos = new Vector3(81.47f, 14.9f, 17.34f);

    /// <summary>
    /// Set while the pickup is flying or waiting to be clicked. OnUpdate stops counting until Click
    /// or a failed SetActiveShow clears it.
    /// </summary>
    bool isShow = false;
    float curTime = 0;

    public ClickGold(GameObject _itemGO)
    {
        itemGO = _itemGO;
        rootGO = Util.GetChildControl<Transform>(itemGO, "Root").gameObject;
        effectGO = Util.GetChildControl<Transform>(itemGO, "Root/effect").gameObject;
        boxCollider = Util.GetChildControl<BoxCollider>(itemGO, "Root/New_01");

        // The pickup starts hidden and stays hidden until the first time the timer runs out.
        Util.SetActiveExten(rootGO, false);
    }

    public void OnUpdate()
    {
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.station_money_enabled)
        {
            return;
        }

        if (isShow)
        {
            return;
        }

        curTime += Time.deltaTime;

        // Example: with a frequency of 30, about 30 seconds of accumulated deltaTime pass before a
        // pickup appears, and curTime restarts from zero after each appearance.
        if (curTime >= Singleton<JsonMgr>.Instance.CurJsonInfo.station_money_frequency)
        {
            isShow = true;
            curTime = 0;

            SetActiveShow();
        }
    }
    public void Click()
    {
        Util.SetActiveExten(rootGO, false);

        isShow = false;
        curTime = 0;

        var gold = Singleton<BonusMgr>.Instance.GetFlyNum();
        // Times scales gold in place, so the multiplier is applied to the value returned by
        // GetFlyNum.
        gold.Times(Singleton<JsonMgr>.Instance.CurJsonInfo.station_money_multiplier);

        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.coinMore, txtSpawnPos + new Vector3(0, 0, -5));

        Singleton<CurrencyMgr>.Instance.AddGold(gold, GoldType.Gold);

        var go = Singleton<ObjectPool>.Instance.Get("Env", "txtEarn");
        var earnProxy = go.GetComponent<EarnProxy>();
        earnProxy.SetData(gold, txtSpawnPos);
    }
    void SetActiveShow()
    {
        Transform balloonTr = Singleton<RefitViews>.Instance.GetBalloonTrans();
        // Without a balloon there is no start point, so this showing is dropped and the timer
        // restarts a full cycle.
        if (balloonTr == null)
        {
            isShow = false;
            curTime = 0;
            return;
        }

        if (moveTW != null)
            moveTW.Kill();

        // The collider and effect stay off during the flight so the pickup can't be clicked
        // mid-path. The tween's OnComplete turns them back on.
        boxCollider.enabled = false;
        effectGO.SetActive(false);

        float segmentNum = 10;

        rootGO.transform.position = balloonTr.transform.position;
        Util.SetActiveExten(rootGO, true);

        Vector3 startPos = rootGO.transform.position;
        Vector3 endPos = rootPos;
        // The control point sits midway, raised by heightOffset (50), which arcs the path upward.
        Vector3 controlPos = (endPos + startPos) / 2 + new Vector3(0, heightOffset);

        // Samples the curve into points; DOPath with PathType.Linear then moves through them in
        // straight segments over 1 second.
        Vector3[] paths = ToolMgr.Bezier(startPos, controlPos, endPos, segmentNum).ToArray();

        moveTW = rootGO.transform.DOPath(paths, 1, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(()=> {
            boxCollider.enabled = true;
            effectGO.SetActive(true);
        });
    }
}
