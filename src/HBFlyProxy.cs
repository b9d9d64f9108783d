/*
 * One flying reward icon. Init binds a config and a mode and registers the tap and HideFlyHB
 * listeners; Spawn places the icon and moves it out to a random nearby point. Auto icons then fly
 * to the target through Collect. Manual icons wait for a tap that opens HBMgr's window, and vanish
 * after 15 seconds if left alone. Clear shrinks and hides the icon and removes its listeners.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HBFlyProxy : MonoBehaviour
{
    Image imgCoin;
    EventTrigger et;

    float spawnTime;
    float totalTime;

    Vector3 spawnPos;
    Vector3 flyPos;
    Vector3 targetPos;
    Tweener tweener;
    float speed = 4f;

    bool canCollect;
    int gain;
    bool auto;
    float curTime;
    const float maxTime = 15f;

    int rewardID;
    HBConfig hbConfig;
    bool pause;

    public void Init(HBConfig _config, bool _auto = false, string _iconStr = "money")
    {
        hbConfig = _config;
        // rewardID keeps the config's sourceId so the config can be fetched again after CallBack
        // drops it. A null config gives 0, which disables that refetch.
        rewardID = hbConfig != null ? hbConfig.sourceId : 0;
        auto = _auto;
        imgCoin = Util.GetChildControl<Image>(gameObject, "et/icon");
        et = Util.GetChildControl<EventTrigger>(gameObject, "et");

        et.gameObject.SetActive(false);

        canCollect = false;
        InitMsg();

        gameObject.SetActive(true);

        curTime = 0;
        pause = false;
    }

    public void Clear()
    {
        tweener?.Kill();

        et.transform.DOScale(Vector3.zero, 0.25f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        // Listeners are removed at once, while deactivation waits for the 0.25 s shrink.
        ClearMsg();
    }

    void InitMsg()
    {
        Util.AddListener(et, EventTriggerType.PointerUp, OnPointerUp);
        Send.RegisterMsg(SendType.HideFlyHB, HideFlyHB);
    }

    void ClearMsg()
    {
        Util.RemoveListener(et, EventTriggerType.PointerUp, OnPointerUp);
        Send.UnregisterMsg(SendType.HideFlyHB, HideFlyHB);
    }

    void HideFlyHB(params object[] objs)
    {
        bool isActive = (bool)objs[0];

        et.gameObject.SetActive(isActive);
    }

    void OnPointerUp(BaseEventData data)
    {
        // pause stops the 15 s timeout while the reward window is open; CallBack clears it.
        pause = true;
        if(hbConfig == null && rewardID != 0)
        {
            hbConfig = Singleton<NORTETECMgr>.Instance.GetHBConfig(rewardID);
        }

        // A config without a positive value has nothing to offer, so the icon just disappears.
        if (hbConfig != null && hbConfig.value > 0)
        {
            HBMgr.Instance.ShowWindow(hbConfig, CallBack);
        }
        else
        {
            Clear();
        }
    }

    void CallBack(bool success)
    {
        pause = false;
        if (success)
        {
            Clear();
        }
        else
        {
            // On failure the config is dropped, except for offline-source rewards, so the next tap
            // refetches it by rewardID.
            if(hbConfig.sourceId != (int)HBSourceType.OfflineHB)
            {
                hbConfig = null;
            }
        }
    }

    public void Spawn(
        int _gain,
        Vector3 _spawnPos,
        Vector3 _targetPos,
        float _radius,
        float _spawnTime,
        float _totalTime,
        float size = 1f,
        bool animFly = false
    )
    {
        gain = _gain;

        transform.position = _spawnPos;

        spawnPos = _spawnPos;
        targetPos = _targetPos;
        spawnTime = _spawnTime;
        totalTime = _totalTime;
        transform.localScale = Vector3.one * size;

        // The outward point is computed from a point _radius above the spawn, the spawn itself and
        // a random value from 0 to 360.
        flyPos = ToolMgr.GetRotPos(
                spawnPos + new Vector3(0, _radius, 0),
                spawnPos,
                ToolMgr.RangeWithMax(0, 360),
                false
            );

        et.transform.localScale = Vector3.zero;
        et.gameObject.SetActive(true);
        et.transform.DOScale(Vector3.one, 0.25f);
        if(auto)
        {
            if (animFly)
            {
                // Duration is distance over speed 4, so a 0.75 move takes 0.1875 s.
                tweener = transform.DOMove(flyPos, Vector3.Distance(spawnPos, flyPos) / speed, false)
                .OnComplete(() =>
                {
                    Collect();
                });
            }
            else
            {
                Collect();
            }
        }
        else
        {
            tweener = transform.DOMove(flyPos, Vector3.Distance(spawnPos, flyPos) / speed, false)
                .OnComplete(() =>
                {
                    canCollect = true;
                });
        }
    }

    public void Collect()
    {
        // A manual icon becomes collectable only after its outward move finishes; auto icons skip
        // that check.
        if (canCollect || auto)
        {
            canCollect = false;

            tweener?.Kill();
            tweener = transform.DOMove(
                    targetPos,
                    Vector3.Distance(transform.position, targetPos) / speed,
                    false
                )
                .OnComplete(() =>
                {
                    Clear();
                    // The reward is counted and GetHB sent only when the icon reaches the target,
                    // after the vibration at flight start.
                    Singleton<NORTETECMgr>.Instance.ChangeCurHBCount(gain);
                    Send.SendMsg(SendType.GetHB, gain);
                });
            Singleton<SettingsMgr>.Instance.PlayVibrate(HapticTypes.LightImpact);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The timer runs only for manual icons that have landed and are not paused; Collect
        // clearing canCollect also stops it.
        if (canCollect && !auto && !pause)
        {
            curTime += Time.deltaTime;
            if (curTime >= maxTime)
            {
                curTime = 0;
                canCollect = false;
                Clear();
            }
        }
    }
}
