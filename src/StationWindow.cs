/*
 * Lists stations, one view per WorldInfo, in a vertical scroll grid. OnOpen rebuilds the list and
 * scrolls to the top, and when WorldMgr.IsAutoClose is set it closes itself after five seconds.
 * Unlock and station-info messages only refresh the existing views. Closing by button or timer
 * clears IsAutoClose, closes the window and sends CloseStationWin.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StationWindow : BaseWindowWrapper<StationWindow>
{

    private ScrollRect sr;
    private RectTransform transListParent;
    private GridLayoutGroup layoutGroup;
    private GameObject itemPrefab;
    private Button btnClose;

    private List<StationItemView> itemViewList = new List<StationItemView>();

    protected override void InitCtrl()
    {
        sr = Util.GetChildControl<ScrollRect>(gameObject, "Root/SR");
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        layoutGroup = Util.GetChildControl<GridLayoutGroup>(gameObject, "Root/SR/content");
        // The template item is hidden and cloned once per station.
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content/btnStation").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        itemPrefab.gameObject.SetActive(false);

    }

    protected override void OnOpen()
    {
        RefreshList();
        // 1 is the top end of ScrollRect's vertical normalized position.
        sr.verticalNormalizedPosition = 1f;

        if (WorldMgr.Instance.IsAutoClose)
        {
            StartCoroutine(DelayClose());
        }
    }
    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        Send.RegisterMsg(SendType.UnlockStation, OnUnlockStation);
        Send.RegisterMsg(SendType.StationInfoChange, OnStationInfoChange);
    }

    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        Send.UnregisterMsg(SendType.UnlockStation, OnUnlockStation);
        Send.UnregisterMsg(SendType.StationInfoChange, OnStationInfoChange);
    }

    private void OnStationInfoChange(params object[] _objs)
    {
        // Only refreshes existing views; WorldInfo entries added later get a view on the next
        // open.
        Refresh();
    }
    private void OnUnlockStation(params object[] _objs)
    {
        Refresh();
    }
    private void RefreshList()
    {
        List<WorldInfo> worldInfoList = WorldMgr.Instance.worldInfoList;
        int count = worldInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            WorldInfo worldInfo = worldInfoList[i];
            StationItemView itemView = null;
            if (itemViewList.Count > i)
            {
                itemView = itemViewList[i];
            }
            else
            {
                itemView = new StationItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemView);
            }
            itemView.SetData(worldInfo);
        }

        for (int i = count; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }

        // Content height is one row more than there are items; for example 5 stations with cell
        // height 100 and spacing 10 give 6 * 110 = 660.
        transListParent.sizeDelta = new Vector2(0, (count + 1) * (layoutGroup.cellSize.y + layoutGroup.spacing.y));
    }

    private void Refresh()
    {
        foreach (var item in itemViewList)
        {
            item.Refresh();
        }
    }

    private void OnBtnCloseClick()
    {
        SettingsMgr.Instance.PlaySound(SoundType.Click);
        Close();
    }
    private void Close()
    {
        // Cleared so the next open does not start another auto-close.
        if (WorldMgr.Instance.IsAutoClose)
        {
            WorldMgr.Instance.IsAutoClose = false;
        }
        WindowMgr.Instance.CloseWindow<StationWindow>();
        Send.SendMsg(SendType.CloseStationWin);
    }
    private IEnumerator DelayClose()
    {
        // After five seconds this closes the window the same way as the button, but without the
        // click sound.
        yield return new WaitForSeconds(5f);
        Close();
    }
}
