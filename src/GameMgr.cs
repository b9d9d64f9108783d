/*
 * Start does all setup in one frame, and hasInit is set only at its end. Until then, Update, the
 * focus callbacks and quit do nothing. The sixteen managers and views that need per-frame work are
 * called from Update in one fixed list, so their order each frame is the order of these lines.
 * Focus changes are passed on only as messages. Quit calls Clear on the managers in an order close
 * to the reverse of setup.
 */
using UnityEngine;

/// <summary>
/// 游戏入口：Main 场景唯一的物体。按依赖顺序初始化各管理器与视图，打开主界面并开始战斗；
/// 每帧驱动普通管理器的 Update，失去焦点或暂停时保存时间，退出时清理。
/// </summary>
public class GameMgr : SingletonMonoBehavior<GameMgr>
{
    /// <summary>
    /// Stays false if any Init in Start throws, which leaves per-frame, focus and quit handling
    /// switched off.
    /// </summary>
    private bool hasInit = false;

    private void Start()
    {
        // UI 根节点（UIRootTwoD、画布与 UICamera）
        Instantiate(Resources.Load<GameObject>("UI/UIRoot"));

        // GradeMgr.Init registers its AddExp, OpenLevelCollect and GradeUpClick handlers, so it
        // runs before anything that may send those messages.
        Singleton<SettingsMgr>.Instance.Init();
        Singleton<GradeMgr>.Instance.Init();
        Singleton<SignMgr>.Instance.Init();

        Singleton<TimeMgr>.Instance.Init();
        Singleton<CurrencyMgr>.Instance.Init();
        Singleton<WorldMgr>.Instance.Init();
        Singleton<BottomDataMgr>.Instance.Init();
        Singleton<TeachMgr>.Instance.Init();
        Singleton<WaitingMgr>.Instance.Init();
        Singleton<RoadMgr>.Instance.Init();
        Singleton<RefitMgr>.Instance.Init();
        Singleton<PlayerMgr>.Instance.Init();
        Singleton<BonusMgr>.Instance.Init();
        Singleton<EarnMgr>.Instance.Init();
        Singleton<SaboteurMgr>.Instance.Init();
        Singleton<HumanMgr>.Instance.Init();
        Singleton<PathMgr>.Instance.Init();
        Singleton<SkinMgr>.Instance.Init();
        Singleton<CarMgr>.Instance.Init();
        Singleton<CarViews>.Instance.Init();
        Singleton<ParticleMgr>.Instance.Init();
        Singleton<ParkMgr>.Instance.Init();

        // The view singletons are set up only after every manager in the block above.
        Singleton<ParkViews>.Instance.Init();
        Singleton<HumanViews>.Instance.Init();
        Singleton<RoadViews>.Instance.Init();
        Singleton<RefitViews>.Instance.Init();
        Singleton<PlaneView>.Instance.Init();
        Singleton<SceneViews>.Instance.Init();
        Singleton<TrafficLightMgr>.Instance.Init();
        Singleton<SaboteurView>.Instance.Init();
        Singleton<BonusHumanView>.Instance.Init();
        // SkinViews is reached through SingletonMonoBehavior, unlike the other calls here, and is
        // cleared the same way on quit.
        SingletonMonoBehavior<SkinViews>.Instance.Init();

        Singleton<FacilityMgr>.Instance.Init();
        Singleton<SpinMgr>.Instance.Init();
        Singleton<PurchMgr>.Instance.Init();
        Singleton<RateMgr>.Instance.Init();
        Singleton<SuperManagerMgr>.Instance.Init();
        Singleton<UltraMgr>.Instance.Init();
        Singleton<OrderMgr>.Instance.Init();
        Singleton<OfflineMgr>.Instance.Init();

        // BattleMgr is set up last. The main window is opened before StartBattle, and hasInit is
        // raised only after both.
        Singleton<BattleMgr>.Instance.Init();
        Singleton<WindowMgr>.Instance.OpenWindow<MainWindow>();
        Singleton<BattleMgr>.Instance.StartBattle();
        hasInit = true;
    }

