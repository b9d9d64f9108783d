/*
 * Main game screen: it finds its child panels and effects once, forwards touches on the control
 * image as messages, and counts taps to trigger rewards. InitCtrl looks up every child and calls
 * each sub-panel's Init. OnOpen and OnClose then pass the open or close to the four panels in a
 * fixed order and send the HideFlyHB message with true or false. Update shows or hides the two
 * bonus particle systems each frame and runs down the tap cooldown that CountClick reads.
 * curWorldInfo is set on open and on each WorldChange message, and it decides whether five taps
 * open the collect window or the ad reward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainWindow : BaseWindowWrapper<MainWindow>
{
    /// <summary>
    /// Filled in InitCtrl rather than in the inspector; tap particles from OnCreateClickEffect are
    /// parented under it.
    /// </summary>
    [HideInInspector]
    public RectTransform clickRootRT;

    MaskProxy maskProxy;
    ClickTeach clickTeachProxy;
    TopPanelProxy topPanelProxy;
    BottomPanelProxy bottomPanelProxy;

    EventTrigger imgCtrl;
    ParticleSystem psGold;
    ParticleSystem psSpeed;

    /// <summary>
    /// Seconds that must pass after one ad trigger in CountClick before the next one can fire;
    /// curClickTime counts down from this value in Update.
    /// </summary>
    float coolDownTime = 0.5f;
    WorldInfo curWorldInfo;
    /// <summary>
    /// Taps since the last trigger; either branch of CountClick resets it to zero once it reaches
    /// five.
    /// </summary>
    int clickCount;
    float curClickTime = 0;

    protected override void InitCtrl()
    {
        imgCtrl = Util.GetChildControl<EventTrigger>(this.gameObject, "imgCtrl");
        maskProxy = Util.GetChildControl<MaskProxy>(this.gameObject, "Root/Mask");
        clickTeachProxy = Util.GetChildControl<ClickTeach>(this.gameObject, "Root/ClickTeach");
        topPanelProxy = Util.GetChildControl<TopPanelProxy>(this.gameObject, "Root/TopPanel");
        bottomPanelProxy = Util.GetChildControl<BottomPanelProxy>(this.gameObject, "Root/BottomPanel");
        clickRootRT = Util.GetChildControl<RectTransform>(this.gameObject, "ClickRoot");
        psGold = Util.GetChildControl<ParticleSystem>(this.gameObject, "PS_Gold");
        psSpeed = Util.GetChildControl<ParticleSystem>(this.gameObject, "PS_Speed");
        // Both effects start hidden; Update turns each on only while its global bonus is up.
        psGold.gameObject.SetActive(false);
        psSpeed.gameObject.SetActive(false);

        InitPanel();

        // Hands the HBDropCtrl singleton the child object of the same name to work with.
        SingletonMonoBehavior<HBDropCtrl>.Instance.Init(Util.GetChildControl<Transform>(gameObject, "HBDropCtrl").gameObject);
    }

    protected override void OnOpen()
    {
        OnOpenPanel();
        // Caches the current world's info so CountClick can check HasReward on each tap without a
        // lookup; WorldChange refreshes it.
        curWorldInfo = Singleton<WorldMgr>.Instance.worldInfoList[Singleton<WorldMgr>.Instance.WorldID];
        // Sent with true on open and with false in OnClose, so receivers see the two as a pair.
        Send.SendMsg(SendType.HideFlyHB, true);
    }

    protected override void OnClose()
    {
        // The base close runs before the four panels get their OnClose.
        base.OnClose();
        OnClosePanel();
        Send.SendMsg(SendType.HideFlyHB, false);
    }

    private void Update()
    {
        //金币翻倍动效属性
        SetPSActive(BonusType.DoubleSpeed, psSpeed.gameObject);
        // Runs every frame; SetPSActive only touches the object when its state must change.
        SetPSActive(BonusType.DoubleGold, psGold.gameObject);

        // The cooldown only runs down while positive, so it can end slightly below zero, which
        // CountClick treats the same as zero.
        if (curClickTime > 0)
        {
            curClickTime -= Time.deltaTime;
        }
    }

    protected override void InitMsg()
    {
        // These three listeners are removed in ClearMsg with the same handlers, so the pair must
        // stay in step.
        Util.AddListener(imgCtrl, EventTriggerType.PointerDown, OnPointDown);
        Util.AddListener(imgCtrl, EventTriggerType.PointerUp, OnPointUp);
        Util.AddListener(imgCtrl, EventTriggerType.Drag, OnDrag);

        //特效相关
        Send.RegisterMsg(SendType.CreateClickEffect, OnCreateClickEffect);
        Send.RegisterMsg(SendType.CreateAutoClickEffect, OnCreateAutoClickEffect);
        Send.RegisterMsg(SendType.WorldChange, WorldChange);
        Send.RegisterMsg(SendType.SetFlyHBTarget, OnSetFlyHBTarget);
    }

    protected override void ClearMsg()
    {
        Util.RemoveListener(imgCtrl, EventTriggerType.PointerDown, OnPointDown);
        Util.RemoveListener(imgCtrl, EventTriggerType.PointerUp, OnPointUp);
        Util.RemoveListener(imgCtrl, EventTriggerType.Drag, OnDrag);

        //特效相关
        Send.UnregisterMsg(SendType.CreateClickEffect, OnCreateClickEffect);
        Send.UnregisterMsg(SendType.CreateAutoClickEffect, OnCreateAutoClickEffect);
        Send.UnregisterMsg(SendType.WorldChange, WorldChange);
        Send.UnregisterMsg(SendType.SetFlyHBTarget, OnSetFlyHBTarget);
    }

    private void OnCreateAutoClickEffect(object[] _objs)
    {
        // Passes Vector2.zero with the RectTransform from the first argument as the parent, unlike
        // a tap effect, which uses clickRootRT.
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.autoClick, Vector2.zero, _objs[0] as RectTransform);
    }

    private void OnCreateClickEffect(object[] _objs)
    {
        // The first argument must be a boxed Vector2, or the unboxing cast throws.
        var _v = (Vector2)_objs[0];
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.click, _v, clickRootRT);
    }

    // 飞行红包 (config, gain, pos, auto, count, animFly)：从 pos 飞向主界面
    private void OnSetFlyHBTarget(object[] objs)
    {
        // Arguments are read in order as config, amount, start position, auto flag, count and fly
        // flag; this window's position is passed as the end point.
        SingletonMonoBehavior<GainCoinCtrl>.Instance.ShowFlyEffect((HBConfig)objs[0], (int)objs[1], (Vector3)objs[2], transform.position, (bool)objs[3], (int)objs[4], (bool)objs[5]);
    }

    private void WorldChange(object[] objs)
    {
        curWorldInfo = Singleton<WorldMgr>.Instance.worldInfoList[Singleton<WorldMgr>.Instance.WorldID];
    }

    #region 触屏回调
    void OnPointDown(BaseEventData eventData)
    {
        Send.SendMsg(SendType.CtrlDown, eventData);
    }

    void OnPointUp(BaseEventData eventData)
    {
        // CtrlUp is sent first; the tap is then counted at the world position of the release
        // point.
        Send.SendMsg(SendType.CtrlUp, eventData);
        var pointerData = (PointerEventData)eventData;
        // Screen pixels become a position centred on the control, then TransformPoint turns it
        // into world space, with z forced to the window's own depth.
        var eventUIPos = GetUIPos(pointerData.position);
        var clickPos = this.transform.TransformPoint(eventUIPos);
        clickPos.z = this.transform.position.z;

        CountClick(clickPos, true);
    }

    void OnDrag(BaseEventData eventData)
    {
        Send.SendMsg(SendType.CtrlDrag, eventData);
    }
    #endregion

    /// <summary>
    /// Scales the screen position to the control's rect size, then shifts it so the rect's centre
    /// is the origin; the mapping treats the rect as covering the whole screen. Example: a
    /// 1080x1920 screen, a 720x1280 rect and a tap at (540, 960) give 540*(720/1080)=360 and
    /// 960*(1280/1920)=640, minus (360, 640), which is (0, 0).
    /// </summary>
    Vector2 GetUIPos(Vector2 clickPos)
    {
        var ctrlRT = imgCtrl.gameObject.GetComponent<RectTransform>();
        var _rc = ctrlRT.rect;
        var size = new Vector2(_rc.width, _rc.height);
        var _x = clickPos.x * (size.x / Screen.width);
        var _y = clickPos.y * (size.y / Screen.height);
        return new Vector2(_x, _y) - new Vector2(size.x / 2, size.y / 2);
    }

    /// <summary>
    /// 用于触发每数次点击获得插屏广告效果
    /// </summary>
    public void CountClick(Vector3 clickPos, bool isActiveClick = false)
    {
        // Every call counts, whether it comes from OnPointUp or from another caller with
        // isActiveClick false.
        clickCount++;

        // When the current world's HasReward is true, the fifth tap opens the collect window with
        // that world's rewardCoin; the count is reset here, so the ad block below does not also
        // fire on the same tap.
        if (curWorldInfo != null && curWorldInfo.HasReward() && clickCount >= 5)
        {
            clickCount = 0;
            BaseWindowWrapper<CollectWindow>.Instance.SetData(CollectType.NewWorld, new BigNumber(curWorldInfo.rewardCoin));
            Singleton<WindowMgr>.Instance.OpenWindow<CollectWindow>();
        }

        // Every fifth counted tap, once the cooldown has run down, shows the ad and click reward,
        // and the count restarts.
        if(clickCount >= 5 && curClickTime <= 0)
        {
            // Taps that reach five during the cooldown do not trigger and are not reset, so the
            // count keeps growing; the first tap after the cooldown ends then triggers at once.
            curClickTime = coolDownTime;
            clickCount = 0;
            SingletonMonoBehavior<HBMgr>.Instance.ShowHBInterAD(NORTETECMgr.REWARD_ID_CLICKUI, false, null);

            // OnPointUp passes true; with the default false, only the ad is shown and no click
            // reward is given.
            if (isActiveClick)
            {
                // Asks for the reward with WorldID + 1; a result of zero or less shows no effect
                // and changes no count.
                var _count = Singleton<NORTETECMgr>.Instance.GetClickReward(Singleton<WorldMgr>.Instance.WorldID + 1);
                if(_count > 0)
                {
                    // A pooled effect object is moved under the modal canvas and shown at the
                    // tap's world position with the amount before the count is changed.
                    var _hbGo = Singleton<ObjectPool>.Instance.Get("HB", "FxHB", false);
                    _hbGo.transform.SetParent(UIRootTwoD.Instance.modalCanvas.transform);
                    _hbGo.GetComponent<FXHBProxy>().Show(clickPos, _count);
                    Singleton<NORTETECMgr>.Instance.ChangeCurHBCount(_count);
                }
            }
        }
    }

    /// <summary>
    /// Each panel's Init runs once here, and OnOpenPanel and OnClosePanel use the same order.
    /// </summary>
    private void InitPanel()
    {
        maskProxy.Init();
        topPanelProxy.Init();
        clickTeachProxy.Init();
        bottomPanelProxy.Init();
    }

    private void OnOpenPanel()
    {
        maskProxy.OnOpen();
        topPanelProxy.OnOpen();
        clickTeachProxy.OnOpen();
        bottomPanelProxy.OnOpen();
    }

    private void OnClosePanel()
    {
        maskProxy.OnClose();
        topPanelProxy.OnClose();
        clickTeachProxy.OnClose();
        bottomPanelProxy.OnClose();
    }

    /// <summary>
    /// SetActive is called only when the object's own active state differs from the bonus state, so
    /// the every-frame call does not toggle it again and again.
    /// </summary>
    private void SetPSActive(BonusType type, GameObject psGO)
    {
        if (Singleton<BonusMgr>.Instance.IsGlobalUp(type))
        {
            if (!psGO.activeSelf)
            { 
                psGO.SetActive(true);
            }
        }
        else
        {
            if (psGO.activeSelf)
            { 
                psGO.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Returns whatever RectTransform the top panel currently reports for gold.
    /// </summary>
    public RectTransform GetGoldRT()
    {
        return topPanelProxy.CurGoldRT;
    }
}
