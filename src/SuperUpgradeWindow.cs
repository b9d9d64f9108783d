/*
 * Shows the offer to upgrade by watching a rewarded ad, with a decline button. Update polls ad
 * readiness every frame once the opening animation is complete, and switches the ad button, its
 * sprite and its animator on or off. Declining sends TryRewardNormalUpgrade and closes the window.
 * Accepting shows the ad, and its success callback sends TryRewardSuperUpgrade and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SuperUpgradeWindow : BaseWindowWrapper<SuperUpgradeWindow>
{
    private Button btnNo;
    private Button btnAD;
    private Text txtGold;
    private Text txtDes;

    private OpenWinAnim openAnim;
    private Animator scaleAnimator;

    private Image imgAD;
    private Image imgIcon;

    protected override void InitCtrl()
    {
        openAnim = GetComponent<OpenWinAnim>();
        imgAD = Util.GetChildControl<Image>(gameObject, "Root/btnAD");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/img/imgIcon");
        btnAD = Util.GetChildControl<Button>(gameObject, "Root/btnAD");
        btnNo = Util.GetChildControl<Button>(gameObject, "Root/btnNoThank");
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/txtGold");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/txtName");

        // The label is set once here from a fixed localization key; SetData changes only the icon
        // and the name.
        txtGold.text = RefLanguage.GetValue("Watch ad for free 3 levels");

        scaleAnimator = Util.GetChildControl<Animator>(gameObject, "Root/btnAD");
    }

    protected override void OnOpen()
    {

    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private void Update()
    {
        // Until the opening animation finishes, the button's animator stays off and readiness is
        // not checked.
        if(!openAnim.IsComplete)
        {
            scaleAnimator.enabled = false;
            return;
        }

        if(Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
            SetActive(true);
        }
        else
        {
            SetActive(false);
        }
    }

    protected override void InitMsg()
    {
        btnAD.onClick.AddListener(OnBtnADClick);
        btnNo.onClick.AddListener(OnBtnNOClick);
    }

    protected override void ClearMsg()
    {
        btnAD.onClick.RemoveListener(OnBtnADClick);
        btnNo.onClick.RemoveListener(OnBtnNOClick);
    }

    /// <summary>
    /// Icon sprite name is "icon" followed by Des, so Des "X" loads "iconX" from the "UI" atlas.
    /// </summary>
    public void SetData(string Des)
    {
        ToolMgr.SetSprite(imgIcon, "icon" + Des, "UI");
        txtDes.text = Des;
    }

    void OnBtnNOClick()
    {
        // The normal upgrade message is sent before the window closes.
        Send.SendMsg(SendType.TryRewardNormalUpgrade);
        Singleton<WindowMgr>.Instance.CloseWindow<SuperUpgradeWindow>();
    }

    void OnBtnADClick()
    {
        Reward();
    }

    private void Reward()
    {    
        // The reward message and the close run only in the success callback; the third argument is
        // passed as null.
        Singleton<NORTETECMgr>.Instance.ShowAd(NORTETECMgr.REWARD_ID_PROPS.ToString(), () =>
        {
            Send.SendMsg(SendType.TryRewardSuperUpgrade);
            Singleton<WindowMgr>.Instance.CloseWindow<SuperUpgradeWindow>();
        }, null);
    }

    /// <summary>
    /// Private helper, not GameObject.SetActive: it enables or disables the ad button, swaps its
    /// sprite and sets the animator's "HasAD" flag.
    /// </summary>
    private void SetActive(bool isReady)
    {
        scaleAnimator.enabled = isReady;
        btnAD.enabled = isReady;
        string spName = isReady ? "btnCollect" : "btnCollectLock";
        ToolMgr.SetSprite(imgAD, spName, "UI");

        scaleAnimator.SetBool("HasAD", isReady) ;
    }
}
