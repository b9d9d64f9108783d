/// <summary>
/// No values are given, so the order sets each number; insert new members only at the end.
/// </summary>
public enum BonusType
{
    DoubleSpeed,
    DoubleGold,
    DoubleExp,
    FlyBonus,
    LevelUp,
    Offline,
    Boost,
    NewSkin,
    Spin,
    Repair,
    NewOrder,
    AddOrderTime,
    CollectOrderReward,
    Sign,
    Refit,
    SuperUpgrade,
}

/// <summary>
/// This is a struct, so assigning it copies all three entries; edit the stored copy, not a local
/// one.
/// </summary>
public struct BottomDatas
{
    public BottomDataInfo speedData;
    public BottomDataInfo priceData;
    public BottomDataInfo carData;
}

/// <summary>
/// Arguments arrive as an untyped array, so each receiver must cast by position and agree with the
/// sender on the order.
/// </summary>
public delegate void BroadcastCallBack(params object[] _objs);

/// <summary>
/// None is 0, so an unset car state reads as None.
/// </summary>
public enum CarState
{
    None,   //无
    WaitMove,   //等待移动
    Drive,  //等待车移动
    Move,   //移动
    Drift,  //漂移状态
    WaitPark,   //等待停车(漂移状态就是开始减速但不是停车状态)
}

public enum CarType
{
    Normal, //普通
    Special,    //特殊
}

public enum CatchType
{
    Free,
    AD = Free,
    Diamond,
}

public enum ClickType
{
    Left,
    Right,
    None
}

/// <summary>
/// Same members in the same order as OpenAnimType, so equal numbers mean the same kind; keep both
/// lists in step.
/// </summary>
public enum CloseAnimType
{
    None,
    Position,
    Scale,
    Alpha,
    ScaleAndAlpha,
    Custom,
}

public enum CollectType
{
    Offline,
    LevelUp,
    NewWorld
}

/// <summary>
/// None is 0; the other three line up with the BottomDatas fields.
/// </summary>
public enum DataType
{
    None,
    Speed,
    Coin,
    Car
}

public enum DeviceType
{
    Phone,
    PhoneX,
    Ipad,
}

/// <summary>
/// None is pinned to 0, so an unset field reads as no facility.
/// </summary>
public enum FacilitiesType
{
    None = 0,
    Station,    //车站
    Refit,      //改装
    Manager,    //经理
    Ultra,      //超级改装
}

public enum GameState
{
    None,
    Loading,
    Main,
    Battle,
    GameOver,
}

public enum GoldType
{
    Gold,
    Diamond,
}

public enum HBBtnState
{
    Idle,
    Select
}

public enum HBCDType
{
    FlyHB,
    UpLeft,
    UpRight,
    Dragon,
    DropHB,
}


public enum HBRedeemType
{
    Newer,
    NotLimit,
}

public enum HumanState
{
    None,   //无
    Enter,  //进店
    Outer,  //出店
    WaitDrive,// 等待驾驶
    WaitOuter,
}

public enum OpenAnimType
{
    None,
    Position,
    Scale,
    Alpha,
    ScaleAndAlpha,
    Custom,
}

public enum OperationState
{
    MainScene,  // 主界面镜头
    SkinScene   // 选择皮肤界面镜头
}

//订单状态
public enum OrderState
{
    None,
    Doing,          // 正在执行中
    Done,           // 完成
    OutTime,        // 超时未完成
}

//订单任务状态
public enum OrderTaskState
{
    None,
    Doing,          // 正在执行中
    Done,           // 完成
}

//订单类型
public enum OrderType
{
    None,
    Poor,
    Normal,
    Middle,
    High,
}

/// <summary>
/// CanUse is 0, so an unset park state reads as free.
/// </summary>
public enum ParkState
{
    CanUse,
    InUse,
    Lock
}

/// <summary>
/// None is 0; the names mix lower and upper case, so match them exactly.
/// </summary>
public enum ParticleType
{
    None = 0,
    autoClick,
    click,
    coin,
    moreCoin,
    collect,
    ribbon,
    Smoke,
    Exp,
    NewSkin,
    CollectSuper,
    coinMore,
}

public enum RefitType
{
    Speed,
    Gold,
    SpeedUp,
    ShotCut
}

/// <summary>
/// Both strings are null in a default value.
/// </summary>
public struct RewardData
{
    public string iconName;
    public string iconDes;
}

public enum RewardType
{
    Speed,
    DoubleGold,
    Exp,
    Gold,
    Diamond,
}

/// <summary>
/// Holds a position and rotation by value; changing a copy leaves the original as it was.
/// </summary>
public struct SaboteurData
{
    public UnityEngine.Vector3 position;
    public UnityEngine.Quaternion rotation;
}

