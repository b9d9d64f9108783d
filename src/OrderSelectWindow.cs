/*
 * Lists the orders in OrderMgr.OrderShowInfoList as one OrderSelectItemView card each, and
 * rebuilds the cards on open and on RefreshSelectOrder messages. Update polls the "new" button
 * every frame and unlocks it only while a rewarded ad is ready. Clicking it shows an ad whose
 * Reward callback sends NewOrder. Picking a card is handled inside the card, which sends
 * SelectOrder and closes this window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
///订单选择界面
/// </summary>
public class OrderSelectWindow : BaseWindowWrapper<OrderSelectWindow>
{
    //关闭
    private Button btnClose;
    //刷新列表
    private Button btnNew;
    private GameObject itemPrefab;
    private Transform transListParent;
    /// <summary>
    /// Card views reused across refreshes; the list grows to the largest order count seen.
    /// </summary>
    List<OrderSelectItemView> itemProxyList = new List<OrderSelectItemView>();
    protected override void InitCtrl()
    {
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnNew = Util.GetChildControl<Button>(gameObject, "Root/btnNew");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/oderRoot/orders").gameObject;
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/oderRoot");
        // The template stays hidden, and OrderSelectItemView.SetData makes each clone visible.
        itemPrefab.gameObject.SetActive(false);
    }


    protected override void OnOpen()
    {
        // Starts the button locked, so it shows the lock sprite until the first readiness check in
        // Update.
        SetActive(false);
        RefreshList();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    void Update()
    {
        // Runs every frame, so the sprite is reassigned each frame whichever way the check goes.
        if (Admanager.Instance.IsRewardADReady(true))
        {
            SetActive(true);
        }
        else
        {
            SetActive(false);
        }
    }

    protected override void InitMsg()
    {
        btnNew.onClick.AddListener(OnBtnNewClick);
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.RefreshSelectOrder, OnRefreshSelectOrder);
    }
    protected override void ClearMsg()
    {
        btnNew.onClick.RemoveListener(OnBtnNewClick);
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.RefreshSelectOrder, OnRefreshSelectOrder);
    }

    void OnBtnCloseClick()
    {
        WindowMgr.Instance.CloseWindow<OrderSelectWindow>();
    }

    void OnBtnNewClick()
    {
        // Reward is passed as the success callback; the third argument is null.
        NORTETECMgr.Instance.ShowAd("OtherAD", Reward, null);

    }

    //刷新选中的订单显示
    void OnRefreshSelectOrder(params object[] _objs)
    {
        RefreshList();
    }

    void Reward()
    {
        Send.SendMsg(SendType.NewOrder);
    }

    void RefreshList()
    {
        //显示刷新出来的订单
        int orderCount = OrderMgr.Instance.OrderShowInfoList.Count;
        for (int n = 0; n < orderCount; n++)
        {
            OrderShowInfo showInfo = OrderMgr.Instance.OrderShowInfoList[n];
            OrderSelectItemView itemProxy = null;
            if (itemProxyList.Count > n)
            {
                itemProxy = itemProxyList[n];
            }
            else
            {
                itemProxy = new OrderSelectItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemProxyList.Add(itemProxy);
            }
            itemProxy.SetData(showInfo);
        }

        //隐藏多余的
        for (int n = orderCount; n < itemProxyList.Count; n++)
        {
            itemProxyList[n].ClearData();
        }
    }

    void SetActive(bool isReady)
    {
        // Turning the Button component off stops it from reacting to clicks while the sprite shows
        // the locked state.
        btnNew.enabled = isReady;
        ToolMgr.SetSprite(btnNew.image, isReady ? "btnUnlock" : "btnLock", "UI");
    }


}
