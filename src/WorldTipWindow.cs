/*
 * Popup that offers a gold reward and shows unlock progress for a world. OnOpen stores the reward
 * and shows it with the progress percentage; confirming credits that stored amount, closes the
 * window and plays a collect particle.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldTipWindow : BaseWindowWrapper<WorldTipWindow>
{
    private Button btnSure;
    private Text txtGold;
    private Text txtDes;

    private BigNumber rewardNum;

    protected override void InitCtrl()
    {
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        txtDes = Util.GetChildControl<Text>(gameObject, "Root/img/txtDes");
    }

    protected override void OnOpen()
    {
        // Kept in a field so the credited gold equals the amount shown at open.
        rewardNum = Singleton<WorldMgr>.Instance.GetWorldRewardGold();

        txtGold.text = rewardNum.ToRoundString();

        // Progress of worldInfoList[1] as a whole percent: 0.456 gives "46".
        string curProgress = (Singleton<WorldMgr>.Instance.worldInfoList[1].GetUnlockProgress() * 100).ToString("0");

        txtDes.text = RefLanguage.GetValue("Unlock the next world progress") +" "+ curProgress + "%";
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnBtnSureClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnSureClick);
    }

    private void OnBtnSureClick()
    {
        Singleton<CurrencyMgr>.Instance.AddGold(rewardNum, GoldType.Gold);
        Singleton<WindowMgr>.Instance.CloseWindow<WorldTipWindow>();
        // The particle is made after the window closes, at (0, 0, 100).
        Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.collect, new Vector3(0, 0, 100));
    }
}