    private void Update()
    {
        if (!hasInit)
        {
            return;
        }
        // The order of these calls is the order in which the managers advance every frame.
        Singleton<WorldMgr>.Instance.Update();
        Singleton<CarMgr>.Instance.Update();
        Singleton<HumanMgr>.Instance.Update();
        Singleton<BonusMgr>.Instance.Update();
        Singleton<TeachMgr>.Instance.Update();
        Singleton<TrafficLightMgr>.Instance.Update();
        Singleton<PlayerMgr>.Instance.Update();
        Singleton<OrderMgr>.Instance.Update();
        Singleton<SaboteurMgr>.Instance.Update();
        Singleton<SaboteurView>.Instance.Update();
        Singleton<SceneViews>.Instance.Update();
        Singleton<SkinMgr>.Instance.Update();
        Singleton<SuperManagerMgr>.Instance.Update();
        Singleton<UltraMgr>.Instance.Update();
        Singleton<WaitingMgr>.Instance.Update();
        Singleton<SignMgr>.Instance.Update();
    }

    private void OnApplicationFocus(bool focus)
    {
        OnFocusChange(focus);
    }

    private void OnApplicationPause(bool pause)
    {
        // A pause is treated as losing focus, and a resume as getting it back. If both callbacks
        // fire, the messages below go out twice.
        OnFocusChange(!pause);
    }

    /// <summary>
    /// 失去焦点或暂停：保存离线时间；回到焦点：计算离开的时间
    /// </summary>
    private void OnFocusChange(bool focus)
    {
        if (!hasInit)
        {
            return;
        }
        // Getting focus back sends only FocusOn, while losing it sends FocusOut followed by
        // SaveLastTime.
        if (focus)
        {
            Send.SendMsg(SendType.FocusOn);
        }
        else
        {
            Send.SendMsg(SendType.FocusOut);
            Send.SendMsg(SendType.SaveLastTime);
        }
    }

    private void OnApplicationQuit()
    {
        if (!hasInit)
        {
            return;
        }
        // This runs mostly in the reverse of Start's Init order. SettingsMgr and ParticleMgr get
        // no Clear call here.
        Singleton<OfflineMgr>.Instance.Clear();
        Singleton<OrderMgr>.Instance.Clear();
        Singleton<BattleMgr>.Instance.Clear();
        Singleton<UltraMgr>.Instance.Clear();
        Singleton<SuperManagerMgr>.Instance.Clear();
        Singleton<RateMgr>.Instance.Clear();
        Singleton<PurchMgr>.Instance.Clear();
        Singleton<SpinMgr>.Instance.Clear();
        Singleton<FacilityMgr>.Instance.Clear();
        SingletonMonoBehavior<SkinViews>.Instance.Clear();
        Singleton<BonusHumanView>.Instance.Clear();
        Singleton<SaboteurView>.Instance.Clear();
        Singleton<TrafficLightMgr>.Instance.Clear();
        Singleton<SceneViews>.Instance.Clear();
        Singleton<PlaneView>.Instance.Clear();
        Singleton<RefitViews>.Instance.Clear();
        Singleton<RoadViews>.Instance.Clear();
        Singleton<HumanViews>.Instance.Clear();
        Singleton<ParkViews>.Instance.Clear();
        Singleton<ParkMgr>.Instance.Clear();
        Singleton<CarViews>.Instance.Clear();
        Singleton<CarMgr>.Instance.Clear();
        Singleton<SkinMgr>.Instance.Clear();
        Singleton<PathMgr>.Instance.Clear();
        Singleton<HumanMgr>.Instance.Clear();
        Singleton<SaboteurMgr>.Instance.Clear();
        Singleton<EarnMgr>.Instance.Clear();
        Singleton<BonusMgr>.Instance.Clear();
        Singleton<PlayerMgr>.Instance.Clear();
        Singleton<RefitMgr>.Instance.Clear();
        Singleton<RoadMgr>.Instance.Clear();
        Singleton<WaitingMgr>.Instance.Clear();
        Singleton<TeachMgr>.Instance.Clear();
        Singleton<BottomDataMgr>.Instance.Clear();
        Singleton<WorldMgr>.Instance.Clear();
        Singleton<CurrencyMgr>.Instance.Clear();
        Singleton<TimeMgr>.Instance.Clear();
        Singleton<SignMgr>.Instance.Clear();
        Singleton<GradeMgr>.Instance.Clear();
    }
}
