/*
 * Keeps one set of three upgrade tracks (speed, price and car) for each world index, and sends
 * upgrade-reward messages to the set of the world now shown. Init must run first: InitList builds
 * the tracks for indices 0 to WorldCount()-1, and InitMsg subscribes the handlers that Clear later
 * removes. A ShowSuperUpgrade message records which track the window is about. The next
 * TryRewardNormalUpgrade or TryRewardSuperUpgrade applies to that track and then resets it to
 * None. Lookups by world ID go through GetDatas, which logs an error and returns a fresh
 * BottomDatas when the index is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class BottomDataMgr : Singleton<BottomDataMgr>
{
    /// <summary>
    /// Equal to the number of tracks InitList creates in each BottomDatas: speed, price and car.
    /// </summary>
    public const int BOTTOM_DATA_COUNT = 3;

    /// <summary>
    /// Track chosen by the last ShowSuperUpgrade message. The reward handlers read it and reset it
    /// to None, so a reward with no show before it changes nothing.
    /// </summary>
    private DataType dataType;

    public void Init()
    {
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

    #region 消息注册
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.ShowSuperUpgrade, OnShowSuperUpgrade);
        Send.RegisterMsg(SendType.TryRewardNormalUpgrade, OnTryRewardNormalUpgrade);
        Send.RegisterMsg(SendType.TryRewardSuperUpgrade, OnTryRewardSuperUpgrade);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.ShowSuperUpgrade, OnShowSuperUpgrade);
        Send.UnregisterMsg(SendType.TryRewardNormalUpgrade, OnTryRewardNormalUpgrade);
        Send.UnregisterMsg(SendType.TryRewardSuperUpgrade, OnTryRewardSuperUpgrade);
    }

    private void OnTryRewardNormalUpgrade(object[] _objs)
    {
        // Acts on the world now shown, not on a world passed in the message; the arguments in
        // _objs are not read.
        var datas = GetCurDatas();
        switch (dataType)
        {
            case DataType.Speed:
                datas.speedData.RewardNormalUpgrade();
                break;
            case DataType.Coin:
                datas.priceData.RewardNormalUpgrade();
                break;
            case DataType.Car:
                datas.carData.RewardNormalUpgrade();
                break;
            default:
                break;
        }
        // Reset so that a repeated reward message cannot upgrade the same track twice.
        dataType = DataType.None;
    }
    /// <summary>
    /// Same flow as the normal reward, but calls RewardSuperUpgrade on the chosen track.
    /// </summary>
    private void OnTryRewardSuperUpgrade(object[] _objs)
    {
        var datas = GetCurDatas();
        switch (dataType)
        {
            case DataType.Speed:
                datas.speedData.RewardSuperUpgrade();
                break;
            case DataType.Coin:
                datas.priceData.RewardSuperUpgrade();
                break;
            case DataType.Car:
                datas.carData.RewardSuperUpgrade();
                break;
            default:
                break;
        }
        dataType = DataType.None;
    }
    private void OnShowSuperUpgrade(object[] _objs)
    {
        // The first message argument must be a DataType; an empty argument array throws before the
        // window opens.
        dataType = (DataType)_objs[0];
        Singleton<WindowMgr>.Instance.OpenWindow<SuperUpgradeWindow>();
        // The window still opens for None; only its data is left unset.
        if (dataType == DataType.None)
            return;

        // 设置UI
        SuperUpgradeWindow.Instance.SetData(dataType.ToString());
    }
    #endregion 消息注册

    /// <summary>
    /// 键为车站ID
    /// </summary>
    Dictionary<int, BottomDatas> datasDic = new Dictionary<int, BottomDatas>();
    /// <summary>
    /// 初始化数据工厂字典
    /// </summary>
    private void InitList()
    {
        // Keys are the loop index 0..WorldCount()-1, which GetCurDatas later matches against
        // WorldMgr.WorldID.
        for (int i = 0; i < Singleton<WorldMgr>.Instance.WorldCount(); i++)
        {
            BottomDatas bottomData = new BottomDatas();
            bottomData.speedData = new SpeedDataInfoFactory().CreateBottomDataInfo(i);
            bottomData.priceData = new PriceDataInfoFactory().CreateBottomDataInfo(i);
            bottomData.carData = new CarDataInfoFactory().CreateBottomDataInfo(i);

            // Indexer assignment overwrites, so calling Init again replaces each world's tracks
            // with newly created ones.
            datasDic[i] = bottomData;
        }
    }

    /// <summary>
    /// 获取数据配置
    /// </summary>
    /// <param name="stationID"></param>
    /// <returns></returns>
    public BottomDatas GetDatas(int stationID)
    {
        // On a missing key the caller gets this new instance instead of null, after an error is
        // logged.
        BottomDatas datas = new BottomDatas();
        if (datasDic.ContainsKey(stationID))
            datas = datasDic[stationID];
        else
            Debug.LogErrorFormat("Can't get bottom data from {0}", stationID);

        return datas;
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <returns></returns>
    public BottomDatas GetCurDatas()
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        return GetDatas(worldID);
    }

    /// <summary>
    /// 车站是否可以升级
    /// </summary>
    /// <param name="worldID"></param>
    /// <returns></returns>
    public bool IsCanUpgrade(int worldID)
    {
        if (datasDic.ContainsKey(worldID))
        {
            BottomDatas datas = datasDic[worldID];
            // True as soon as any one track can upgrade; an unknown world returns false.
            if (datas.speedData.CanUpgrade() || datas.priceData.CanUpgrade() || datas.carData.CanUpgrade())
                return true;
        }

        return false;
    }

    /// <summary>
    /// 是否有一项已满级
    /// </summary>
    /// <param name="worldID"></param>
    /// <returns></returns>
    public bool IsNotMaxUpgrade(int worldID)
    {
        if (datasDic.ContainsKey(worldID))
        {
            BottomDatas datas = datasDic[worldID];
            // True when any track is below its maximum.
            if (!datas.speedData.IsMax() || !datas.priceData.IsMax() || !datas.carData.IsMax())
                return true;
        }

        // Also reached for a world index with no entry.
        return false;
    }

    /// <summary>
    /// 自动运行数据
    /// </summary>
    public void AutoRunData()
    {
        int curWorldID = Singleton<WorldMgr>.Instance.WorldID;
        if (!datasDic.ContainsKey(curWorldID))
        {
            Debug.LogError(string.Format("BottomDatas not contains key {0}", curWorldID));
            return;
        }

        // Each track tries one upgrade with the flag set: car first, then speed, then price.
        BottomDatas datas = datasDic[curWorldID];
        datas.carData.TryUpgrade(true);
        datas.speedData.TryUpgrade(true);
        datas.priceData.TryUpgrade(true);


    }
}
