/*
 * A popup that shows the reward just won on the spin wheel and passes it on when dismissed.
 * SpinWindow opens it and then calls SetData, which stores the SpinInfo and fills the text and
 * icon. Both buttons lead to Close, which closes the window, sends RewardSpinResult with the
 * stored spin and plays a collect particle for gold or diamond rewards.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpinTipWindow : BaseWindowWrapper<SpinTipWindow>
{
    private Text txtDes;
    private Image imgIcon;
    private Button btnSure;
    private Button btnClose;

    /// <summary>
    /// Set only by SetData and read by Close, so SetData has to run before the player can dismiss
    /// the popup.
    /// </summary>
    private SpinInfo spinInfo;
    protected override void InitCtrl()
    {
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/content/txtDes");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/content/imgIcon");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
    }
    protected override void OnOpen()
    {
    }
    protected override void OnClose()
    {
        base.OnClose();
    }
    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnBtnSureClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }
    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }
    private void OnBtnCloseClick()
    {
        Close();
    }
    private void OnBtnSureClick()
    {
        Close();
    }
    private void Close()
    {
        // The window closes before the null check, so a missing SpinInfo still closes it but sends
        // no reward and plays no particle.
        WindowMgr.Instance.CloseWindow<SpinTipWindow>();

        if (spinInfo == null)
        {
            Debug.LogError("Spin info is null!");
            return;
        }

        // The refSpin is the payload; reward types other than gold and diamond get the message but
        // no particle.
        Send.SendMsg(SendType.RewardSpinResult, spinInfo.refSpin);
        if (spinInfo.refSpin.RewardType == RewardType.Gold)
        {
            //播放粒子效果
            ParticleMgr.Instance.CreateParticle(ParticleType.collect, new Vector3(0, 0, 100));

        }
        else if (spinInfo.refSpin.RewardType == RewardType.Diamond)
        {
            ParticleMgr.Instance.CreateParticle(ParticleType.CollectSuper, new Vector3(0, 0, 100));
        }
    }



    public void SetData(SpinInfo _spinInfo)
    {
        spinInfo = _spinInfo;
        RewardData rewardData = _spinInfo.GetRewardData();
        txtDes.text = rewardData.iconDes;
        ToolMgr.SetSprite(imgIcon, rewardData.iconName);
        // SetNativeSize resets the icon size from its sprite first, then gold icons are shown at
        // double scale and all others at normal scale.
        imgIcon.SetNativeSize();
        if (spinInfo.refSpin.RewardType == RewardType.Gold)
        {
            imgIcon.rectTransform.localScale = Vector3.one * 2;
        }
        else
        {
            imgIcon.rectTransform.localScale = Vector3.one;
        }
    }


}
