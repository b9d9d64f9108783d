/*
 * Reward popup for the flying bonus: SetData stores a BigNumber and shows it as "+amount". The
 * confirm button sends CollectFlyBonus with that number, plays the collect sound and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyWindow : BaseWindowWrapper<FlyWindow>
{
    private Button btnSure;
    private Text txtGold;

    private BigNumber showNum;

    protected override void InitCtrl()
    {
        txtGold = Util.GetChildControl<Text>(gameObject, "Root/img/gold/txtGold");
        btnSure = Util.GetChildControl<Button>(gameObject, "Root/btnSure");
    }
    protected override void OnOpen()
    {
    }

    public void SetData(BigNumber num)
    {
        showNum = num;
        txtGold.text = string.Format("+{0}", showNum.ToRoundString());
    }

    protected override void InitMsg()
    {
        btnSure.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void ClearMsg()
    {
        btnSure.onClick.RemoveListener(OnBtnCloseClick);
    }

    void OnBtnCloseClick()
    {
        // Sends whatever SetData last stored, so SetData must run before the player can press the
        // button.
        Send.SendMsg(SendType.CollectFlyBonus, showNum);

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Collect);
        Singleton<WindowMgr>.Instance.CloseWindow<FlyWindow>();
    }
}
