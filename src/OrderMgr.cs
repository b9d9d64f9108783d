/*
 * Runs the order system. Up to three offered orders are rolled from weighted type tables and the
 * unlocked worlds; one is selected into CurOrderShowInfo, and CurOrderInfo tracks its per-world
 * task progress. The state goes None → Doing on selection, Doing → Done when the whole order is
 * done, and Doing → OutTime when the countdown reaches zero. It goes OutTime → Doing when time is
 * added, and back to None after the reward is collected or the order is cancelled, which also
 * rerolls the offers. The countdown is saved whenever OrderTime is set, but the order definitions
 * are saved only on the SaveLastTime message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;

public class OrderMgr : Singleton<OrderMgr>
{
    /// <summary>
    /// Used both as the number of offer slots and as the cap on tasks per order in CreateShowOrder.
    /// </summary>
    public const int SHOW_ORDER_COUNT = 3;
    private const float MINI_DIAMOND = 20;
    /// <summary>
    /// Add an hour for every video
    /// </summary>
    private const float ADD_ORDER_TIME = 1 * 60 * 60;

    private const string ORDER_JSON_NAME = "ORDER_JSON_NAME";
    private const string ORDER_SHOW_JSON_NAME = "ORDER_SHOW_JSON_NAME";

    private TeachInfo teachInfo;

    /// <summary>
    /// The amount added to a task count each time.
    /// </summary>
    private BigNumber addCount = new BigNumber(1);
    /// <summary>
    /// Filled by CalcRewardGold, then granted and reset to zero by OnCollectOrderReward.
    /// </summary>
    private BigNumber rewardNum = new BigNumber();
    public BigNumber RewardNum { get { return rewardNum; } }


    /// <summary>
    /// This is used to show order in orderWindow.
    /// </summary>
    private List<OrderShowInfo> orderShowInfoList = new List<OrderShowInfo>();

    public OrderInfo CurOrderInfo { get; private set; } = new OrderInfo();
    public List<OrderShowInfo> OrderShowInfoList { get{ return orderShowInfoList; } }
    /// <summary>
    /// After AutoRunData selects an offer, this is the same object as that entry in
    /// orderShowInfoList, so changes to it also show in the list until the list is rebuilt.
    /// </summary>
    public OrderShowInfo CurOrderShowInfo = new OrderShowInfo();

    /// <summary>
    /// The key is order index.
    /// The Value is order chance.
    /// </summary>
    public Dictionary<int,List<int>> orderTypeDic = new Dictionary<int, List<int>>();
    /// <summary>
    /// ToolMgr.Probability returns an index into this list, so each weight list in orderTypeDic has
    /// one entry per type, in this order (the same order GetOrderTypeIndex uses).
    /// </summary>
    private List<OrderType> orderTypeList = new() { OrderType.Poor, OrderType.Normal, OrderType.Middle, OrderType.High };

    private const string ORDER_TIME = "ORDER_TIME";
    /// <summary>
    /// Remaining order time in seconds, since Update subtracts Time.deltaTime from it.
    /// </summary>
    private float m_orderTime;
    /// <summary>
    /// Get and save the order time.
    /// </summary>
    public float OrderTime
    {
        get
        {
            return m_orderTime;
        }
        set
        {
            // If the time runs out while Doing, the state flips to OutTime and the value is
            // clamped to 0; in other states the value is stored as given. SetState runs before the
            // new value is stored, so RefreshOrder handlers it triggers still read the old time.
            if (value <= 0 && CurOrderShowInfo.CurOrderState == OrderState.Doing)
            {
                SetState(OrderState.OutTime);
                value = 0;
            }

            m_orderTime = value;
            // Update sets OrderTime every frame while Doing, so this write to LocalSave happens
            // every frame as well.
            LocalSave.SetFloat(ORDER_TIME, m_orderTime);
            Send.SendMsg(SendType.OrderTimeChange, value, CurOrderShowInfo.CurOrderState);
        }
    }

    /// <summary>
    /// Init the json info form LocalSave.
    /// Check the order time to show the order reward.
    /// </summary>
    public void Init()
    {
        // Supplies the level gate checked by AutoRunData.
        teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_ORDER);
        m_orderTime = LocalSave.GetFloat(ORDER_TIME, 0);

        // Weights per slot over Poor, Normal, Middle and High: slot 0 offers only Poor or Normal,
        // slot 1 Poor to Middle, and slot 2 only Middle or High.
        orderTypeDic[0] = new() { 10, 5, 0, 0 };
        orderTypeDic[1] = new() { 5, 10, 5, 0 };
        orderTypeDic[2] = new() { 0, 0, 15, 15 };

        string curOrder = LocalSave.GetString(ORDER_JSON_NAME, "");
        if (curOrder != "")
        {
            CurOrderShowInfo = JsonUtility.FromJson<OrderShowInfo>(curOrder);
        }

        string orderShow = LocalSave.GetString(ORDER_SHOW_JSON_NAME, "");
        if (orderShow != "")
        {
            // The list is wrapped in Serialization<T> because JsonUtility cannot read or write a
            // bare list at top level.
            orderShowInfoList = JsonUtility.FromJson <Serialization<OrderShowInfo>>(orderShow).ToList();
        }

        // Offers are rolled only when none were loaded, so saved offers survive a restart.
        if (orderShowInfoList.Count <= 0)
        {
            CreateShowOrder();
        }

        // Rebuilds the task infos for an order that was in progress; each OrderTaskInfo builds its
        // counters from save keys for its world.
        if (CurOrderShowInfo.CurOrderState != OrderState.None)
        {
            CurOrderInfo.SetData(CurOrderShowInfo);
        }

        // Computed on load so that RewardNum is ready when a restored order is already Done.
        CalcRewardGold();

        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    /// <summary>
    /// Set the order time when in the Doing state.
    /// </summary>
    public void Update()
    {
        if (CurOrderShowInfo == null) return;

        if (OrderTime > 0 && CurOrderShowInfo.CurOrderState == OrderState.Doing)
        {
            OrderTime -= Time.deltaTime;
        }
    }

    public void InitMsg()
    {
        Send.RegisterMsg(SendType.NewOrder, NewOrder);
        Send.RegisterMsg(SendType.SelectOrder, OnSelectOrder);
        Send.RegisterMsg(SendType.CancelOrder, OnCancelOrder);
        Send.RegisterMsg(SendType.CheckOffline, OnCheckOffline);
        Send.RegisterMsg(SendType.AddOrderTime, OnAddOrderTime);
        Send.RegisterMsg(SendType.SaveLastTime, OnSaveLastTime);
        Send.RegisterMsg(SendType.OrderTaskDone, OnOrderTaskDone);
        Send.RegisterMsg(SendType.BtnOrderClick, OnBtnOrderClick);
        Send.RegisterMsg(SendType.TestOrderFail, OnTestOrderFail);
        Send.RegisterMsg(SendType.TestOrderSuccess, OnTestOrderSuccess);
        Send.RegisterMsg(SendType.TryAddOrderCount, OnTryAddOrderCount);
        Send.RegisterMsg(SendType.CollectOrderReward, OnCollectOrderReward);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.NewOrder, NewOrder);
        Send.UnregisterMsg(SendType.SelectOrder, OnSelectOrder);
        Send.UnregisterMsg(SendType.CancelOrder, OnCancelOrder);
        Send.UnregisterMsg(SendType.CheckOffline, OnCheckOffline);
        Send.UnregisterMsg(SendType.AddOrderTime, OnAddOrderTime);
        Send.UnregisterMsg(SendType.SaveLastTime, OnSaveLastTime);
        Send.UnregisterMsg(SendType.OrderTaskDone, OnOrderTaskDone);
        Send.UnregisterMsg(SendType.BtnOrderClick, OnBtnOrderClick);
        Send.UnregisterMsg(SendType.TestOrderFail, OnTestOrderFail);
        Send.UnregisterMsg(SendType.TestOrderSuccess, OnTestOrderSuccess);
        Send.UnregisterMsg(SendType.TryAddOrderCount, OnTryAddOrderCount);
        Send.UnregisterMsg(SendType.CollectOrderReward, OnCollectOrderReward);
    }

    private void OnTestOrderSuccess(object[] _objs)
    {
        CalcRewardGold();
        SetState(OrderState.Done);
        Send.SendMsg(SendType.RefreshOrder);
    }

    private void OnTestOrderFail(object[] _objs)
    {
        // Goes through the setter, so a Doing order becomes OutTime.
        OrderTime = 0;
    }

    private void OnTryAddOrderCount(object[] _objs)
    {
        // _objs[0] is the world id. GetTipTaskInfo may fall back to an unfinished task of another
        // world, and AddTaskCount ignores that task, so nothing advances in that case.
        int worldID = (int)_objs[0];
        OrderTaskInfo taskInfo = CurOrderInfo.GetTipTaskInfo(worldID);
        if (taskInfo != null)
        {
            taskInfo.AddTaskCount(addCount, worldID);
        }
    }

    private void OnCheckOffline(object[] _objs)
    {
        // Offline seconds come off the countdown; a Doing order that drops to zero or below
        // becomes OutTime.
        OrderTime -= Singleton<TimeMgr>.Instance.GetOffTime();
    }

    private void OnBtnOrderClick(object[] _objs)
    {
        switch (CurOrderShowInfo.CurOrderState)
        {
            case OrderState.None:
                Singleton<WindowMgr>.Instance.OpenWindow<OrderSelectWindow>();
                break;
            case OrderState.Doing:
                Singleton<WindowMgr>.Instance.OpenWindow<OrderWindow>();
                break;
            case OrderState.Done:
                Singleton<WindowMgr>.Instance.OpenWindow<OrderGetRewardWindow>();
                break;
            case OrderState.OutTime:
                Singleton<WindowMgr>.Instance.OpenWindow<OrderOutTimeWindow>();
                break;
        }
    }


    private void OnSelectOrder(object[] _objs)
    {
        CurOrderShowInfo = (OrderShowInfo)_objs[0];
        SelectOrder();
    }

    private void OnOrderTaskDone(object[] _objs)
    {
        // OrderTaskDone is sent by an OrderTaskInfo when its count is reached; the order finishes
        // only once every task reports done.
        if (CurOrderInfo.IsDone())
        {
            CalcRewardGold();
            SetState(OrderState.Done);
        }
        Send.SendMsg(SendType.RefreshOrder);
    }

    private void OnCollectOrderReward(object[] _objs)
    {
        // _objs[0] is the int reward multiplier; the reward is zeroed after granting, and
        // ClearOrder then returns to None with fresh offers.
        int rewardMul = (int)_objs[0];
        Singleton<CurrencyMgr>.Instance.AddGold(rewardNum.Times(rewardMul), GoldType.Gold);
        rewardNum.ResetBigNum(0);
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.collect, new Vector3(0, 0, 100));
        ClearOrder();
    }

    private void NewOrder(object[] _objs)
    {
        // Rerolls only the offers and does not touch the current order.
        orderShowInfoList.Clear();
        CreateShowOrder();
    }

    private void OnSaveLastTime(object[] _objs)
    {
        // The only place the current order and the offers are written to LocalSave.
        string curOrderJson = JsonUtility.ToJson(CurOrderShowInfo);
        string orderShowlistJson = JsonUtility.ToJson(new Serialization<OrderShowInfo>(orderShowInfoList));
        LocalSave.SetString(ORDER_JSON_NAME, curOrderJson);
        LocalSave.SetString(ORDER_SHOW_JSON_NAME, orderShowlistJson);
    }

    private void OnCancelOrder(object[] _objs)
    {
        // Cancelling grants no reward and goes straight back to the selection window.
        ClearOrder();
        Singleton<WindowMgr>.Instance.OpenWindow<OrderSelectWindow>();
    }

    private void OnAddOrderTime(object[] _objs)
    {
        AddOrderTime();
        Singleton<WindowMgr>.Instance.OpenWindow<OrderWindow>();
    }

    private void ClearOrder()
    {
        SetState(OrderState.None);
        CurOrderShowInfo.CurOrderType = OrderType.None;
        CurOrderShowInfo.taskKey.Clear();
        CurOrderShowInfo.taskValue.Clear();
        CurOrderInfo.ClearData();
        orderShowInfoList.Clear();
        CreateShowOrder();
    }

    private void SelectOrder()
    {
        // The time is set while the state is not yet Doing, so the setter's OutTime check cannot
        // fire here; for example, a Poor order starts at 2400 seconds.
        OrderTime = CurOrderShowInfo.GetOrderTime();
        CurOrderInfo.SetData(CurOrderShowInfo);
        SetState(OrderState.Doing);
        Send.SendMsg(SendType.ShowOrderProgress);
        Singleton<WindowMgr>.Instance.OpenWindow<OrderWindow>();
    }

    private void AddOrderTime()
    {
        // Resumes an OutTime order: 0 becomes 3600 seconds, and the state returns to Doing.
        OrderTime += ADD_ORDER_TIME;
        SetState(OrderState.Doing);
    }

    private void SetState(OrderState state)
    {
        // RefreshOrder is sent only when the state actually changes.
        if (CurOrderShowInfo.CurOrderState != state)
        {
            CurOrderShowInfo.CurOrderState = state;
            Send.SendMsg(SendType.RefreshOrder);
        }
    }

    private void CreateShowOrder()
    {
        for (int i = 0; i < SHOW_ORDER_COUNT; i++)
        {
            OrderShowInfo showOrder = new OrderShowInfo();
            // A slot with no weight list is logged and skipped, leaving fewer offers.
            if (!orderTypeDic.ContainsKey(i))
            {
                Debug.LogError(string.Format("Order dic not contain key {0}" ,i));
                continue;
            }
            int type = ToolMgr.Probability(orderTypeDic[i]);
            OrderType orderType = orderTypeList[type];
            List<int> unLockIndexList =  Singleton<WorldMgr>.Instance.GetUnlockWorldIndexList();
            int unLockCount = unLockIndexList.Count;
            int maxCount = unLockCount > SHOW_ORDER_COUNT ? SHOW_ORDER_COUNT : unLockCount;
            // Unity's int Random.Range excludes the upper bound, so this gives 1 to min(unlocked
            // worlds, 3) tasks.
            int taskCount = UnityEngine.Random.Range(1, maxCount + 1);
            for (int j = taskCount - 1; j >= 0; j--)
            {
                // Tasks take unlocked world indices from the front of the list; for example,
                // unlocked [0, 1, 2, 3] with two tasks gives keys 0 and 1.
                int worldIndex = unLockIndexList[0];
                showOrder.CurOrderType = orderType;
                showOrder.CurOrderState = OrderState.None;
                showOrder.taskKey.Add(worldIndex);
                showOrder.taskValue.Add(GetTaskCount(worldIndex, orderType, taskCount));
                unLockIndexList.RemoveAt(0);
            }
            orderShowInfoList.Add(showOrder);
        }

        Send.SendMsg(SendType.RefreshSelectOrder);
    }

    private long GetTaskCount(int worldIndex, OrderType orderType, int taskCount)
    {
        var multiplier = Singleton<JsonMgr>.Instance.CurJsonInfo.order_cost_multiplier;
        var carNum = Singleton<WorldMgr>.Instance.GetWorldCarMinCount(worldIndex);

        var orderTime = GetOrderTime(orderType);

        // The long cast happens before dividing by taskCount, so the per-task share is truncated.
        // For example, 3 cars × 40 minutes (Poor) × multiplier 0.5 = 60, split over 2 tasks = 30.
        return (long)(carNum * (orderTime / 60) * multiplier) / taskCount;
    }

    private void CalcRewardGold()
    {
        // The weight is the type index plus one, so Poor counts 1 and High counts 4. For example,
        // a fly number of 100 with reward multiplier 2 on a Middle order gives 100 × 2 × 3 = 600.
        int index = GetOrderTypeIndex(CurOrderShowInfo.CurOrderType) + 1;
        BigNumber baseNum = new BigNumber(Singleton<BonusMgr>.Instance.GetShowFlyNum());

        baseNum.Times(Singleton<JsonMgr>.Instance.CurJsonInfo.order_reward_multiplier * index);

        rewardNum.SetNumber(new BigNumber(baseNum));
    }

    /// <summary>
    /// Get the order time progress.
    /// </summary>
    public float GetOrderTimeProgress()
    {
        if (CurOrderShowInfo.GetOrderTime() <= 0)
        {
            return 0;
        }
        // Remaining time as a share of the full order time, falling from 1 at selection toward 0.
        return OrderTime / CurOrderShowInfo.GetOrderTime();
    }

    public bool IsNewOrder()
    {
        if (CurOrderShowInfo.CurOrderState == OrderState.None)
        {
            return true;
        }
        return false;
    }

    public string GetOrderChestName(OrderType orderType)
    {
        // Gives chest_1 for Poor up to chest_4 for High; types outside the switch get chest_1.
        return string.Format("chest_{0}", GetOrderTypeIndex(orderType) + 1);
    }

    public float GetOrderTime(OrderType orderType)
    {
        // In seconds: Poor 2400 (40 minutes), Normal 5400, Middle 8400, High 11400; unmatched
        // types use the Poor value.
        return (40 + Singleton<OrderMgr>.Instance.GetOrderTypeIndex(orderType) * 50) * 60;
    }

    /// <summary>
    /// If has suprt man, then dealing the auto order.
    /// </summary>
    public void AutoRunData()
    {
        // Nothing happens until the order teaching level is reached.
        if (!teachInfo.IsEnoughLevel())
        {
            return;
        }

        if (CurOrderShowInfo.CurOrderState == OrderState.None && OrderShowInfoList.Count > 0)
        {
            //here we should random to select order.
            CurOrderShowInfo = OrderShowInfoList[UnityEngine.Random.Range(0, OrderShowInfoList.Count)];
            // A random offer becomes the current order only when no order is active.
            SelectOrder();
            Send.SendMsg(SendType.SuperMgrClickOrder);
        }
    }

    public int GetOrderTypeIndex(OrderType orderType)
    {
        // Types not listed, such as None, map to 0.
        int index = 0;
        switch (orderType)
        {
            case OrderType.Poor:
                index = 0;
                break;
            case OrderType.Normal:
                index = 1;
                break;
            case OrderType.Middle:
                index = 2;
                break;
            case OrderType.High:
                index = 3;
                break;
        }
        return index;
    }
}
