/*
 * Confirmation dialog for the flying bonus: it shows the amount from BonusMgr.flyNum and an icon
 * chosen by skin index. Collect sends FlyBonusClick with whether Ultra is active, then closes. The
 * close button first shows an interstitial ad when the JSON config flag is set, then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyConfirmWindow : BaseWindowWrapper<FlyConfirmWindow>
{
    private Button btnCollect;
    private Button btnClose;
    private Image imgAD;
    private Image imgIcon;

    private Text txtGold;
    private Text txtCollect;

    bool isUltra;

    protected override void InitCtrl()
    {
        btnCollect = Util.GetChildControl<Button>(gameObject, "Root/btnCollect");
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");

        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        txtCollect = Util.GetChildControl<Text>(gameObject, "Root/btnCollect/txtCollect");
        imgAD = Util.GetChildControl<Image>(gameObject, "Root/btnCollect/imgAD");
        imgIcon = Util.GetChildControl<Image>(gameObject, "Root/img/imgIcon");

        txtCollect.text = RefLanguage.GetValue("Collect");
    }

    protected override void OnOpen()
    {
        // free is true while the "Free_Fly_Key" free use has not been taken yet. In that case the ad
        // icon and the close button are hidden.
        bool free = !Singleton<BonusMgr>.Instance.HasFree(BonusMgr.FREE_FLY_KEY);
        imgAD.gameObject.SetActiveExten(!free);
        btnClose.gameObject.SetActiveExten(!free);
        // The amount is read on every open, so it shows flyNum as it is at that moment.
        txtGold.text = Singleton<BonusMgr>.Instance.flyNum.ToRoundString();
    }

    protected override void InitMsg()
    {
        btnCollect.onClick.AddListener(OnBtnCollectClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnCollect.onClick.RemoveListener(OnBtnCollectClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
    }

    void OnBtnCollectClick()
    {
        if(isUltra)
        {
            Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
            // The payload carries whether Ultra was active when SetData ran; the click sound plays
            // only on this branch.
            Send.SendMsg(SendType.FlyBonusClick, true);
        }
        else
        {
            Send.SendMsg(SendType.FlyBonusClick, false);
        }
        
        Singleton<WindowMgr>.Instance.CloseWindow<FlyConfirmWindow>();
    }

    void OnBtnCloseClick()
    {
        var json = Singleton<JsonMgr>.Instance.CurJsonInfo;
        if (json.interstitials_fly)
            Singleton<Admanager>.Instance.ShowInterAD("fly_close");
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Click);
        Singleton<WindowMgr>.Instance.CloseWindow<FlyConfirmWindow>();
    }

    public void SetData(int skinIndex)
    {
        isUltra = Singleton<UltraMgr>.Instance.IsActiveUltra();

        // With skinIndex 2 the sprite name is "flyBonus_02"; the "0" is literal, so 12 gives
        // "flyBonus_012".
        ToolMgr.SetSprite(imgIcon, string.Format("flyBonus_0{0}", skinIndex), "UI");
        imgIcon.SetNativeSize();
        // OnOpen also sets the ad icon's visibility, so whichever of the two runs later decides
        // it.
        imgAD.gameObject.SetActiveExten(!isUltra);
        
    }
}
