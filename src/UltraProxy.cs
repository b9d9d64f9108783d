/*
 * Panel for buying a timed boost with diamonds, kept up to date by UltraMgr and JsonMgr. Init
 * caches widgets; OnOpen fills the text, refreshes and subscribes; OnClose removes the same
 * listeners. Refresh shows the free or cost badge, the remaining time and whether buying is
 * possible. SetDes rebuilds the description and the cost and time labels from the current config.
 */
using UnityEngine;
using UnityEngine.UI;

public class UltraProxy : FacilityProxy
{
    private Text txtDes;
    private Text txtTip;
    private Text txtTime;
    private Text txtDiamond;
    private Button btnDiamond;
    private Image imgDiamond;

    private GameObject freeGO;
    private GameObject costGO;

    /// <summary>
    /// Caches widgets only; no listeners are added here, so OnOpen and OnClose must stay paired.
    /// </summary>
    public override void Init()
    {
        txtDes = Util.GetChildControl<Text>(gameObject, "txtDes");
        txtTip = Util.GetChildControl<Text>(gameObject, "txtTip");
        txtTime = Util.GetChildControl<Text>(gameObject, "imgTime/txtTime");
        txtDiamond = Util.GetChildControl<Text>(gameObject, "btnDiamond/cost/txtDiamond");

        btnDiamond = Util.GetChildControl<Button>(gameObject, "btnDiamond");
        imgDiamond = Util.GetChildControl<Image>(gameObject, "btnDiamond");

        freeGO = Util.GetChildControl<RectTransform>(gameObject, "btnDiamond/free").gameObject;
        costGO = Util.GetChildControl<RectTransform>(gameObject, "btnDiamond/cost").gameObject;
    }

    public override void OnOpen()
    {
        SetDes();
        Refresh();
        // UnityEvent keeps duplicate listeners, so each OnOpen must be matched by the OnClose that
        // removes these.
        btnDiamond.onClick.AddListener(OnBtnDiamondClick);
        Send.RegisterMsg(SendType.JsonFinish, OnJsonFinish);
        Send.RegisterMsg(SendType.DiamondChange, OnDiamondChange);
        Send.RegisterMsg(SendType.UltraTimeChange, OnUltraTimeChange);
    }

    public override void OnClose()
    {
        btnDiamond.onClick.RemoveListener(OnBtnDiamondClick);
        Send.UnregisterMsg(SendType.JsonFinish, OnJsonFinish);
        Send.UnregisterMsg(SendType.DiamondChange, OnDiamondChange);
        Send.UnregisterMsg(SendType.UltraTimeChange, OnUltraTimeChange);
    }

    /// <summary>
    /// After TryBuy the cost badge is forced visible and the free badge hidden whatever the
    /// outcome; the next Refresh sets them from FirstUltra again.
    /// </summary>
    private void OnBtnDiamondClick()
    {
        Singleton<UltraMgr>.Instance.TryBuy();
        SetDes();
        Util.SetActiveExten(costGO, true);
        Util.SetActiveExten(freeGO, false);
    }

    /// <summary>
    /// Config reload changes cost and durations, so only SetDes is rerun.
    /// </summary>
    private void OnJsonFinish(params object[] _objs)
    {
        SetDes();
    }

    private void OnUltraTimeChange(params object[] _objs)
    {
        Refresh();
    }

    private void OnDiamondChange(params object[] _objs)
    {
        Refresh();
    }

    /// <summary>
    /// Diamond and timer changes can both change CanBuy, so both events land here.
    /// </summary>
    private void Refresh()
    {
        var isFree = Singleton<UltraMgr>.Instance.FirstUltra;
        Util.SetActiveExten(costGO, !isFree);
        Util.SetActiveExten(freeGO, isFree);
        txtTime.text = ToolMgr.Format3LengthTime(Singleton<UltraMgr>.Instance.UltraTime);
        
        var canBuy= Singleton<UltraMgr>.Instance.CanBuy();
        btnDiamond.enabled = canBuy;
        // Sprite and enabled flag follow the same CanBuy result, so the look matches clickability.
        ToolMgr.SetSprite(imgDiamond, canBuy ? "btnCollect" : "btnCollectLock", "UI");
    }

    private void SetDes()
    {
        string des = RefLanguage.GetValue("fly bonus");
        des += "\n" + RefLanguage.GetValue("double exp");
        des += "\n" + RefLanguage.GetValue("double gold");
        des += "\n" + RefLanguage.GetValue("double speed");
        des += "\n" + RefLanguage.GetValue("offline bonus");
        txtDes.text = des;
        txtDiamond.text = Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_cost.ToString();
        // First purchase shows ultra_free_time and later ones ultra_time; 30 gives the localized
        // "Add Time", then "30 s".
        var time = Singleton<UltraMgr>.Instance.FirstUltra? Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_free_time : Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_time;
        txtTip.text = string.Format("{0} {1} s", RefLanguage.GetValue("Add Time"), time);
    }
}
