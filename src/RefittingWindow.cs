/*
 * Lists the refit entries for the current world in a scrolling grid, one RefitItemView per entry
 * from RefitMgr.GetSortRefitInfoList. RefreshList runs on open, reusing slots by index, hiding
 * leftovers and sizing the content, and then the scroll jumps to the top. Gold, grade and
 * refit-info messages only call Refresh on the existing slots, so the list itself is rebuilt only
 * when the window opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 改建按钮界面
/// </summary>
public class RefittingWindow : BaseWindowWrapper<RefittingWindow>
{
    private ScrollRect sr;
    private RectTransform transListParent;
    private GridLayoutGroup layoutGroup;
    private GameObject itemPrefab;
    private Button btnClose;
    private Button btnBottomClose;

    private List<RefitItemView> itemViewList = new List<RefitItemView>();

    protected override void InitCtrl()
    {
        sr = Util.GetChildControl<ScrollRect>(gameObject, "Root/SR");
        transListParent = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content");
        // Found on the same object as transListParent; its cell size and spacing set the content
        // height.
        layoutGroup=Util.GetChildControl<GridLayoutGroup>(gameObject, "Root/SR/content");
        itemPrefab = Util.GetChildControl<RectTransform>(gameObject, "Root/SR/content/refitting").gameObject;
        btnClose = Util.GetChildControl<Button>(gameObject, "Root/btnClose");
        btnBottomClose = Util.GetChildControl<Button>(gameObject, "btnBottomClose");
        itemPrefab.gameObject.SetActive(false);
    }


    protected override void OnOpen()
    {
        RefreshList();
        // 1 is the top of a vertical ScrollRect, so each opening starts at the first entry.
        sr.verticalNormalizedPosition = 1;
    }

    protected override void InitMsg()
    {
        btnClose.onClick.AddListener(OnBtnCloseClick);
        btnBottomClose.onClick.AddListener(OnBtnCloseClick);

        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);
    }
    protected override void ClearMsg()
    {
        btnClose.onClick.RemoveListener(OnBtnCloseClick);
        btnBottomClose.onClick.RemoveListener(OnBtnCloseClick);

        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);
    }

    void OnRefitInfoChange(params object[] _objs)
    {
        Refresh();
    }

    void OnGoldChange(params object[] _objs)
    {
        Refresh();
    }

    void OnGradeChange(params object[] _objs)
    {
        Refresh();
    }

    void RefreshList()
    {
        int worldId = WorldMgr.Instance.WorldID;
        // Slots follow this sorted list, so slot i shows entry i until the next opening.
        List<RefitInfo> showInfoList = RefitMgr.Instance.GetSortRefitInfoList(worldId);

        var len = showInfoList.Count;
        for (int i = 0; i < len; i++)
        {
            RefitInfo refitInfo = showInfoList[i];
            RefitItemView itemProxy = null;
            if (itemViewList.Count > i)
            {
                itemProxy = itemViewList[i];
            }
            else
            {
                itemProxy = new RefitItemView(GameObject.Instantiate(itemPrefab, transListParent, false));
                itemViewList.Add(itemProxy);
            }
            itemProxy.SetData(refitInfo);
        }
        //隐藏多余的
        for (int i = len; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
        // The height is len + 1 cell pitches. For example, 4 entries with cellSize.y 100 and
        // spacing.y 10 give 5 × 110 = 550. The width component is set to 0.
        transListParent.sizeDelta = new Vector2(0, (len + 1) * (layoutGroup.cellSize.y + layoutGroup.spacing.y));
    }

    void Refresh()
    {
        // Includes hidden slots, and updates each slot's state after currency, grade or refit
        // changes without re-sorting the list.
        foreach (var item in itemViewList)
        {
            item.Refresh();
        }
    }

    void OnBtnCloseClick()
    {
        SettingsMgr.Instance.PlaySound(SoundType.Click);

        WindowMgr.Instance.CloseWindow<RefittingWindow>();
    }
}
