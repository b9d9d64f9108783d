/*
 * A car-skin screen that lets the player claim a new skin for free after a cooldown, through a
 * reward ad, or for diamonds. InitCtrl caches child controls and the two collect sprites, and
 * OnOpen draws the hand hint, cooldown and diamond state. Clicks and pointer drags are mostly
 * turned into Send messages rather than acted on here. Incoming messages for diamonds, cooldown
 * ticks and the new-car animation update the view. InitMsg and ClearMsg add and remove the same
 * listeners in pairs, so any new registration needs a matching removal.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

public class SkinWindow : BaseWindowWrapper<SkinWindow>
{
    private Button btnBack;
    private Button btnNewCar;
    private Button btnDiamond;

    private Text txtTime;
    private Text txtDes;
    private Text txtTip;
    private Image imgCollect;
    private Image imgDiamond;
    private Animator backAnim;
    private RectTransform coldRT;
    private RectTransform handRT;

    private Sprite spUnlock;
    private Sprite spLock;

    private EventTrigger imgCtrl;

    private TeachInfo teachBoost;

    protected override void InitCtrl()
    {
        btnBack = Util.GetChildControl<Button>(gameObject, "Root/btnBack/Button");
        btnNewCar = Util.GetChildControl<Button>(gameObject, "Root/btnRoot/btnNewCar");
        btnDiamond = Util.GetChildControl<Button>(gameObject, "Root/btnRoot/btnDiamond");
        txtTip = Util.GetChildControl<Text>(gameObject, "Root/txtTip");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/btnRoot/btnNewCar/txtDes");
        txtTime = Util.GetChildControl<Text>(gameObject, "Root/btnRoot/btnNewCar/Cold/txtTime");
        // imgCollect is the Image on btnNewCar itself, so swapping its sprite changes the face of
        // that button between the unlocked and locked look.
        imgCollect = Util.GetChildControl<Image>(gameObject, "Root/btnRoot/btnNewCar");
        imgDiamond = Util.GetChildControl<Image>(gameObject, "Root/btnRoot/btnDiamond");
        backAnim = Util.GetChildControl<Animator>(gameObject, "Root/btnBack");
        coldRT = Util.GetChildControl<RectTransform>(gameObject, "Root/btnRoot/btnNewCar/Cold");
        handRT = Util.GetChildControl<RectTransform>(gameObject, "Root/btnRoot/btnNewCar/hand");
        imgCtrl = Util.GetChildControl<EventTrigger>(gameObject, "imgCtrl");

        // Both sprites are loaded once here and reused by Refresh and ReadyGet on every redraw.
        spUnlock = LocalAssetMgr.Instance.Load_UISprite("UI", "btnCollect");
        spLock = LocalAssetMgr.Instance.Load_UISprite("UI", "btnCollectLock");
        handRT.gameObject.SetActive(false);
    }
    protected override void OnOpen()
    {
        SetDiamond();

        // The hand hint shows only while SkinMgr reports the skin button has not yet been clicked;
        // OnBtnNewCarClick hides it on the first click.
        handRT.gameObject.SetActive(!SkinMgr.Instance.HasClickSkin);

        Check();

        // Refresh starts from the current remaining cooldown; later values arrive through the
        // GetNewSkinTimeChange message.
        Refresh(SkinMgr.Instance.GetNewTime);
        RefreshDiamond();
    }
    protected override void OnClose()
    {
        base.OnClose();
    }
    protected override void InitMsg()
    {
        btnBack.onClick.AddListener(OnBtnBackClick);
        btnNewCar.onClick.AddListener(OnBtnNewCarClick);
        btnDiamond.onClick.AddListener(OnBtnDiamondClick);// 直接开启
        // Pointer down, drag and up on imgCtrl are forwarded unchanged with their event data as
        // CtrlDown, CtrlDrag and CtrlUp, so whatever listens to those messages does the actual
        // handling.
        Util.AddListener(imgCtrl, EventTriggerType.PointerDown, OnPointDown);
        Util.AddListener(imgCtrl, EventTriggerType.Drag, OnDrag);
        Util.AddListener(imgCtrl, EventTriggerType.PointerUp, OnPointUp);

        Send.RegisterMsg(SendType.DiamondChange, OnSuperChange);
        Send.RegisterMsg(SendType.NewSkinChange, OnNewSkinChange);
        Send.RegisterMsg(SendType.ShowNewCarAnimOver, OnShowNewCarAnimOver);
        Send.RegisterMsg(SendType.GetNewSkinTimeChange, OnGetNewSkinTimeChange);
    }
    protected override void ClearMsg()
    {
        btnBack.onClick.RemoveListener(OnBtnBackClick);
        btnNewCar.onClick.RemoveListener(OnBtnNewCarClick);
        btnDiamond.onClick.RemoveListener(OnBtnDiamondClick);
        Util.RemoveListener(imgCtrl, EventTriggerType.PointerDown, OnPointDown);
        Util.RemoveListener(imgCtrl, EventTriggerType.Drag, OnDrag);
        Util.RemoveListener(imgCtrl, EventTriggerType.PointerUp, OnPointUp);


        Send.UnregisterMsg(SendType.DiamondChange, OnSuperChange);
        Send.UnregisterMsg(SendType.NewSkinChange, OnNewSkinChange);
        Send.UnregisterMsg(SendType.ShowNewCarAnimOver, OnShowNewCarAnimOver);
        Send.UnregisterMsg(SendType.GetNewSkinTimeChange, OnGetNewSkinTimeChange);
    }
    private void OnSuperChange(params object[] _objs)
    {
        RefreshDiamond();
    }
    private void OnNewSkinChange(params object[] _objs)
    {
        // While the new skin is shown, the back button is disabled and animated out;
        // OnShowNewCarAnimOver reverses both, so the two messages are expected in that order.
        btnBack.enabled = false;
        backAnim.SetTrigger("Hide");
    }
    private void OnShowNewCarAnimOver(params object[] _objs)
    {
        btnBack.enabled = true;
        backAnim.SetTrigger("Show");
    }
    private void OnPointDown(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CtrlDown, arg0);
    }
    private void OnDrag(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CtrlDrag, arg0);
    }
    private void OnPointUp(BaseEventData arg0)
    {
        Send.SendMsg(SendType.CtrlUp, arg0);
    }
    private void OnGetNewSkinTimeChange(params object[] _objs)
    {
        // The first payload item must be a boxed float, otherwise this cast throws
        // InvalidCastException.
        Refresh((float)_objs[0]);
    }
    private void RefreshDiamond()
    {
        // Sprite and clickability follow the same check: "btnSure" with the button enabled when
        // diamonds suffice, otherwise the lock sprite with the Button component disabled so clicks
        // are ignored.
        bool enoughDiamond = SkinMgr.Instance.IsEnoughDiamond();
        string spStr = enoughDiamond ? "btnSure" : "btnCollectLock";
        btnDiamond.enabled = enoughDiamond;
        ToolMgr.SetSprite(imgDiamond, spStr);
    }
    private void OnBtnBackClick()
    {
        // CloseNewSkin is sent before this window closes and MainWindow opens.
        Send.SendMsg(SendType.CloseNewSkin);
        WindowMgr.Instance.CloseWindow<SkinWindow>();
        WindowMgr.Instance.OpenWindow<MainWindow>();
    }
    private void OnBtnNewCarClick()
    {
        if (handRT.gameObject.activeSelf)
        {
            handRT.gameObject.SetActive(false);
        }
        // Before the free skin is ready the click asks for a reward ad; once it is ready the skin
        // is claimed with CatchType.Free.
        if (!SkinMgr.Instance.IsNewSkinReady())
        {
            Send.SendMsg(SendType.WatchNewSkinAD);
        }
        else
        {
            Send.SendMsg(SendType.AddNewSkin, CatchType.Free);
        }

    }
    /// <summary>
    /// 有钱的时候
    /// </summary>
    private void OnBtnDiamondClick()
    {
        SettingsMgr.Instance.PlaySound(SoundType.Click);
        Send.SendMsg(SendType.AddNewSkin, CatchType.Diamond);
    }

    private void Check()
    {
        // Runs only when a reward ad is ready and cooldown remains, the same state in which
        // Refresh enables the ad path; the returned description is discarded.
        float time = SkinMgr.Instance.GetNewTime;
        if (Admanager.Instance.IsRewardADReady(true) && time > 0)
        {
            BonusMgr.Instance.GetBonusDes("bonus_displayed_", BonusType.NewSkin, "");
        }
    }


    private void Refresh(float time)
    {
        // A positive time means the cooldown is running: the button is clickable only if a reward
        // ad is ready, the countdown and tip show and the description hides. Zero or less switches
        // to the claim state.
        if (time > 0)
        {
            bool ready = Admanager.Instance.IsRewardADReady(true);
            imgCollect.sprite = ready ? spUnlock : spLock;
            btnNewCar.enabled = ready;

            txtTime.text = ToolMgr.Format3LengthTime(time);

            txtTip.gameObject.SetActive(true);
            coldRT.gameObject.SetActive(true);
            txtDes.gameObject.SetActive(false);

        }
        else
        {
            ReadyGet();
        }
    }
    private void ReadyGet()
    {

        // The claim state enables the button and shows the unlocked sprite whatever the ad
        // availability.
        btnNewCar.enabled = true;
        txtTip.gameObject.SetActive(false);
        coldRT.gameObject.SetActive(false);
        txtDes.gameObject.SetActive(true);
        imgCollect.sprite = spUnlock;
    }
    private const int SHOW_DIAMOND_LEVEL = 9;
    private void SetDiamond()
    {
        // The diamond button is hidden on each open, although RefreshDiamond still updates its
        // sprite and enabled flag.
        Util.SetActiveExten(btnDiamond.gameObject, false);
    }
}
