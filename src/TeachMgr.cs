/*
 * Tracks tutorial progress as a persisted step number. It starts at TEACH_CAR and advances by one
 * each time a NexTeach message arrives, broadcasting TeachIndexChange on every change. One
 * TeachInfo is built per RefTeach row, and each is updated every frame, but only while the battle
 * is in the Game state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TeachMgr : Singleton<TeachMgr>
{
    //车仓
    public const int TEACH_CAR = 1;
    //升级
    public const int TEACH_UPGRADE = 2;
    //底部
    public const int TEACH_BOTTOM = 3;
    //飞天国内
    public const int TEACH_FLY_BONUS = 4;
    //织物
    public const int TEACH_FABRIC = 5;
    //皮肤
    public const int TEACH_SKIN = 6;
    //飞天国外
    public const int TEACH_BONUS = 7;
    //装修
    public const int TEACH_REFIT = 8;
    //世界
    public const int TEACH_WORLD = 9;
    //提速
    public const int TEACH_BOOST = 10;
    //免费转盘
    public const int TEACH_SPIN = 11;
    //订单
    public const int TEACH_ORDER = 12;
    //经理
    public const int TEACH_MANAGER = 13;
    //超级经理
    public const int TEACH_ULTRA = 14;

    private const string TEACH_INDEX = "Teach_Index";
    private int m_teachIndex;
    public int TeachIndex
    {
        get => m_teachIndex;
        set
        {
            m_teachIndex = value;
            LocalSave.SetInt(TEACH_INDEX, value);
            Send.SendMsg(SendType.TeachIndexChange, value);
        }
    }

    public void Init()
    {
        // A new player starts on step 1, the car step.
        m_teachIndex = LocalSave.GetInt(TEACH_INDEX, TEACH_CAR);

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
        if (Singleton<BattleMgr>.Instance.state != BattleState.Game)
        {
            return;
        }
        foreach (var item in itemInfoList)
        {
            item.Update();
        }
    }

    #region message
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.NexTeach, OnNextTeach);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.NexTeach, OnNextTeach);
    }

    void OnNextTeach(object[] _objs)
    {
        // Each message advances exactly one step; the setter persists and broadcasts the new
        // value.
        TeachIndex++;
    }
    #endregion

    //载入配置表内容
    List<TeachInfo> itemInfoList = new List<TeachInfo>();
    void InitList()
    {
        itemInfoList.Clear();
        // Every TeachInfo receives world 0's car data, so BottomDataMgr must already hold world 0
        // when Init runs.
        BottomDataInfo bottomDataInfo = Singleton<BottomDataMgr>.Instance.GetDatas(0).carData;
        foreach (var item in RefTeach.cacheMap.Values)
        {
            itemInfoList.Add(new TeachInfo(item, bottomDataInfo));
        }
    }

    public TeachInfo GetTeachInfo(int index)
    {
        // Returns the first entry whose Teach_Index matches. With no match it logs an error and
        // returns null, so callers must check the result.
        foreach (var item in itemInfoList.Where(x => x.Teach_Index == index))
        {
            return item;
        }
        Debug.LogError("Can't get teach " + index);
        return null;
    }

    public int GetMaxTeachLevel()
    {
        // Starts at 1, so an empty list, or one whose levels are all below 1, still yields 1.
        var result = 1;
        foreach (var item in itemInfoList)
        {
            if (item.CurRefTeach.Level > result)
            {
                result = item.CurRefTeach.Level;
            }
        }
        return result;
    }
}
