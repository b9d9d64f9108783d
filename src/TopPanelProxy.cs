/*
 * Runs the main screen's top bar: gold and super-fuel counters, the level and experience bar, the
 * setting, spin and new-car buttons, teaching finger hints, and floating tips that fly across the
 * panel. Init must run once first, to look up every child control, the UI camera and the skin and
 * spin teach records, and to initialise the four child proxies. OnOpen then redraws everything and
 * subscribes to button clicks and Send messages, and OnClose removes exactly the same set. Most
 * later work is driven by those messages, and each handler redraws one part through the Set
 * helpers.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TopPanelProxy : MonoBehaviour
{
    #region 组件相关
    // 各种图标按钮
    private Button btnSetting;  // 设置
    private Button btnLevel;    // 等级
    private Button btnGold;     // 金币
    private Button btnSpin;     // 转盘
    // 数值文本
    private BigNumAnimText txtGold;     // 金币数额
    private BigNumAnimText txtSuper;    // 超级汽油数额
    // 面板和RectTransform组件
    private RectTransform rt;
    private RectTransform levelRT;      // 等级进度条的RectTransform
    private RectTransform expSliderRT;  // 经验条背景的RectTransform
    private RectTransform boostRT;      // 升级按钮的RectTransform
    private RectTransform skinRT;       // 皮肤相关的RectTransform
    private RectTransform fingerSkinRT; // 皮肤解锁手指提示的RectTransform
    private RectTransform fingerSpinRT; // 转盘解锁手指提示的RectTransform
    private RectTransform fingerLevelRT; // 等级按钮手指提示的RectTransform
    private RectTransform spinRT;       // 转盘按钮的RectTransform
    // 等级相关
    private Text txtLevel;  // 等级数值
    private Image imgFill;  // 经验条的Image（用于填充效果）
    // 动画组件
    private Animator newSignAnim;   // 新签到功能动画
    private Animation expAnim;      // 经验动画
    private Camera uiCamera;        // UI专用摄像机
    // 子窗口代理
    private OrderProxy orderProxy;          // 订单窗口
    private BonusPanelProxy bonusPanelProxy; // 奖励窗口
    private BoostPanelProxy boostPanelProxy; // 升级/加速窗口
    private NewSkinProxy newSkinProxy;      // 皮肤窗口
    #endregion

    #region 相关功能
    // DoTween动画管理
    private Tweener expTW;              // 经验条动画
    private Tweener spinTW;             // 转盘按钮动画
    private Tweener upgradeTW;          // 升级按钮动画
    // 教学相关
    private TeachInfo teachSkin;        // 皮肤解锁教学
    private TeachInfo teachSpin;        // 转盘解锁教学
    // 调试窗口
    private const int CHEAT_COUNT = 5;  // 打开调试窗口的点击次数
    private int m_clickCount;           // 当前点击次数
    #endregion

    #region 解锁相关
    /// <summary>
    /// Y at which the boost panel rests when raised; Init places it there and an up move in
    /// OnMoveBoostRoot returns it there.
    /// </summary>
    private float boostUpPos;      // 升级按钮收起位置

    #endregion

    #region 各种位置
    /// <summary>
    /// X positions used to slide the new-car button in during its teach step, from 500 to 307.
    /// </summary>
    private float showPos = 307;    // 皮肤出来操作栏中的位置
    private float hidePos = 500;    // 皮肤隐藏操作栏中的位置

    /// <summary>
    /// The same for the spin button, from -450 to -310.
    /// </summary>
    private float showSpinPos = -310;       // 转盘出来操作栏中的位置
    private float hideSpinPos = -450;       // 转盘隐藏操作栏中的位置

    /// <summary>
    /// Y targets for OnMoveBoostRoot: down sends the boost panel to -215 and the spin button to
    /// 145; up sends them to boostUpPos and 350.
    /// </summary>
    private float boostDownPos = -215;  // 升级按钮弹出位置
    private float spinUpPos = 350;      // 转盘按钮弹出位置
    private float spinDownPos = 145;    // 转盘按钮弹下去位置

    /// <summary>
    /// The gold counter's RectTransform, set in Init and readable from outside.
    /// </summary>
    public RectTransform CurGoldRT { get; private set; }
    #endregion

    #region 业务逻辑

    // 等级条动
    private bool isSkipFillAnim = true;

    /// <summary>
    /// Tip objects taken from the pool that their own tween chain has not yet recycled.
    /// </summary>
    private List<RectTransform> tipRTList = new List<RectTransform>();

    // 特色动画
    private List<Tweener> refitTWList = new List<Tweener>();

    /// <summary>
    /// Example: assigning 5 opens CheatWindow and resets the count to 0, so counting starts over
    /// for the next round.
    /// </summary>
    public int ClickCount
    {
        get
        {
            return m_clickCount;
        }
        set
        {
            m_clickCount = value;
            if (m_clickCount >= CHEAT_COUNT)// 一定的次数将会打开调试窗口
            {
                Singleton<WindowMgr>.Instance.OpenWindow<CheatWindow>();
                m_clickCount = 0;
            }
        }
    }
    #endregion

    /// <summary>
    /// Every control is found by a fixed child path, so a renamed child breaks the lookup. Finger
    /// hints start off, the boost and spin roots start raised, and the sign animator stays off
    /// until CheckSignAnim decides.
    /// </summary>
    public void Init()
    {
        // 组件赋值
        rt = GetComponent<RectTransform>();

        newSignAnim = Util.GetChildControl<Animator>(gameObject, "Head/btnSetting");
        btnSpin = Util.GetChildControl<Button>(gameObject, "btnSpin");
        btnLevel = Util.GetChildControl<Button>(gameObject, "Head/btnLevel");
        btnSetting = Util.GetChildControl<Button>(gameObject, "Head/btnSetting");
        btnGold = Util.GetChildControl<Button>(gameObject, "Head/bottomGold/txtGold");
        txtGold = Util.GetChildControl<BigNumAnimText>(gameObject, "Head/bottomGold/txtGold");
        txtSuper = Util.GetChildControl<BigNumAnimText>(gameObject, "Head/bottomDiamond/txtSuper");

        boostRT = Util.GetChildControl<RectTransform>(gameObject, "Boost");
        spinRT = Util.GetChildControl<RectTransform>(gameObject, "btnSpin");
        
        CurGoldRT = Util.GetChildControl<RectTransform>(gameObject, "Head/bottomGold/txtGold");
        fingerSpinRT = Util.GetChildControl<RectTransform>(gameObject, "btnSpin/hand");
        fingerSkinRT = Util.GetChildControl<RectTransform>(gameObject, "btnNewCar/hand");
        fingerLevelRT = Util.GetChildControl<RectTransform>(gameObject, "Head/hand");

        levelRT = Util.GetChildControl<RectTransform>(gameObject, "Head/levelProgress");
        txtLevel = Util.GetChildControl<Text>(gameObject, "Head/levelProgress/txtLevel");
        imgFill = Util.GetChildControl<Image>(gameObject, "Head/levelProgress/imgBG/imgFill");
        expAnim = Util.GetChildControl<Animation>(gameObject, "Head/levelProgress/imgBG");
        bonusPanelProxy = Util.GetChildControl<BonusPanelProxy>(gameObject, "Bonus");
        boostPanelProxy = Util.GetChildControl<BoostPanelProxy>(gameObject, "Boost");
        newSkinProxy = Util.GetChildControl<NewSkinProxy>(gameObject, "btnNewCar");
        orderProxy = Util.GetChildControl<OrderProxy>(gameObject, "Order");

        skinRT = Util.GetChildControl<RectTransform>(gameObject, "btnNewCar");
        expSliderRT = Util.GetChildControl<RectTransform>(gameObject, "Head/levelProgress/imgBG");
        // The scene needs an object tagged UICamera; it turns screen points into panel-local
        // points for tips and experience effects.
        uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        teachSkin = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_SKIN);
        teachSpin = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_SPIN);

        // 重置位置
        Util.SetActiveExten(fingerSkinRT.gameObject, false);
        Util.SetActiveExten(fingerSpinRT.gameObject, false);
        Util.SetActiveExten(fingerLevelRT.gameObject, false);
        Util.SetRectPosY(boostRT, boostUpPos);
        Util.SetRectPosY(spinRT, spinUpPos);
        
        // 各子窗口初始化
        newSkinProxy.Init();
        bonusPanelProxy.Init();
        boostPanelProxy.Init();
        orderProxy.Init();
        // 关闭动画
        newSignAnim.enabled = false;
    }

    /// <summary>
    /// The panel is redrawn before any message can arrive. The handlers registered here must match
    /// OnClose one for one, or a handler would outlive the panel or be added twice on the next
    /// open.
    /// </summary>
    public void OnOpen()
    {
        // 刷新显示
        RefreshBtn();
        Refresh();
        CheckSignAnim();

        // 绑定按钮事件
        btnLevel.onClick.AddListener(OnBtnLevelClick);
        btnSetting.onClick.AddListener(OnBtnSetClick);
        btnGold.onClick.AddListener(OnBtnGoldClick);
        btnSpin.onClick.AddListener(OnBtnSpinClick);

        // 注册通告监听
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);         // 等级改变
        Send.RegisterMsg(SendType.DiamondChange, OnSuperChange);       // 超级汽油改变
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);           // 金币改变
        Send.RegisterMsg(SendType.CanGradeUp, OnCanGradeUp);           // 能否升级
        Send.RegisterMsg(SendType.ExpChange, OnExpChange);             // 经验改变
        Send.RegisterMsg(SendType.WorldChange, OnWorldChange);         // 世界改变
        Send.RegisterMsg(SendType.CanShowTeach, OnCanShowTeach);
        Send.RegisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.RegisterMsg(SendType.CreateRefitTip, OnCreateRefitTip);
        Send.RegisterMsg(SendType.CreateDriveTip, OnCreateDriveTip);
        Send.RegisterMsg(SendType.CreateExpEffect, OnCreateExpEffect);
        Send.RegisterMsg(SendType.OnBtnNewCarClick, OnBtnNewCarClick);
        Send.RegisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.RegisterMsg(SendType.SignDayChange, OnSignDayChange);
        Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);

        // 代理打开
        orderProxy.OnOpen();
        newSkinProxy.OnOpen();
        bonusPanelProxy.OnOpen();
        boostPanelProxy.OnOpen();
    }

    public void OnClose()
    {
        // 移除按钮
        btnLevel.onClick.RemoveListener(OnBtnLevelClick);
        btnSetting.onClick.RemoveListener(OnBtnSetClick);
        btnGold.onClick.RemoveListener(OnBtnGoldClick);
        btnSpin.onClick.RemoveListener(OnBtnSpinClick);

        // 注销订阅的通告
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.DiamondChange, OnSuperChange);
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.CanGradeUp, OnCanGradeUp);
        Send.UnregisterMsg(SendType.ExpChange, OnExpChange);
        Send.UnregisterMsg(SendType.WorldChange, OnWorldChange);
        Send.UnregisterMsg(SendType.CanShowTeach, OnCanShowTeach);
        Send.UnregisterMsg(SendType.MoveBoostRoot, OnMoveBoostRoot);
        Send.UnregisterMsg(SendType.CreateRefitTip, OnCreateRefitTip);
        Send.UnregisterMsg(SendType.CreateDriveTip, OnCreateDriveTip);
        Send.UnregisterMsg(SendType.CreateExpEffect, OnCreateExpEffect);
        Send.UnregisterMsg(SendType.OnBtnNewCarClick, OnBtnNewCarClick);
        Send.UnregisterMsg(SendType.RefreshDaily, OnRefreshDaily);
        Send.UnregisterMsg(SendType.SignDayChange, OnSignDayChange);
        Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);

        // 子窗口关闭
        orderProxy.OnClose();
        newSkinProxy.OnClose();
        bonusPanelProxy.OnClose();
        boostPanelProxy.OnClose();
    }

    /// <summary>
    /// Config loading, a sign-day change and a daily reset can each change whether the sign
    /// animation should play, so all three re-run CheckSignAnim.
    /// </summary>
    private void OnJsonFinish(params object[] _objs)
    {
        CheckSignAnim();
    }

    private void OnSignDayChange(params object[] _objs)
    {
        CheckSignAnim();
    }

    private void OnRefreshDaily(params object[] _objs)
    {
        CheckSignAnim();
    }

    // 点击转盘
    private void OnBtnSpinClick()
    {
        // Opening the spin window counts as finishing the spin teach and hides its finger hint.
        Singleton<WindowMgr>.Instance.OpenWindow<SpinWindow>();

        if (!teachSpin.HasTeach())
        {
            teachSpin.SetHasTeach(true);
        }

        Util.SetActiveExten(fingerSpinRT.gameObject, false);
    }

    // 超级汽油变化
    private void OnSuperChange(params object[] _objs)
    {
        SetSuper();
    }

    // 是否能够教学
    private void OnCanShowTeach(params object[] _objs)
    {
        // The message carries the TeachInfo being unlocked. ShowBtn acts only when that is the
        // same object as this panel's skin or spin record.
        var showInfo = (TeachInfo)_objs[0];
        // 车辆解锁
        ShowBtn(showInfo, teachSkin, skinRT, hidePos, showPos);
        // Each finger hint follows IsEqualLevel on its own teach record.
        Util.SetActiveExten(fingerSkinRT.gameObject, teachSkin.IsEqualLevel());
        // 转盘解锁
        if (Singleton<JsonMgr>.Instance.CurJsonInfo.spin_enabled)
        {
            // The spin button is slid in and hinted only when the config enables spin.
            ShowBtn(showInfo, teachSpin, spinRT, hideSpinPos, showSpinPos);
            Util.SetActiveExten(fingerSpinRT.gameObject, teachSpin.IsEqualLevel());
        }
        // Finishing the skin teach switches the setting button to its sign icon, so the icon is
        // checked again here.
        SetSettingIcon();
    }

    /// <summary>
    /// The setting button's attention animation runs only when signing is enabled in the config,
    /// SignMgr reports a signable day and the skin teach is done; with signing disabled it is
    /// switched off.
    /// </summary>
    private void CheckSignAnim()
    {
        if (Singleton<JsonMgr>.Instance.CurJsonInfo.sign_enable == true)
        {
            newSignAnim.enabled = Singleton<SignMgr>.Instance.HasCanSign() && teachSkin.HasTeach();
        }
        else
        {
            newSignAnim.enabled = false;
        }
    }

    /// <summary>
    /// With signing disabled the sprite is left as it is; otherwise btnSign shows only after the
    /// skin teach.
    /// </summary>
    private void SetSettingIcon()
    {
        if (Singleton<JsonMgr>.Instance.CurJsonInfo.sign_enable == true)
        {
            string iconName = teachSkin.HasTeach() ? "btnSign" : "btnSet";
            ToolMgr.SetSprite(btnSetting.image, iconName);
        }
        CheckSignAnim();
    }

    // 点击新车按钮
    private void OnBtnNewCarClick(params object[] _objs)
    {
        // This is the same teach-and-hide step as for the spin button, triggered here by the
        // new-car click message.
        if (!teachSkin.HasTeach())
        {
            teachSkin.SetHasTeach(true);
        }

        Util.SetActiveExten(fingerSkinRT.gameObject, false);
    }

    /// <summary>
    /// A world change cancels all tips still in flight and recycles them.
    /// </summary>
    private void OnWorldChange(params object[] _objs)
    {
        ClearTip();
    }

    private void OnMoveBoostRoot(params object[] _objs)
    {
        // _objs[0] being true moves both roots down and false moves both up; both use the same
        // flag.
        MoveUpgradePos((bool)_objs[0], boostRT, ref upgradeTW, boostUpPos, boostDownPos);
        MoveUpgradePos((bool)_objs[0], spinRT, ref spinTW, spinUpPos, spinDownPos);
    }

    private void OnCreateDriveTip(params object[] _objs)
    {
        // 参数
        Vector3 spawnPos = (Vector3)_objs[0];
        Vector3 refitPos = (Vector3)_objs[1];
        string iconName = (string)_objs[2];
        float totalTime = (float)_objs[3];

        // 将世界坐标转换为UI坐标
        spawnPos = Camera.main.WorldToScreenPoint(spawnPos);
        // The spawn point goes from world space through the main camera to screen space, then
        // through the UI camera into rt's local space, so the drive tip starts over the object on
        // screen.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, spawnPos, uiCamera, out Vector2 localPos);
        
        CreateUITip(localPos, refitPos, iconName, totalTime, "imgDrive");
    }

    private void OnCreateRefitTip(params object[] _objs)
    {
        Vector3 refitPos = (Vector3)_objs[0];
        string iconName = (string)_objs[1];
        float totalTime = (float)_objs[2];

        // A refit tip has no spawn point and starts at anchored position zero.
        CreateUITip(Vector3.zero, refitPos, iconName, totalTime, "imgRefit");
    }

    private void OnCreateExpEffect(params object[] _objs)
    {
        // Skipped while the experience bar object itself is inactive.
        if (!expSliderRT.gameObject.activeSelf)
        {
            return;
        }

        Vector3 spawnPos = (Vector3)_objs[0];
        // The flash flies for 0.65 s toward the bar's anchored position, and the bar's animation
        // plays when it arrives.
        float animTime = 0.65f;

        // 世界坐标转UI坐标
        spawnPos = Camera.main.WorldToScreenPoint(spawnPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(expSliderRT, spawnPos, uiCamera, out Vector2 localPos);

        // 经验闪光
        var rt = Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.Exp, localPos, expSliderRT).GetComponent<RectTransform>();
        rt.anchoredPosition3D = localPos;
        rt.DOAnchorPos(expSliderRT.anchoredPosition,animTime).OnComplete(() => 
        {
            expAnim.Play();
        });
    }

    // 处理升级事件
    private void OnCanGradeUp(params object[] _objs)
    {
        // Showing the level-up button also hides the progress bar; see SetLevelActive.
        SetLevelActive(true);
    }

    private void OnGoldChange(params object[] _objs)
    {
        SetGold();
    }

    private void OnExpChange(params object[] _objs)
    {
        SetExp();
    }

    private void OnGradeChange(params object[] _objs)
    {
        Refresh();
    }

    // 主显示区间刷新
    private void Refresh()
    {
        // This is the full redraw used on open and after a grade change, and SetLevelActive reads
        // the current CanGradeUp result.
        SetSettingIcon();
        SetExp();
        SetGold();
        SetSuper();
        SetLevel();
        SetLevelActive(Singleton<GradeMgr>.Instance.CanGradeUp());
    }

    // 按钮移动
    private void MoveUpgradePos(bool isDown, RectTransform rt, ref Tweener tw, float up, float down)
    {
        // Killing the previous tween through the ref field keeps quick up and down messages from
        // running at once; the new tween is stored back for the next call.
        if (tw != null)
        {
            tw.Kill();
        }
        float animTime = 0.25f;
        // Example: isDown true on the boost root tweens it to Y -215 over 0.25 s.
        float posY = isDown ? down : up;
        tw  = rt.DOAnchorPosY(posY, animTime);
    }

    // 设置经验条
    private void SetExp()
    {
        float animTime = 0.2f;
        if (expTW != null)
        {
            expTW.Kill();
        }
        
        // The first call snaps the fill to GradeProgress; later calls tween it over 0.2 s, and any
        // running fill tween is killed first.
        if (isSkipFillAnim)
        {
            imgFill.fillAmount = Singleton<GradeMgr>.Instance.GradeProgress();
            isSkipFillAnim = false;
            return;
        }
        expTW = imgFill.DOFillAmount(Singleton<GradeMgr>.Instance.GradeProgress(), animTime);
    }

    // 设置金币数额
    private void SetGold()
    {
        // The counter is given the current gold, wrapped in a BigNumber, as its target.
        txtGold.SetTarget(new BigNumber(Singleton<CurrencyMgr>.Instance.CurrentGold));
    }

    // 设置超级汽油数额
    private void SetSuper()
    {
        txtSuper.SetTarget(new BigNumber(Singleton<CurrencyMgr>.Instance.SuperGold));
    }

    // 设置等级数额
    private void SetLevel()
    {
        // Returns quietly when the level label was not found.
        if (txtLevel == null)
        {
            return;
        }
        // The label is the translated Level key, a space and the current grade number.
        txtLevel.text = RefLanguage.GetValue("Level") + " " + Singleton<GradeMgr>.Instance.CurGrade;
    }

    // 设置等级激活
    private void SetLevelActive(bool isCanUpgrade)
    {
        // The level-up button and the progress bar are shown as alternatives, never both.
        btnLevel.gameObject.SetActive(isCanUpgrade);
        // Until the level-up teach is recorded, a finger hint appears and the DelayHide coroutine
        // is started.
        if (isCanUpgrade && !Singleton<GradeMgr>.Instance.LvUpTeach)
        {
            fingerLevelRT.gameObject.SetActive(true);
            CoDelegator.Coroutine(DelayHide());
        }
        levelRT.gameObject.SetActive(!isCanUpgrade);
    }

    // 点击升级按钮
    private void OnBtnLevelClick()
    {
        // A click ends with the same state DelayHide reaches on timeout: level collect opened, the
        // teach recorded and the hint hidden.
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        //  升级
        Send.SendMsg(SendType.OpenLevelCollect);
        Singleton<GradeMgr>.Instance.LvUpTeach = true;
        fingerLevelRT.gameObject.SetActive(false);
        // DelayHide() makes a new iterator here; CoDelegator stops the running one by its type.
        CoDelegator.StopCoroutineEx(DelayHide());
    }

    // 协程隐藏升级框
    private IEnumerator DelayHide()
    {
        // If the player has not clicked after 10 seconds, the same steps run without the click
        // sound.
        yield return new WaitForSeconds(10);
        Send.SendMsg(SendType.OpenLevelCollect);
        Singleton<GradeMgr>.Instance.LvUpTeach = true;
        fingerLevelRT.gameObject.SetActive(false);
        CoDelegator.StopCoroutineEx(DelayHide());
    }

    // 点击设置按钮
    private void OnBtnSetClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.OpenWindow<SettingWindow>();
    }

    private void CreateUITip(Vector3 spawnPos, Vector3 refitPos, string iconDes, float totalTime, string imgName)
    {
        // The tip object comes from ObjectPool and goes back to it in RecycleFunc or ClearTip.
        var refitRT = Singleton<ObjectPool>.Instance.Get("Env", imgName, transform, false).GetComponent<RectTransform>();
        var image = refitRT.GetComponent<Image>();
        float scaleTime = 0.1f;
        // Example: totalTime 1.0 gives 0.1 s to grow, 0.8 s to move and 0.1 s to shrink.
        float animTime = totalTime - scaleTime * 2;
        // Every tip is recorded, with the tween of its running step, so a world change can stop and
        // recycle the ones still showing.
        tipRTList.Add(refitRT);
        Tweener tw = null;

        // Only refit tips change sprite; drive tips keep their prefab image and ignore iconDes.
        if (imgName == "imgRefit")
        {
            ToolMgr.SetSprite(image, iconDes);
        }

        // 定位UI的 anchorposition
        refitPos = Camera.main.WorldToScreenPoint(refitPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, refitPos, uiCamera, out Vector2 anchorPos);

        // The tip starts at spawnPos with scale zero, so it is invisible until the first tween
        // grows it.
        refitRT.anchoredPosition3D = spawnPos;
        refitRT.localScale = Vector3.zero;
        refitRT.gameObject.SetActive(true);

        // The local functions share the captured tw. Each step removes the finished tween from
        // refitTWList and adds the next, so only the running step stays listed for ClearTip to
        // kill.
        void RecycleFunc()
        {
            refitTWList.Remove(tw);
            tipRTList.Remove(refitRT);
            Singleton<ObjectPool>.Instance.Recycle(refitRT.gameObject);
        }

        void EndFunc()
        {
            refitTWList.Remove(tw);
            refitTWList.Add(tw = refitRT.DOScale(0, scaleTime).OnComplete(RecycleFunc));
        }

        void ScaleFunc()
        {
            refitTWList.Remove(tw);
            refitTWList.Add(tw = refitRT.DOAnchorPos(anchorPos, animTime).OnComplete(EndFunc));
        }

        // Starts the chain: the tip grows, ScaleFunc moves it to the target, EndFunc shrinks it,
        // and RecycleFunc returns it to the pool.
        refitTWList.Add(tw = refitRT.DOScale(1, scaleTime).OnComplete(ScaleFunc));
    }

    private void ClearTip()
    {
        // The tips still showing are recycled and their tweens killed, so none of them recycles its
        // tip again later.
        var list = tipRTList.Where(x => x.gameObject.activeSelf).ToList();
        // Only active tips are recycled, since inactive ones have already gone back to the pool.
        foreach(var tipRT in list)
        {
            Singleton<ObjectPool>.Instance.Recycle(tipRT.gameObject);
        }
        tipRTList.Clear();
        foreach (var tw in refitTWList)
        {
            tw.Kill();
        }
        refitTWList.Clear();
    }

    private void RefreshBtn()
    {
        // The new-car and spin buttons stay hidden until their teach steps are done; spin also
        // needs spin_enabled in the config.
        Util.SetActiveExten(newSkinProxy.gameObject, teachSkin.HasTeach());
        Util.SetActiveExten(btnSpin.gameObject, teachSpin.HasTeach() && Singleton<JsonMgr>.Instance.CurJsonInfo.spin_enabled);
    }

    private void ShowBtn(TeachInfo showInfo, TeachInfo _teachInfo, RectTransform rt, float hidePos, float showPos)
    {
        // Only the button whose teach record is the one in the message is affected.
        if (showInfo != _teachInfo)
        {
            return;
        }
        _teachInfo.SetHasTeach(true);
        rt.gameObject.SetActive(true);
        // The button snaps to its hidden X, then slides to its shown X over 0.65 s, for example
        // the new-car button from 500 to 307; NexTeach then moves the teaching sequence on.
        rt.anchoredPosition = new Vector2(hidePos, rt.anchoredPosition.y);
        rt.DOAnchorPosX(showPos, 0.65f);
        Send.SendMsg(SendType.NexTeach);
    }

    // 点击金币
    private void OnBtnGoldClick()
    {
    }
}
