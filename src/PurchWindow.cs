/*
 * Lists PurchMgr.PurchInfoList as PurchItemView slots cloned from a hidden template under the
 * scroll content. On open, RefreshList builds or reuses one slot per entry and hides the
 * leftovers. RefreshPurchView and PurchaseRestoreResult messages only call Refresh on the existing
 * slots, so the slot count changes only when the window opens. Slot views persist across openings
 * and are never destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 付费界面
/// </summary>
public class PurchWindow : BaseWindowWrapper<PurchWindow>
{
    private RectTransform transListParent;
    private GameObject itemPrefab;
    private Button btnClose;
    private RectTransform bgRT;

    private List<PurchItemView> itemViewList = new List<PurchItemView>();//出售物品栏位

    protected override void InitCtrl()
    {
        //出售的物品栏的父对象
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content/item").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        bgRT = Util.GetChildControl<RectTransform>(gameObject, "Root/BG");

        itemPrefab.gameObject.SetActive(false);
        // Sets the background's position and size at setup, replacing whatever the layout held.
        bgRT.anchoredPosition = new Vector2(0, 53.2f);
        bgRT.sizeDelta = new Vector2(560, 680);
    }


    protected override void OnOpen()
    {
        RefreshList();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.RefreshPurchView, OnRefreshPurchView);
        Send.RegisterMsg(SendType.PurchaseRestoreResult, OnRefreshPurchView);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.RefreshPurchView, OnRefreshPurchView);
        Send.UnregisterMsg(SendType.PurchaseRestoreResult, OnRefreshPurchView);
    }

    void OnRefreshPurchView(params object[] _objs)
    {
        RefreshView();
    }

    void RefreshList()
    {
        List<PurchInfo> showInfoList = new List<PurchInfo>();
        // Copies the manager's entries into a local list, so len and the indexing below use this
        // snapshot.
        foreach (var item in PurchMgr.Instance.PurchInfoList)
        {
            showInfoList.Add(item);
        }

        var len = showInfoList.Count;
        for (int i = 0; i < len; i++)
        {
            PurchInfo purchInfo = showInfoList[i];
            PurchItemView itemProxy = null;
            if (itemViewList.Count > i)
            {
                itemProxy = itemViewList[i];
            }
            else
            {
                itemProxy = new PurchItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemProxy);
            }
            itemProxy.SetData(purchInfo);
        }
        //隐藏多余的
        for (int i = len; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
    }

    void RefreshView()
    {
        // Walks every slot, including ones hidden by ClearData.
        foreach (var item in itemViewList)
        {
            item.Refresh();
        }
    }

    void OnBtnCloseClick()
    {
        // The click sound plays before the window closes.
        SettingsMgr.Instance.PlaySound(SoundType.Click);

        WindowMgr.Instance.CloseWindow<PurchWindow>();
    }
}
