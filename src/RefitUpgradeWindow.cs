/*
 * Offers an ad-rewarded super refit for one RefitInfo. SetData fills the tip icon, description and
 * result text, and OnOpen starts the collect button locked. Update polls ad readiness each frame
 * and flips the button only when its enabled state no longer matches readiness. Collect shows an
 * ad through NORTETECMgr, and its callback Reward sets IsSuperRefit on the info and closes both
 * this window and FacilitiesWindow. The close button closes the same two windows without a reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefitUpgradeWindow : BaseWindowWrapper<RefitUpgradeWindow>
{
    private RefitInfo refitInfo;
    private Button btnClose;
    private Button btnCollect;
    private Image imgIcon;
    private Text txtDes;
    private Text txtResult;
    private Animator scaleAnimator;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnCollect = Util.GetChildControl<Button>(gameObject, "Root/btnCollect");

        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/img/imgIcon");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/txtDes");
        txtResult = Util.GetChildControl<Text>(gameObject, "Root/img/txtResult");

        scaleAnimator = Util.GetChildControl<Animator>(gameObject, "Root/btnCollect");
    }

    protected override void OnOpen()
    {
        SetActive(false);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing readiness with btnCollect.enabled makes SetActive run only when readiness
        // changes, so the sprite and animator are not reapplied every frame.
        if (Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
            if (!btnCollect.enabled)
            {
                SetActive(true);
            }
        }
        else
        {
            if (btnCollect.enabled)
            {
                SetActive(false);
            }
        }
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnCollect.onClick.AddListener(OnBtnCollectClick);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnCollect.onClick.RemoveListener(OnBtnCollectClick);
    }

    private void OnBtnCollectClick()
    {
        Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", Reward);
    }

    private void OnBtnCloseClick()
    {
        Singleton<WindowMgr>.Instance.CloseWindow<RefitUpgradeWindow>();
        Singleton<WindowMgr>.Instance.CloseWindow<FacilitiesWindow>();
    }

    private void Reward()
    {
        // Relies on SetData having stored the info before the ad was shown.
        refitInfo.IsSuperRefit = true;

        Singleton<WindowMgr>.Instance.CloseWindow<RefitUpgradeWindow>();
        Singleton<WindowMgr>.Instance.CloseWindow<FacilitiesWindow>();
    }

    public void SetData(RefitInfo _refitInfo)
    {
        refitInfo = _refitInfo;
        if (refitInfo == null)
        {
            Debug.LogError("Refit info is null!");
            return;
        }

        // The tip icon's sprite name is the item's icon name with "Tip" in front.
        ToolMgr.SetSprite(imgIcon, "Tip" + refitInfo.GetIconDes());
        txtDes.text = refitInfo.GetUpgradeDes();
        txtResult.text = refitInfo.GetUpgradeResult();
    }


    /// <summary>
    /// Keeps the animator, the button's interactivity, its sprite and the "HasAD" animator flag in
    /// step: ready shows "btnSure", not ready shows "btnCollectLock".
    /// </summary>
    private void SetActive(bool isReady)
    {
        scaleAnimator.enabled = isReady;
        btnCollect.enabled = isReady;

        ToolMgr.SetSprite(btnCollect.image, isReady ? "btnSure" : "btnCollectLock");
        scaleAnimator.SetBool("HasAD", isReady);
    }
}
