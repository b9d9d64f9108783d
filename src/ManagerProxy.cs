/*
 * Panel for the super manager purchase: it lists the perks enabled in the current JSON config,
 * shows the remaining manager time and either a free label or the diamond cost, and passes a
 * button press to SuperManagerMgr.TryBuy. Init finds the children once. OnOpen fills the text and
 * subscribes the button and three messages, and OnClose removes that same set. SetDes rebuilds the
 * config-driven text and costs, and Refresh updates the time, the free or cost view and the button
 * lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagerProxy : FacilityProxy
{
    Text txtDes;
    Text txtTip;
    Text txtTime;
    Text txtDiamond;
    Button btnDiamond;
    Image imgDiamond;
    GameObject freeGO;
    GameObject costGO;

    public override void Init()
    {
        txtDes = Util.GetChildControl<Text>(this.gameObject, "txtDes");
        txtTip = Util.GetChildControl<Text>(this.gameObject, "txtTip");
        txtTime = Util.GetChildControl<Text>(this.gameObject, "imgTimeBG/txtTime");
        txtDiamond = Util.GetChildControl<Text>(this.gameObject, "btnDiamond/cost/txtDiamond");
        btnDiamond = Util.GetChildControl<Button>(this.gameObject, "btnDiamond");
        imgDiamond = Util.GetChildControl<Image>(this.gameObject, "btnDiamond");
        freeGO = Util.GetChildControl<RectTransform>(this.gameObject, "btnDiamond/free").gameObject;
        costGO = Util.GetChildControl<RectTransform>(this.gameObject, "btnDiamond/cost").gameObject;
    }

    public override void OnOpen()
    {
        SetDes();
        Refresh();
        // Added on open and removed on close, so repeated opening does not stack listeners.
        btnDiamond.onClick.AddListener(OnBtnDiamondClick);
        Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);
        Send.RegisterMsg(SendType.DiamondChange, OnDiamondChange);
        Send.RegisterMsg(SendType.SuperMgrTimeChange, OnSuperMgrTimeChange);
    }

    public override void OnClose()
    {
        btnDiamond.onClick.RemoveListener(OnBtnDiamondClick);
        Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);
        Send.UnregisterMsg(SendType.DiamondChange, OnDiamondChange);
        Send.UnregisterMsg(SendType.SuperMgrTimeChange, OnSuperMgrTimeChange);
    } 

    void OnBtnDiamondClick()
    {
        Singleton<SuperManagerMgr>.Instance.TryBuy();
        // After any purchase attempt, the button shows the cost view at once, whatever TryBuy did;
        // a later DiamondChange or SuperMgrTimeChange message lets Refresh set it again from
        // FirstSuperMgr.
        SetDes();
        Util.SetActiveExten(costGO, true);
        Util.SetActiveExten(freeGO, false);
    }

    void OnJsonFinish(object[] _objs)
    {
        SetDes();
    }

    void OnSuperMgrTimeChange(object[] _objs)
    {
        Refresh();
    }

    void OnDiamondChange(object[] _objs)
    {
        Refresh();
    }

    void Refresh()
    {
        // While FirstSuperMgr is true, the free child is shown and the cost child hidden, and the
        // other way round otherwise.
        var _isFree = Singleton<SuperManagerMgr>.Instance.FirstSuperMgr;
        Util.SetActiveExten(costGO, !_isFree);
        Util.SetActiveExten(freeGO, _isFree);
        txtTime.text = ToolMgr.Format3LengthTime(Singleton<SuperManagerMgr>.Instance.SuperMgrTime);
        var _canBuy = Singleton<SuperManagerMgr>.Instance.CanBuy();
        // Disabling the Button component blocks clicks, while the lock sprite shows the state.
        btnDiamond.enabled = _canBuy;
        ToolMgr.SetSprite(imgDiamond, _canBuy ? "btnCollect" : "btnCollectLock", "UI");
    }

    void SetDes()
    {
        // The first two perk lines are always present; each later line is added only when its flag
        // in the current config is set.
        var _str = RefLanguage.GetValue("Auto upgrades and purchases");
        _str = _str + "\n" + RefLanguage.GetValue("Auto tap screen to speed up");
        if(Singleton<JsonMgr>.Instance.CurJsonInfo.saboteur_enable)
        {
            _str = _str + "\n" + RefLanguage.GetValue("Auto defense thief");
        }

        if(Singleton<JsonMgr>.Instance.CurJsonInfo.order_enable)
        {
            _str = _str + "\n" + RefLanguage.GetValue("Auto pick up orders");
        }

        if(Singleton<JsonMgr>.Instance.CurJsonInfo.free_fly_enbale)
        {
            _str = _str + "\n" + RefLanguage.GetValue("Auto click free fly bonus");
        }

        txtDes.text = _str;
        txtDiamond.text = Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_cost.ToString();
        // The tip shows the free duration while the first manager is still free, and the normal
        // duration otherwise.
        var _time = Singleton<SuperManagerMgr>.Instance.FirstSuperMgr ? Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_free_time : Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_time;
        txtTip.text = string.Format("{0} {1} s", RefLanguage.GetValue("Add Time"), _time);
    }
}
