/*
 * Owns the 24 SkinInfo records and the rules for granting them. AddNewSkin messages grant a skin,
 * paid either by an ad, which starts a two-hour cooldown, or by spending 100 diamonds, and the
 * chosen skin gains one level. The cooldown, first-time flags and reward count persist through
 * LocalSave. Init and OnRefreshOfflineTime subtract time that passed elsewhere, so the cooldown
 * also runs while the game is closed. Init must run once before Update or any message, because it
 * loads saved values, builds the list and registers handlers.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
public class SkinMgr : Singleton<SkinMgr>
{
    public List<SkinInfo> skinInfoList;

    /// <summary>
    /// These values are in seconds: one hour is cut by each rewarded ad, and two hours are set
    /// after an ad-paid skin.
    /// </summary>
    private const float AD_MINUS_TIME = 60f * 60f;
    
    private const float SKIN_COLD_TIME = 60f*60f*2;
    private GameObject skinRootGO;
    public GameObject mainRootGO;

    private float curTime;
    private SkinInfo tempSkinInfo;


    private const int SKIN_COUNT = 24;
    private const int RANDOM_COUNT = 5;
    private const string GET_NEW_SKIN_TIME = "GET_NEW_SKIN_TIME";
    private float m_getNewTime;
    /// <summary>
    /// Negative results are clamped to 0, and only that crossing fires NewSkinReady. For example,
    /// 30 seconds left minus the 3600-second ad reward stores 0 and announces readiness, while
    /// setting exactly 0 stores it without that message. Every set is saved and broadcast with the
    /// clamped value.
    /// </summary>
    public float GetNewTime { get { return m_getNewTime; } set {
            if (value < 0)
            {
                value = 0;
                Send.SendMsg(SendType.NewSkinReady);
            }
            m_getNewTime = value;
            LocalSave.SetFloat(GET_NEW_SKIN_TIME, value);
            Send.SendMsg(SendType.GetNewSkinTimeChange, value);
        } }

    public const int DIAMOND_UNLOCK = 100;
    private BigNumber costDiamondNum;

    private CatchType catchType;

    private const string FIRST_GET_SKIN = "First_Get_Skin";
    public bool m_firstGetSkin;
    public bool FirstGetSkin { get { return m_firstGetSkin; } set {
            m_firstGetSkin = value;
            LocalSave.SetBool(FIRST_GET_SKIN, value);
        } }

    private const string HAS_CLICK_SKIN = "HAS_CLICK_SKIN";
    public bool m_hasClickSkin;
    public bool HasClickSkin
    {
        get { return m_hasClickSkin; }
        set
        {
            m_hasClickSkin = value;
            LocalSave.SetBool(HAS_CLICK_SKIN, value);
        }
    }

    private const string REWARD_COUNT = "RANDOM_SKIN_REWARD_COUNT";
    public int m_rewardCount;
    public int RewardCount
    {
        get { return m_rewardCount; }
        set { 
            m_rewardCount = value;
            LocalSave.SetInt(REWARD_COUNT, value);
        }
    }
    private List<int> randomList;
    public SkinMgr()
    {
        skinInfoList = new List<SkinInfo>();
        costDiamondNum = new BigNumber(DIAMOND_UNLOCK);
        // The first RANDOM_COUNT rewards draw from these skin indices, and later rewards draw from
        // all skins.
        randomList = new List<int>
        {
            6, 7, 8, 9, 12, 14, 15, 16, 17
        };
    }

    public void Init()
    {
        skinRootGO = Singleton<ObjectPool>.Instance.Get("Skin", "SkinRoot");
        mainRootGO = Singleton<ObjectPool>.Instance.Get("Skin", "MainRoot");

        m_getNewTime = LocalSave.GetFloat(GET_NEW_SKIN_TIME, 0f);
        m_firstGetSkin = LocalSave.GetBool(FIRST_GET_SKIN, true);
        m_hasClickSkin = LocalSave.GetBool(HAS_CLICK_SKIN, false);
        m_rewardCount = LocalSave.GetInt(REWARD_COUNT, 0);

        // Time passed while the game was closed is subtracted through the setter, so a cooldown
        // that ran out offline is clamped and announced.
        GetNewTime -= TimeMgr.Instance.GetOffTime();
        skinRootGO.SetActive(false);
        InitList();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    public void StartBattle()
    {

    }

    public void Update()
    {
        if (GetNewTime <= 0) return;
        curTime += Time.deltaTime;
        // Elapsed time is applied in steps of at least one second, so the value is saved and
        // broadcast about once a second rather than every frame. With frames of 0.4 s, 1.2 is
        // subtracted on the third frame.
        if (curTime >= 1)
        {
            GetNewTime -= curTime;
            curTime = 0;
        }
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.AddNewSkin, OnAddNewSkin);
        Send.RegisterMsg(SendType.AddSignSkin, OnAddSignSkin);
        Send.RegisterMsg(SendType.OpenNewSkin, OnOpenNewSkin);
        Send.RegisterMsg(SendType.CloseNewSkin, OnCloseNewSkin);
        Send.RegisterMsg(SendType.NewSkinChange, OnNewSkinChange);
        Send.RegisterMsg(SendType.WatchNewSkinAD, OnWatchNewSkinAD);
        Send.RegisterMsg(SendType.ResetSkinCamera, OnResetSkinCamera);
        Send.RegisterMsg(SendType.RefreshOfflineTime, OnRefreshOfflineTime);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.AddNewSkin, OnAddNewSkin);
        Send.UnregisterMsg(SendType.AddSignSkin, OnAddSignSkin);
        Send.UnregisterMsg(SendType.OpenNewSkin, OnOpenNewSkin);
        Send.UnregisterMsg(SendType.CloseNewSkin, OnCloseNewSkin);
        Send.UnregisterMsg(SendType.NewSkinChange, OnNewSkinChange);
        Send.UnregisterMsg(SendType.WatchNewSkinAD, OnWatchNewSkinAD);
        Send.UnregisterMsg(SendType.ResetSkinCamera, OnResetSkinCamera);
        Send.UnregisterMsg(SendType.RefreshOfflineTime, OnRefreshOfflineTime);
    }

    private void OnAddSignSkin(object[] _objs)
    {
        AddNewSkin((int)_objs[0], (int)_objs[1]);
    }

    private void OnResetSkinCamera(object[] _objs)
    {
        if (IsShowSkinTip())
        {
            Singleton<WindowMgr>.Instance.OpenWindow<SkinTipWindow>();
        }
    }

    private void OnNewSkinChange(object[] _objs)
    {
        tempSkinInfo = (SkinInfo)_objs[0];
    }

    private void OnRefreshOfflineTime(object[] _objs)
    {
        // The payload must be a boxed long, because any other boxed type fails this unboxing cast.
        GetNewTime -= (long)_objs[0];
    }

    private void OnWatchNewSkinAD(object[] _objs)
    {
        NORTETECMgr.Instance.ShowAd("101", Reward);
    }

    private void OnAddNewSkin(object[] _objs)
    {
        catchType = (CatchType)_objs[0];

        if (skinInfoList.Count <= 0)
        {
            Debug.LogError("SkinList is not enough!");
            return;
        }

        // An ad-paid skin restarts the cooldown without charging. Any other catch type must
        // successfully spend the diamond cost, and a failed payment returns before RewardCount
        // changes.
        if (catchType == CatchType.AD)
        {
            GetNewTime = SKIN_COLD_TIME;
        }
        else if (!CurrencyMgr.Instance.MinusGold(costDiamondNum, GoldType.Diamond))
        {
            return;
        }
        RewardCount += 1;
        int skinIndex = 0;

        // RewardCount is already incremented here, so rewards 1 to 5 come from randomList and the
        // 6th onward from any of the 24 skins. The int overload of Random.Range excludes its upper
        // bound.
        if (RewardCount <= RANDOM_COUNT)
        {
            int randomIndex = UnityEngine.Random.Range(0, randomList.Count);
            skinIndex = randomList[randomIndex];
        }
        else
        {
            skinIndex = UnityEngine.Random.Range(0, skinInfoList.Count);
        }

        // The very first grant ignores the random pick and gives index 14, and it still counts
        // toward RewardCount.
        if (!HasClickSkin)
        {
            skinIndex = 14;
            HasClickSkin = true;
        }
        AddNewSkin(skinIndex, 1);
    }

    private SkinInfo AddNewSkin(int index, int count)
    {
        if (index < 0 || index >= skinInfoList.Count)
        {
            Debug.LogError("Skin index not exist : " + index);
            return null;
        }
        var skinInfo = skinInfoList[index];
        // Each AddLevel sends NewSkinChange, so a count above 1 sends one message per level. A
        // count of 0 or less changes nothing but still returns the skin.
        for (int i = 0; i < count; i++)
        {
            skinInfo.AddLevel();
        }
        return skinInfo;
    }

    private void OnOpenNewSkin(object[] _objs)
    {
        mainRootGO.SetActive(false);
        skinRootGO.SetActive(true);
    }

    private void OnCloseNewSkin(object[] _objs)
    {
        mainRootGO.SetActive(true);
        skinRootGO.SetActive(false);

        // tempSkinInfo holds the last skin whose level changed, set by OnNewSkinChange, so the
        // one-time NewCarWindow shows that skin's factor.
        if(tempSkinInfo != null && FirstGetSkin)
        {
            FirstGetSkin = false;
            Singleton<WindowMgr>.Instance.OpenWindow<NewCarWindow>();
            NewCarWindow.Instance.SetData(tempSkinInfo.GetFactorToString());
        }
        
    }

    private void InitList()
    {
        for(int skinIndex = 0; skinIndex < SKIN_COUNT; skinIndex++)
        {
            skinInfoList.Add(new SkinInfo(skinIndex));
        }
    }

    private void Reward()
    {
        GetNewTime -= AD_MINUS_TIME;
    }

    

    public bool IsNewSkinReady()
    {
        return GetNewTime <= 0;
    }

    public bool IsShowSkinTip()
    {
        int worldID = WorldMgr.Instance.WorldID;
        // For example, 3 unlocked skins against 2 cars in the current world shows the tip.
        return GetUnlockNewSkinList().Count > CarMgr.Instance.GetCarCount(worldID);
    }

    public List<SkinInfo> GetUnlockNewSkinList()
    {
        List<SkinInfo> list = new List<SkinInfo>();
        foreach(var item in skinInfoList.Where(x => x.IsUnlock()))
        {
            list.Add(item);
        }
        return list;
    }

    public bool IsEnoughDiamond()
    {
        return CurrencyMgr.Instance.IsEnoughGold(costDiamondNum, GoldType.Diamond);
    }
}