public enum SaboteurState
{
    None,   //无
    Move,   //移动
    Wait,   //等待
    Destory, //毁坏
}

/// <summary>
/// Numbering starts at 1, so 0 matches no message and each later value is its position plus one.
/// Inserting a member shifts every number after it.
/// </summary>
public enum SendType
{
    TimeUpdate = 1, //信息：Time
    LoadingProgress, //信息：加载进度
    GradeChange,//信息:等级数据
    ExpChange,//信息:经验数据
    GoldChange,//信息:金币数据
    ScoreChange,//信息:得分数据
    RoleChange,//信息:角色数据
    SignDayChange,//信息:签到天数数据
    TryUnLockItem,//信息:尝试解锁item
    UnLockItemSuccess,//信息:解锁item成功
    UseItemChange,//信息：使用item改变
    TaskComplete,//信息：任务完成
    TaskValueChange,//信息：任务完成值改变
    WorldChange,//信息：世界改变
    ChooseStation,//信息：改变车站
    CreateHuman,// 信息：创建人类
    StationInfoChange,//信息：改变车站数据
    CurrentHumanInfoChange,//信息：当前人类数据改变
    CreateCar,//信息：创建车
    CurrentCarInfoChange,//信息：当前车数据改变
    RefreshEnterHuman,//信息：刷新进入人员
    RefreshOuterHuman,//信息：刷新外出人员
    BottomDataChange,//信息：底部数据改变
    CtrlDrag,//信息：触控拖拽
    CtrlUp,//信息：触控抬起
    CtrlDown,//信息：触控按下
    CanGradeUp,//信息：是否可升级
    AddExp,//信息：增加经验值
    GradeUpClick,//信息：点击升级
    CollectLevelUp,//信息：收集升级奖励
    OpenLevelCollect,//信息：打开升级奖励收集界面
    RefitInfoChange,//信息：改装数据改变
    UnlockRoad,//信息：解锁道路
    UnlockStation,//信息：解锁或购买改装
    WaitingInfoChange,// 信息：等位信息改变
    CollectOffline,// 信息：离线奖励收集
    BonusTimeChange,// 信息：奖励持续时间修改
    GlobalSpeedChange,// 信息：全局速度倍率改变
    GlobalEarnChange,// 信息：全局盈利倍率改变
    GlobalExpChange,// 信息：全局经验倍率改变
    RefreshBonusProgress,// 信息：刷新奖励条的进度
    HideBonusView,// 信息：隐藏奖励条的view
    ShowBonusView,// 信息：显示奖励条的view
    ResetBonusTime,// 信息：奖励条的持续时间重新计算
    RemoveBonusItem,// 信息：移除奖励item
    HideBtnBonus,// 信息：隐藏奖励点击按钮
    OnWaitStationClick,// 信息：点击等位车站
    AddEarn,// 信息：增加收益
    WaitTipChange,// 信息：等待提示改变
    ClearCarInfo,// 信息：清除车信息
    RemoveHumanInfo,// 信息：隐藏人信息
    ResetFlyBonus,// 信息：重置飞行BONUS
    FlyBonusClick,// 信息：飞行BONUS点击
    ShowFlyBonus,// 信息：显示飞行BONUS
    ClickUp,// 信息：点击时刻
    CreateClickEffect,// 信息：创建点击特效
    ClickRightTimeChange,// 信息：点击增益时间改变
    UnlockSpeed,// 信息：解锁速度改造
    StartBattle,// 信息：开始战斗
    SetRefitTip,// 信息：开启改装提示
    SetStationTip,// 信息：开启车站提示
    ClickStation,// 信息：点击车站
    AlreadyRate,// 信息：跳过评分
    SaveLastTime,// 信息：保存最后活动时间
    CheckOffline,// 信息：检测离线奖励
    ShowBonusHuman,// 信息：显示奖励人类
    BonusHumanChange,// 信息：奖励人类数据改变
    BonusHumanClick,// 信息：奖励人类点击
    HideBonusHuman,// 信息：隐藏奖励人类
    CreateExpEffect,// 信息：创建经验特效
    CollectFlyBonus,// 信息：收集飞行bonus
    CreateRefitTip,// 信息：创建改装提示
    RefreshRedPoint,// 信息：刷新红点
    LangChange,// 信息：刷新多语言
    CheckWorldCompleted, // 信息：检测世界完成条件
    ParkInfoChange,// 信息：停车位信息发生改变
    DriveCars,// 信息：当前等待驾驶的车
    AddDriveCar,// 信息：添加驾驶车
    HumanDrive,// 信息：人类驾驶
    DriveChange,// 信息：驾驶车数据发生改变
    RemoveDriveCar,// 信息：移除驾驶车
    CanSupplementCar,// 信息：是否可以发车
    Opaque,// 信息：让物体透明化
    SupplementNewCar,// 信息：发射新车
    CreateDriveTip,// 信息：创建驾驶提示
    StartCheck,// 信息：开始驾驶车检查
    OverDriveCheck,// 信息：停止驾驶车检查
    RemoveBoostTip,// 信息：移除boost提示
    CheckADReady,// 信息：检查广告加载情况
    BoostOver,// 信息：boost结束
    GlobalBoostChange,// 信息：全局boost改变
    BonusOver,// 信息：奖励结束
    ShowBoost,// 信息：显示boost按钮
    ShowBoostAD,// 信息：显示boost_AD
    HideBoost,// 信息：隐藏boost按钮
    MoveBoostRoot,// 信息：移动boost的root
    RefreshHumanQueue,// 信息：刷新人物队列
    TeachIndexChange,// 信息：新手引导进度改变
    NexTeach,// 信息：下一个新手指导
    ClickLeftTimeChange,// 信息：点击checker的持续时间
    CanShowTeach,// 信息：是否可以显示当前teach
    FreeStateChange,// 信息：免费状态 改变
    CloseStationWin,// 信息：关闭车站界面
    ShowClickHand,// 信息：显示点击手势提示
    HideClickHand,// 信息：隐藏点击手势提示
    NewSkinChange,// 信息：新皮肤进程改变
    UnlockNewSkin,// 信息: 解锁了新的皮肤
    OpenNewSkin,// 信息: 打开新皮肤界面
    CloseNewSkin,// 信息: 关闭新皮肤界面
    NewSkinReady,// 信息: 新皮肤可以领取
    GetNewSkinTimeChange,// 信息: 获取新皮肤的进度改变
    AddNewSkin,// 信息: 增加皮肤
    WatchNewSkinAD,// 信息: 观看免费新皮肤ad
    MoveSkinCamera,// 信息: 看新皮肤镜头
    ShowNewCarAnimOver,// 信息: 显示新车动画结束
    FocusOut,// 信息：lost focus
    FocusOn,// 信息：已回到焦点
    RefreshOfflineTime,// 信息:刷新离线时间
    SkinCtrlDown,   //皮肤界面控制按下
    SkinCtrlUp,     //皮肤界面控制抬起
    NewCarWinClose, // 信息:新车界面关闭
    OnBtnNewCarClick, // 信息:新车领取按钮点击
    ResetSkinCamera,//重置皮肤相机
    BoostCountChange,//boost次数改变
    DiamondChange,//钻石变化
    ClickStationGold, // 信息:点击车站金币加成
    ShowMoreGame, // 信息:显示更多游戏按钮
    HideMoreGame, // 信息:隐藏更多游戏按钮
    OpenWaitWin, // 信息: 打开等位界面
    CloseWaitWin, // 信息: 关闭等位界面
    TryShowMoreGame, // 信息：尝试显示交叉推广
    DailyFreeCountChange,//每日free免费次数改变
    RefreshDaily,// 信息：刷新每日任务
    RewardSpinResult,//奖励转报结果
    RewardSpin,  //奖励转报
    RewardBonus, //奖励次数
    SkipDaily,//跳过每日
    FreeFlyClick,//免费飞行点击
    ClearSaboteur, // 信息：破坏者清理
    SaboteurWaitDestoryTimeChange,//信息：破坏者等待毁灭时间
    SaboteurDestorySuccess,//信息：破坏者毁灭成功
    ClickSaboteur,//信息：点击破坏者
    ShowSaboteur,//信息：显示破坏者
    HideSaboteur,//信息：隐藏破坏者
    ConfirmStopSaboteur,//信息：确认停止破坏者
    RepairRoad,//信息：修复道路
    JsonFinish,//信息：json解析完成
    OrderTaskDone,//信息：订单任务
    OrderTimeChange,//信息：订单时间
    AddOrderTime,//信息：增加订单时间
    CancelOrder,//信息：取消订单
    NewOrder,//信息：新订单
    CompleteOrder,//信息：完成订单
    SelectOrder,//信息：选择订单
    BtnOrderClick,//信息：订单按钮点击
    RefreshSelectOrder,//信息：刷新选择订单
    ShowOrderProgress,//信息:显示订单进度
    OrderTaskCountChange,//对单任务数量改变
    RefreshOrder,//信息：刷新订单
    CollectOrderReward,//信息：收集任务奖励
    TryAddOrderCount,// 信息：尝试增加订单数量
    AddSuperRefit,// 信息：增加超级改装
    RewardADClose, // 信息：广告关闭
    RefreshPurchView, // 信息：刷新内购界面
    LogPurchEvent, // 信息：内购埋点
    PurchaseSuccess, // 信息：购买成功
    PurchaseFail, // 信息，购买失败
    PurchaseRestoreResult, // 信息：恢复购买结果
    TestOrderFail,// 信息：测试下单失败
    TestOrderSuccess,// 信息：测试下单成功
    SuperMgrClickData, // 信息: 经理点击数据
    SuperMgrClickRefit, // 信息: 经理点击改装
    SuperMgrClickWait, // 信息: 经理点击等位
    SuperMgrClickLevel, // 信息: 经理点击等级
    SuperMgrClickOrder, // 信息: 经理点击订单
    TryUseSuperManager, // 信息：尝试使用超级经理
    SuperMgrTimeChange, // 信息：超级经理时间改变
    SuperMgrClickFly, // 信息：经理点击飞行红包
    CreateAutoClickEffect, // 信息：创建自动点击特效
    UltraTimeChange, // 信息：超级改装时间刷新
    FlyBonusUltraClick,// 信息：超级改装影响的飞行bonus点击
    CollectFreeOffline,// 信息: 领取免费离线奖励
    FacilitiesChoosePage,// 信息: 选择经理或超级改装界面页签
    NewSignDayTimeChange,// 信息：新签到图片天数改变
    AddSignSkin,// 信息：增加签到皮肤
    RewardPlayer,//信息:奖励玩家
    CheckLogEvent, // 信息: 检查埋点
    ShowSuperUpgrade, // 信息：显示超级升级
    TryRewardSuperUpgrade,// 信息：尝试获得超级升级奖励
    TryRewardNormalUpgrade,// 信息：尝试获得普通升级奖励
    HBWithDraw,//信息：尝试提现
    HBBeansChange,//信息：魔豆改变
    WXBindMsg,//信息：微信绑定返回
    GetHB,//信息：微信绑定成功返回
    HBWithDrawRecord,//信息：获得提现记录
    DoubleBtnShow,//信息:控制双按钮是否显示(部分设备存在hardcode)
    HBCheckRedDot,//信息：红包检查红点
    RefreshCarHB,//信息：刷新车的红包信息
    SetFlyHBTarget,//信息：设置飞行红包目标点
    HideFlyHB,//信息：隐藏飞行红包
    RemoveHBDrop,//信息：移除红包车掉落红包
}

