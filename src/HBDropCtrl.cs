/*
 * Spawns floating red packet drops into fixed slots. Init records one slot per child of the given
 * object and reads the cooldown from native. Each frame, while fewer drops are live than there are
 * slots, a timer counts up to the cooldown, then rereads the cooldown and spawns into the first
 * empty slot. A drop leaves through the RemoveHBDrop message or Remove, which frees both its list
 * entry and its slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HBDropCtrl : SingletonMonoBehavior<HBDropCtrl>
{
    List<HBDropPos> hbDropPosList = new List<HBDropPos>();

    GameObject go;

    private List<HBDropProxy> dropList = new List<HBDropProxy>();

    /// <summary>
    /// Seconds between spawns. The value is 30 until Init replaces it with the native cooldown.
    /// </summary>
    private long coolDownTime = 30;
    private float curTime;


    public void Init(GameObject _go)
    {
        go = _go;

        coolDownTime = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.DropHB);

        foreach (Transform child in go.transform)
        {
            hbDropPosList.Add(new HBDropPos(child.gameObject));
        }
        InitMsg();
    }

    private void OnDestroy()
    {
        ClearMsg();
    }

    void InitMsg()
    {
        Send.RegisterMsg(SendType.RemoveHBDrop,RemoveHBDrop);
    }
    void ClearMsg()
    {
        Send.UnregisterMsg(SendType.RemoveHBDrop, RemoveHBDrop);
    }

    void RemoveHBDrop(object[] objs)
    {
        var hbDrop = (HBDropProxy)objs[0];
        Remove(hbDrop);
    }

    public void Update()
    {
        // The timer pauses while all slots are full, so after a removal it resumes from where it
        // stopped rather than from zero.
        if (CanSpawn())
        {
            curTime += UnityEngine.Time.deltaTime;
            if (curTime >= coolDownTime)
            {
                curTime = 0;
                // The cooldown is reread after each interval, so the next interval can differ from
                // this one.
                coolDownTime = Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.DropHB);
                SpawnHB();
            }
        }
    }

    bool CanSpawn()
    {
        // With no slots, 0 < 0 is false and nothing ever spawns.
        return dropList.Count < hbDropPosList.Count;
    }

    void SpawnHB()
    {
        HBDropPos spawnPos = null;

        // The first free slot in child order is used.
        for (int i = 0; i < hbDropPosList.Count; i++)
        {
            if (hbDropPosList[i].hbDrop == null)
            {
                spawnPos = hbDropPosList[i];
                break;
            }
        }

        if (spawnPos != null)
        {
            var hBConfig = Singleton<NORTETECMgr>.Instance.GetHBConfig(NORTETECMgr.REWARD_ID_FLOAT);
            // An empty configId means no packet is offered. The slot stays free, and the timer has
            // already restarted.
            if (!string.IsNullOrEmpty(hBConfig.configId))
            {
                var go = Singleton<ObjectPool>.Instance.Get("HB", "HBDrop", false);
                var hbDrop = Util.AddMissingComponent<HBDropProxy>(go);
                // The drop is parented under the slot with unit scale before Init, SetPos and Drop
                // run.
                hbDrop.transform.SetParent(spawnPos.go.transform);
                hbDrop.transform.localScale = Vector3.one;

                hbDrop.Init(hBConfig);
                hbDrop.SetPos();
                hbDrop.Drop();
                // The slot and the live list are updated together; CanSpawn and Remove rely on
                // this.
                spawnPos.hbDrop = hbDrop;
                dropList.Add(hbDrop);
            }
        }
    }

    /// <summary>
    /// Clears every slot holding this drop. A drop that is not listed leaves both lists unchanged.
    /// </summary>
    public void Remove(HBDropProxy _hbDrop)
    {
        dropList.Remove(_hbDrop);
        for (int i = 0; i < hbDropPosList.Count; i++)
        {
            if (hbDropPosList[i].hbDrop == _hbDrop)
            {
                hbDropPosList[i].hbDrop = null;
            }
        }
    }
}
