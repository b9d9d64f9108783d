/*
 * Confirms a sign-in reward. SetData sets the reward icon, picks a diamond or skin badge from
 * SignType and shows the amount as an integer. On null info it logs an error and closes at once.
 * The confirm listener is attached on open and removed on close rather than in InitMsg. Confirming
 * a diamond reward spawns a collect particle before the window closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignTipWindow : BaseWindowWrapper<SignTipWindow>
{
    private Image imgIcon;
    private Image imgDiamond;
    private Text txtDes;
    private Button btnSure;
    private SignInfo signInfo;

    protected override void InitCtrl()
    {
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/img/imgIcon");
        imgDiamond = Util.GetChildControl<Image>(gameObject, "Root/img/txtGold/imgGold");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/txtGold");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
    }

    protected override void OnOpen()
    {
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void OnClose()
    {
        base.OnClose();
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }

    protected override void InitMsg()
    {
        
    }

    protected override void ClearMsg()
    {
        
    }

    public void SetData(SignInfo _signInfo, BigNumber rewardNum)
    {
        signInfo = _signInfo;
        if(signInfo == null)
        {
            Debug.LogError("SignInfo is null!");
            // Closing through the confirm handler skips the particle here, because signInfo is
            // null.
            OnBtnSureClick();
            return;
        }

        string sprite = signInfo.refSign.SignType == SignType.Diamond ? "diamond" : "icon_skin";
        // Skin rewards get two leading spaces and diamond rewards none. For example, 50 diamonds
        // shows "+50" and a skin reward of 1 shows "  +1".
        string prefix = signInfo.refSign.SignType == SignType.Diamond ? "" : "  ";
        ToolMgr.SetSprite(imgDiamond, sprite);
        imgDiamond.SetNativeSize();
        
        // The cast drops the fraction, so 12.9 is shown as 12.
        txtDes.text = string.Format("{0}+{1}", prefix, (int)rewardNum.TurnToDouble());
        ToolMgr.SetSprite(imgIcon, signInfo.refSign.IconName);
    }

    private void OnBtnSureClick()
    {
        if(signInfo != null && signInfo.refSign.SignType == SignType.Diamond)
        {
            // Only diamond rewards spawn the particle, at position (0, 0, 100).
            Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.CollectSuper, new Vector3(0, 0, 100));
        }

        Singleton<WindowMgr>.Instance.CloseWindow<SignTipWindow>();
    }
}
