/*
 * Reward popup for a finished order: it shows OrderMgr's RewardNum, and both buttons end by
 * sending CollectOrderReward with a multiplier and closing. Close collects at 1x straight away,
 * while Collect plays an ad and collects at 2x in the ad callback. Update polls the rewarded-ad
 * state each frame and locks or unlocks the Collect button and its animation only when that state
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderGetRewardWindow : BaseWindowWrapper<OrderGetRewardWindow>
{
    Button btnClose;
    Button btnCollect;
    Text txtGold;
    Animator scaleAnimator;

    const int AD_REWARD_MUL = 2;
    const int NORMAL_REWARD_MUL = 1;

    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(this.gameObject, "Root/btnClose");
        btnCollect = Util.GetChildControl<Button>(this.gameObject, "Root/btnCollect");
        txtGold = Util.GetChildControl<Text>(this.gameObject, "Root/img/gold/txtGold");
        scaleAnimator = Util.GetChildControl<Animator>(this.gameObject, "Root/btnCollect");
    }

    protected override void OnOpen()
    {
        // Starts locked, so the first Update unlocks the button only if an ad is ready.
        SetActive(false);
        txtGold.text = string.Format("+{0}", Singleton<OrderMgr>.Instance.RewardNum);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    private void Update()
    {
        if (Singleton<Admanager>.Instance.IsRewardADReady(true))
        {
            if(!btnCollect.enabled)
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
        // Reward is passed as the callback that collects at AD_REWARD_MUL.
        Singleton<NORTETECMgr>.Instance.ShowAd("OtherAD", Reward);
    }

    private void OnBtnCloseClick()
    {
        CollectGold(NORMAL_REWARD_MUL);
    }

    private void Reward()
    {
        CollectGold(AD_REWARD_MUL);
    }

    private void CollectGold(int mul)
    {
        // The message carries the multiplier and is sent before the window closes.
        Send.SendMsg(SendType.CollectOrderReward, mul);
        Singleton<WindowMgr>.Instance.CloseWindow<OrderGetRewardWindow>();
    }

    private void SetActive(bool isReady)
    {
        // Disabling the animator and the button stops both the scale animation and clicks; the
        // HasAD flag and the sprite follow the same state.
        scaleAnimator.enabled = isReady;
        btnCollect.enabled = isReady;
        ToolMgr.SetSprite(btnCollect.image, isReady ? "btnSure" : "btnCollectLock", "UI");
        scaleAnimator.SetBool("HasAD", isReady);
    }
}
