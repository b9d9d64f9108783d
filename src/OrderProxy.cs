/*
 * Shows a sliding order panel whose content follows the current order state from OrderMgr. Init
 * parks the panel off screen; OnOpen draws it once and subscribes to four messages, two of which
 * redraw everything through Refresh while the time and count messages update only their text and
 * fill. Refresh picks one of three child views for the Doing, Done and OutTime states and slides
 * the panel in, or hides it for None. ShowOrder and HideOrder share the slide tween in moveTW.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OrderProxy : MonoBehaviour
{
    private Button btnOrder = null;
    private RectTransform rt = null;
    private Text txtTime = null;
    private Text txtCount = null;
    private Image imgWorld = null;
    private Image imgFill = null;

    private GameObject doingGO;
    private GameObject doneGO;
    private GameObject outTimeGO;

    private Tweener moveTW = null;

    /// <summary>
    /// Anchored Y positions: the panel slides from HIDE_POS at 750 to SHOW_POS at 658.5, a move of
    /// 91.5 units over MOVE_TIME seconds.
    /// </summary>
    private const float SHOW_POS = 658.5f;
    private const float HIDE_POS = 750f;
    private const float MOVE_TIME = 0.35f;

    public void Init()
    {
        btnOrder = this.gameObject.GetComponent<Button>();
        rt = this.gameObject.GetComponent<RectTransform>();
        txtTime = Util.GetChildControl<Text>(this.gameObject, "orderBG/txtTime");
        txtCount = Util.GetChildControl<Text>(this.gameObject, "orderBG/txtProgress");
        imgFill = Util.GetChildControl<Image>(this.gameObject, "orderBG/imgFill");
        imgWorld = Util.GetChildControl<Image>(this.gameObject, "orderBG/icon/imgWorld");

        doingGO = Util.GetChildControl<RectTransform>(this.gameObject, "orderBG").gameObject;
        doneGO = Util.GetChildControl<RectTransform>(this.gameObject, "getReward").gameObject;
        outTimeGO = Util.GetChildControl<RectTransform>(this.gameObject, "addTime").gameObject;
        // Begins hidden with the button disabled. ShowOrder and HideOrder use the button's enabled
        // flag to tell whether the panel is shown; HideOrder also stops a slide still running.
        Util.SetRectPosY(rt, HIDE_POS);
        btnOrder.enabled = false;
    }

    public void OnOpen()
    {
        Refresh();

        btnOrder.onClick.AddListener(OnBtnOrderClick);

        Send.RegisterMsg(SendType.RefreshOrder, OnRefreshOrder);
        Send.RegisterMsg(SendType.OrderTaskDone, OnOrderTaskDone);
        Send.RegisterMsg(SendType.OrderTimeChange, OnOrderTimeChange);
        Send.RegisterMsg(SendType.OrderTaskCountChange, OnOrderTaskCountChange);
    }

    public void OnClose()
    {
        btnOrder.onClick.RemoveListener(OnBtnOrderClick);

        Send.UnregisterMsg(SendType.RefreshOrder, OnRefreshOrder);
        Send.UnregisterMsg(SendType.OrderTaskDone, OnOrderTaskDone);
        Send.UnregisterMsg(SendType.OrderTimeChange, OnOrderTimeChange);
        Send.UnregisterMsg(SendType.OrderTaskCountChange, OnOrderTaskCountChange);
    }

    private void OnBtnOrderClick()
    {
        Send.SendMsg(SendType.BtnOrderClick);
    }

    private void OnOrderTaskDone(params object[] _objs)
    {
        Refresh();
    }

    private void OnOrderTimeChange(params object[] _objs)
    {
        // The payload must be a boxed float; unboxing a boxed double or int as float throws.
        float time = (float)_objs[0];

        txtTime.text = "Time left: " + ToolMgr.Format3LengthTime(time);
    }

    private void OnOrderTaskCountChange(params object[] _objs)
    {
        var orderTaskInfo = (OrderTaskInfo)_objs[0];

        // Progress is shown as a 0 to 1 fraction: 0.456 displays as "46%" and fills 45.6% of the
        // bar.
        float progress = orderTaskInfo.GetProgress();
        txtCount.text = (progress * 100).ToString("0") + "%";
        imgFill.fillAmount = progress;
    }

    private void OnRefreshOrder(params object[] _objs)
    {
        Refresh();
    }

    private void Refresh()
    {
        // A state outside the four cases leaves the panel untouched.
        var orderState = Singleton<OrderMgr>.Instance.CurOrderShowInfo.CurOrderState;
        switch (orderState)
        {
            case OrderState.None:
                HideOrder();
                break;
            case OrderState.Doing:
                ShowOrder();
                Util.SetActiveExten(doingGO, true);
                Util.SetActiveExten(doneGO, false);
                Util.SetActiveExten(outTimeGO, false);
                // Only the Doing state fills in task data; Done and OutTime show their child views
                // without touching the texts.
                SetData();
                break;
            case OrderState.Done:
                ShowOrder();
                Util.SetActiveExten(doingGO, false);
                Util.SetActiveExten(doneGO, true);
                Util.SetActiveExten(outTimeGO, false);
                break;
            case OrderState.OutTime:
                ShowOrder();
                Util.SetActiveExten(doingGO, false);
                Util.SetActiveExten(doneGO, false);
                Util.SetActiveExten(outTimeGO, true);
                break;
        }
    }

    private void SetData()
    {
        // Picks the task for the current world; when none is found the error is logged and the
        // texts keep their previous values.
        OrderTaskInfo taskInfo = Singleton<OrderMgr>.Instance.CurOrderInfo.GetTipTaskInfo(Singleton<WorldMgr>.Instance.WorldID);
        if (taskInfo == null)
        {
            Debug.LogError("task info is null!");
            return;
        }
        txtCount.text = (taskInfo.GetProgress() * 100).ToString("0") + "%";
        imgFill.fillAmount = taskInfo.GetProgress();

        var iconName = Singleton<WorldMgr>.Instance.GetIconName(taskInfo.WorldID);
        ToolMgr.SetSprite(imgWorld, iconName, "UI");

        txtTime.text = "Time left: " + ToolMgr.Format3LengthTime(Singleton<OrderMgr>.Instance.OrderTime);
    }

    private void ShowOrder()
    {
        // A disabled button means the panel is hidden or still sliding in, since the button is
        // enabled only in the tween's completion callback; a second call mid-slide snaps the panel
        // back to HIDE_POS and starts another tween.
        if (btnOrder.enabled == false)
        {
            Util.SetRectPosY(rt, HIDE_POS);
            moveTW = rt.DOAnchorPosY(SHOW_POS, MOVE_TIME).OnComplete(() =>
            {
                btnOrder.enabled = true;
            });
        }
    }

    private void HideOrder()
    {
        // After the first ShowOrder moveTW stays set, so this branch runs on every later call;
        // killing the tween stops a slide in progress from enabling the button after the panel was
        // hidden.
        if (btnOrder.enabled == true || moveTW != null)
        {
            if (moveTW != null)
            {
                moveTW.Kill();
            }
            btnOrder.enabled = false;
            Util.SetRectPosY(rt, HIDE_POS);
        }
    }
}
