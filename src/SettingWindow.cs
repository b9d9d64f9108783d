/*
 * Hosts a settings page and a sign-in page, shown as a tab pair when both are available and as a
 * single page otherwise. InitCtrl finds the controls, initializes SignProxy and fetches the skin
 * teach record. OnOpen, OnClose and Update forward to SignProxy so it follows the window's
 * lifecycle. Refresh picks the layout from sign_enable and from whether the skin teach has
 * happened, then Choose shows the selected page and colors the tabs. Tab buttons only change
 * settingType and call Choose, and both close buttons play a click sound and close the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingWindow : BaseWindowWrapper<SettingWindow>
{
    private Image imgSign;
    private Image imgSetting;
    private Text txtSignTitle;
    private Text txtSettingTitle;
    private Button btnSign;
    private Button btnSetting;
    private Button btnClose;
    private Button btnSingleClose;
    private GameObject singlePageGO;
    private GameObject mulPageGO;
    private GameObject settingGO;

    private SignProxy signProxy;
    private TeachInfo teachSkin;
    /// <summary>
    /// The selected page, set by Refresh on each open and by the tab buttons.
    /// </summary>
    private SettingType settingType;

    protected override void InitCtrl()
    {
        btnSign = Util.GetChildControl<Button>(gameObject, "Root/mulPage/signPage");
        btnSetting = Util.GetChildControl<Button>(gameObject, "Root/mulPage/settingPage");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/CloseRoot/btnClose");
        btnSingleClose = Util.GetChildControl<Button>(gameObject, "Root/CloseRoot/btnSingleClose");

        imgSign = Util.GetChildControl<Image>(gameObject, "Root/mulPage/signPage");
        imgSetting = Util.GetChildControl<Image>(gameObject, "Root/mulPage/settingPage");

        txtSignTitle = Util.GetChildControl<Text>(gameObject, "Root/mulPage/signPage/txtTitle");
        txtSettingTitle = Util.GetChildControl<Text>(gameObject, "Root/mulPage/settingPage/txtTitle");

        singlePageGO = Util.GetChildControl<RectTransform>(gameObject, "Root/singlePage").gameObject;
        mulPageGO = Util.GetChildControl<RectTransform>(gameObject, "Root/mulPage").gameObject;
        settingGO = Util.GetChildControl<RectTransform>(gameObject, "Root/proxyRoot/SettingRoot").gameObject;

        signProxy = Util.GetChildControl<SignProxy>(gameObject, "Root/proxyRoot/SignRoot");
        signProxy.Init();

        teachSkin = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_SKIN);
        // The sign page stays hidden until Choose selects it.
        signProxy.gameObject.SetActiveExten(false);
    }

    protected override void OnOpen()
    {
        signProxy.OnOpen();
        Refresh();
    }

    protected override void OnClose()
    {
        base.OnClose();

        signProxy.OnClose();
    }

    private void Update()
    {
        signProxy.OnUpdate();
    }

    protected override void InitMsg()
    {
        btnSign.onClick.AddListener(OnBtnSignClick);
        btnSetting.onClick.AddListener(OnBtnSettingClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnSingleClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnSign.onClick.RemoveListener(OnBtnSignClick);
        btnSetting.onClick.RemoveListener(OnBtnSettingClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnSingleClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    private void OnBtnSettingClick()
    {
        settingType = SettingType.Setting;
        Choose();
    }

    private void OnBtnSignClick()
    {
        settingType = SettingType.Sign;
        Choose();
    }

    private void Refresh()
    {
        // With sign-in enabled, the tabs and the regular close button appear only after the skin
        // teach has run; before that the single page and single close button are used. Example:
        // sign_enable true and HasTeach false shows singlePage and selects settings.
        if(Singleton<JsonMgr>.Instance.CurJsonInfo.sign_enable)
        {
            btnSingleClose.gameObject.SetActive(!teachSkin.HasTeach());
            btnClose.gameObject.SetActive(teachSkin.HasTeach());

            singlePageGO.gameObject.SetActive(!teachSkin.HasTeach());
            mulPageGO.gameObject.SetActive(teachSkin.HasTeach());

            // With tabs visible the window opens on the sign page. The single-page layout always
            // shows settings.
            settingType = teachSkin.HasTeach() ? SettingType.Sign : SettingType.Setting;
        }
        else
        {
            singlePageGO.gameObject.SetActive(true);
            mulPageGO.gameObject.SetActive(false);
            settingType = SettingType.Setting;

            btnSingleClose.gameObject.SetActive(true);
            btnClose.gameObject.SetActive(false);
        }

        Choose();
    }

    private void Choose()
    {
        bool isSetting = settingType == SettingType.Setting;

        // Tab colors are set only while the tab bar is visible, but the page switch below runs
        // either way.
        if (mulPageGO.activeSelf)
        {
            Color _choose = ToolMgr.HexToColor("EF636AFF");
            Color _unChoose = ToolMgr.HexToColor("FFFFFFFF");

            // The selected tab gets a white background with an EF636AFF title, and the unselected
            // tab gets the reverse.
            imgSetting.color = isSetting ? _unChoose : _choose;
            imgSign.color = isSetting ? _choose : _unChoose;

            txtSettingTitle.color = isSetting ? _choose : _unChoose;
            txtSignTitle.color = isSetting ? _unChoose : _choose;
        }
        
        // Exactly one of the settings page and the sign page is active after this.
        settingGO.gameObject.SetActiveExten(isSetting);
        signProxy.gameObject.SetActiveExten(!isSetting);
    }

    private void OnBtnCloseClick()
    {
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<SettingWindow>();
    }
}
