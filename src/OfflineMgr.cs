/*
 * Works out the gold earned while the game was closed and offers it through the collect window.
 * Init loads the last save timestamp, falling back to now, and every assignment to LastSaveTime
 * writes it back to LocalSave. StartBattle and the CheckOffline message compute the payout from
 * the elapsed hours. The CollectOffline message grants it with a multiplier and then stamps the
 * current time, as SaveLastTime does. The per-hour rates are rebuilt from the RefOffline rows on
 * each check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Calc the offline earn.
/// </summary>
public class OfflineMgr : Singleton<OfflineMgr>
{
    /// <summary>
    /// mulit time
    /// </summary>
    private const float OFFLINE_MUL = 1.5f;
    private const string LAST_SAVE_TIME = "Last_Save_Time";
    private const int TO_HOUR = 60;

    /// <summary>
    /// Multiplied by TO_HOUR in InitOfflineMoney: 0.00125 × 60 = 0.075, so a GetTotalMinEarn result
    /// of 1000 gives a base rate of 75 before the row multiple is applied.
    /// </summary>
    private const float OFFLINE_MAX_MUL = 0.00125f;

    private long m_lastSaveTime;
    public long LastSaveTime
    {
        get
        {
            return m_lastSaveTime;
        }
        set
        {
            m_lastSaveTime = value;
            LocalSave.SetString(LAST_SAVE_TIME, value.ToString());
        }
    }
    public BigNumber TotalMoney { get; set; }

    public void Init()
    {
        // With no saved value the current timestamp is used, so a first launch finds no elapsed
        // time.
        m_lastSaveTime = long.Parse(LocalSave.GetString(LAST_SAVE_TIME,(Singleton<TimeMgr>.Instance.GetTimeStamp(true)).ToString()));

        InitMsg();
    }

    public void StartBattle()
    {
        CheckOffMoney();
    }

    public void Clear()
    {
        ClearMsg();
    }

    private void InitMsg()
    {
        Send.RegisterMsg(SendType.SaveLastTime, OnSaveLastTime);
        Send.RegisterMsg(SendType.CheckOffline, OnCheckOffline);
        Send.RegisterMsg(SendType.CollectOffline, OnCollectOfflineMoney);
    }

    private void ClearMsg()
    {
        Send.UnregisterMsg(SendType.SaveLastTime, OnSaveLastTime);
        Send.UnregisterMsg(SendType.CheckOffline, OnCheckOffline);
        Send.UnregisterMsg(SendType.CollectOffline, OnCollectOfflineMoney);
    }

    private void OnCollectOfflineMoney(object[] _objs)
    {
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.collect, Vector3.zero);
        // _objs[0] is the int payout multiplier; saving the time afterwards restarts the offline
        // clock from the moment of collection.
        Singleton<CurrencyMgr>.Instance.AddGold(TotalMoney.Times((int)_objs[0]), GoldType.Gold);
        SaveTime();
    }

    private void OnCheckOffline(object[] _objs)
    {
        CheckOffMoney();
    }

    private void OnSaveLastTime(object[] _objs)
    {
        SaveTime();
    }


    /// <summary>
    /// Rate per RefOffline row, keyed 0 to cacheMap.Count - 1 and rebuilt by every CheckOffMoney.
    /// </summary>
    private Dictionary<int, BigNumber> offlineDic = new Dictionary<int, BigNumber>();

    private void InitOfflineMoney()
    {
        offlineDic.Clear();
        BigNumber earnMin = Singleton<WorldMgr>.Instance.GetTotalMinEarn();
        BigNumber offMinMoney = new BigNumber().SetNumber(earnMin.Times(OFFLINE_MAX_MUL * TO_HOUR));
        for (int i = 0; i < RefOffline.cacheMap.Count; i++)
        {
            int mul = RefOffline.GetRef(i).Multiple;
            if (mul == 0)
            {
                offlineDic[i] = new BigNumber();
                continue;
            }
            offlineDic[i] = new BigNumber(offMinMoney).Times(mul);
        }
    }

    private BigNumber GetOfflineMoney(int key,float value)
    {
        BigNumber num = new BigNumber();

        // An index with no row, such as an hour beyond the table, adds an unscaled new BigNumber.
        if (offlineDic.ContainsKey(key))
        {
            num.SetNumber(offlineDic[key]);
            num.Times(value);
        }
        return num;
    }

    private void CheckOffMoney()
    {
        InitOfflineMoney();
        TotalMoney = new BigNumber();

        long endTime = Singleton<TimeMgr>.Instance.GetTimeStamp(true);

        float hour = TO_HOUR * TO_HOUR;
        // Elapsed hours are the timestamp difference divided by 60 × 60 = 3600; for example, a gap
        // of 9000 gives 2.5.
        float time = (endTime - LastSaveTime) / hour;

        //if less than 2 mins then no need to show the offline.
        if (time <= 0.033333335f)
        {
            // The window is not opened and LastSaveTime is left unchanged.
            return;
        }

        // Hours past 8 are all paid at row 8, with the excess as the factor, then the walk
        // continues from row 7.
        int maxtime = 8;
        BigNumber invalidMoney = new(200);

        float startTime = time;

        // Worked cases: 10.5 hours adds row 8 × 2.5, then rows 7 down to 0 once each. 3.4 hours
        // adds row 3 × 0.4 (the fraction is used only on the first pass), then rows 2, 1 and 0
        // once each. The loop stops when time drops below zero.
        while (time >=0)
        {
            if (time > maxtime)
            {
                int value = maxtime;
                TotalMoney.Add(GetOfflineMoney(value,time- value));
                time = maxtime - 1;
            }
            else
            {
                int index = Mathf.FloorToInt(time );
                float value = time >= startTime ? time - index : 1;
                TotalMoney.Add(GetOfflineMoney(index,value));
                time--;
            }
        }

        // Totals that are not strictly above 200 are raised to exactly 200.
        if (!TotalMoney.IsBiggerAndNotEquals(invalidMoney))
        {
            TotalMoney.SetNumber(invalidMoney);
        }

        BaseWindowWrapper<CollectWindow>.Instance.SetData(CollectType.Offline, TotalMoney);

        Singleton<WindowMgr>.Instance.OpenWindow<CollectWindow>();
    }

    private void SaveTime()
    {
        LastSaveTime = Singleton<TimeMgr>.Instance.GetTimeStamp(true);
    }
}