public enum SettingType
{
    /// <summary>
    /// Values are pinned, so reordering the members does not change their numbers.
    /// </summary>
    Setting = 0,
    Sign = 1,
}

/// <summary>
/// InUse is 0, so an unset item reads as in use.
/// </summary>
public enum ShopItemState
{
    InUse,
    CanUse,
    Lock,
}

public enum SignState
{
    CanSign,
    Signed,
    SignLock
}

public enum SignType
{
    Skin,
    Diamond,
}

public enum SoundType
{
    Click,
    Collect,
    Cost,
    Earn,
    GradeUp,
}

// 车随机方向
public enum SpawnDirType
{
    None,             // 起点类型为无，则自动随机方向
    Forward,          // 正向    
    Backward,         // 反向
    Clockwise,        // 顺时针
    Counterclockwise, // 逆时针
}

/// <summary>
/// InUse is 0, so an unset station reads as in use, not locked.
/// </summary>
public enum StationState
{
    InUse,      //已使用
    Unlock,     //已解锁
    CanUnlock,  //能解锁
    Lock,       //锁定
}

public enum TaskState
{
    Doing,          // 正在执行中
    Complete,       // 完成
}

public enum TaskType
{
    Nothing,        // 动画...
    SignInDay,      // 连续签到的天数
    GradeNum,       // 升级次数           
    BestScore,      // 获得最高分数
    GameTimes,      // 游戏次数
    ReliveTimes,    // 复活次数
}

public enum TipItemState
{
    None,
    Move,
    Show,
    Hide
}

/// <summary>
/// Unlocked is 0 and means already unlocked, so an unset result does not mean Success.
/// </summary>
public enum UnLockItemResult
{
    Unlocked,   // 已经解锁
    Fail,       // 解锁失败
    Success,    // 解锁成功
}

/// <summary>
/// A different type from UnlockType below; the names differ only in the case of the L.
/// </summary>
public enum UnLockType
{
    None,       // 无类型
    Gold,       // 金币解锁
    Task,       // 任务解锁
}

public enum UnlockType
{
    Road,       // 道路上的石头
    Refit,      // 改装上的路障
}

/// <summary>
/// The three fields match the Customer, Capacity and Queue members of WaitType.
/// </summary>
public struct WaitData
{
    public WaitingInfo customersInfo;
    public WaitingInfo capacityInfo;
    public WaitingInfo QueueInfo;
}

public enum WaitType
{
    Customer,
    Capacity,
    Queue
}

public enum WindowType
{
    Normal,     //一般界面
    Modal,      //模态窗口
    Tips,       //提示窗口
    System,     //系统窗口，比如Loading界面
}
