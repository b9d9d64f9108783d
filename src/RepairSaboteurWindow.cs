/*
 * Offers to clear a saboteur slowdown in exchange for watching an ad. InitCtrl loads the two
 * button sprites and builds the description once from localized text and the configured
 * saboteur_slowtime. Update waits for the open animation to finish, then sets the repair button
 * ready or locked from ad readiness on every frame. Repairing closes the window first and then
 * shows the ad, whose callback sends a RepairRoad message; the other button only closes the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class RepairSaboteurWindow : BaseWindowWrapper<RepairSaboteurWindow>
{
    private Text txtDes;
    private Button btnClose;
    private Button btnRepair;
    private Sprite spCollect;
    private Sprite spCollectLock;

    private OpenWinAnim openAnim;
    private Animator scaleAnimator;

    protected override void InitCtrl()
    {
        openAnim = GetComponent<OpenWinAnim>();

        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/txtGold");

        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnNoThank");
        btnRepair = Util.GetChildControl<Button>(gameObject, "Root/btnRepair");

        scaleAnimator = Util.GetChildControl<Animator>(gameObject, "Root/btnRepair");

        spCollect = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollect");
        spCollectLock = Singleton<LocalAssetMgr>.Instance.Load_UISprite("UI", "btnCollectLock");

        // Example: with lookups giving "Car is slowed down for" and "s" and a saboteur_slowtime of
        // 5, this reads "Car is slowed down for 5s!".
        txtDes.text = string.Format("{0} {1}{2}!", RefLanguage.GetValue("Car is slowed down for"),
            Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_slowtime, RefLanguage.GetValue("s"));
    }

    protected override void OnOpen()
    {

    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    void Update()
    {
        // Until OpenWinAnim reports completion, the button animator is kept off and ad readiness
        // is not checked.
        if (!openAnim.IsComplete)
        {
            scaleAnimator.enabled = false;
            return;
        }
        // SetActive runs on every frame here, reapplying the sprite and the animator flag even
        // when readiness has not changed.
        if (Singleton<Admanager>.Instance.IsRewardADReady(true))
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
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnRepair.onClick.AddListener(OnBtnRepairClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnRepair.onClick.RemoveListener(OnBtnRepairClick);
    }

    private void OnBtnRepairClick()
    {
        // The window closes before the ad plays. Reward touches no window controls and only sends
        // a message.
        Singleton<WindowMgr>.Instance.CloseWindow<RepairSaboteurWindow>();

        Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", Reward);
    }

    private void OnBtnCloseClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<RepairSaboteurWindow>();
    }

    private void Reward()
    {
        Send.SendMsg(SendType.RepairRoad);
    }

    private void SetActive(bool isReady)
    {
        scaleAnimator.enabled = isReady;
        btnRepair.enabled = isReady;

        btnRepair.image.sprite = isReady ? spCollect : spCollectLock;
        scaleAnimator.SetBool("HasAD", isReady);
    }
}
