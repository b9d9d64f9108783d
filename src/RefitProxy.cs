/*
 * Fills a scrolling list of refit items for the current world and keeps them current. OnOpen
 * builds or reuses one RefitItemView per refit info in sorted order and subscribes to gold, grade
 * and refit messages, each of which only refreshes the existing views instead of rebuilding the
 * list. The scroll position is reset to the top from OnEndOpen and again 0.1 s after each enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RefitProxy : FacilityProxy
{
    private ScrollRect sr = null;
    private RectTransform transListParent = null;
    private GridLayoutGroup layoutGroup = null;
    private GameObject itemPrefab = null;
    private Button btnClose = null;
    private Button btnBottomClose = null;

    private List<RefitItemView> itemViewList = new List<RefitItemView>();

    public override void Init()
    {
        sr = this.gameObject.GetComponent<ScrollRect>();
        transListParent = Util.GetChildControl<RectTransform>(this.gameObject, "content");
        layoutGroup = Util.GetChildControl<GridLayoutGroup>(this.gameObject, "content");
        itemPrefab = Util.GetChildControl<RectTransform>(this.gameObject, "content/refitting").gameObject;
        itemPrefab.gameObject.SetActive(false);
    }

    public override void OnOpen()
    {
        RefreshList();

        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.GradeChange, OnGradeChange);
        Send.RegisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);
    }

    public override void OnClose()
    {
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.GradeChange, OnGradeChange);
        Send.UnregisterMsg(SendType.RefitInfoChange, OnRefitInfoChange);
    }

    private void OnEnable()
    {
        StartCoroutine(CoDelay());
    }

    private System.Collections.IEnumerator CoDelay()
    {
        // A vertical normalized position of 1 is the top of the content.
        yield return new WaitForSeconds(0.1f);
        sr.verticalNormalizedPosition = 1;
    }

    private void OnRefitInfoChange(params object[] objs)
    {
        Refresh();
    }

    private void OnGoldChange(params object[] objs)
    {
        Refresh();
    }

    private void OnGradeChange(params object[] _objs)
    {
        Refresh();
    }

    public override void OnEndOpen()
    {
        if (sr != null)
        {
            sr.verticalNormalizedPosition = 1;
        }
    }

    private void RefreshList()
    {
        int worldId = Singleton<WorldMgr>.Instance.WorldID;
        var list = Singleton<RefitMgr>.Instance.GetSortRefitInfoList(worldId);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            var rInfo = list[i];
            RefitItemView itemView = null;
            // Views are pooled by index: a new one is cloned from the template only when the list
            // is longer than any seen before, and views past count are cleared rather than
            // destroyed.
            if (itemViewList.Count <= i)
            {
                GameObject itemGo = Instantiate(itemPrefab, transListParent, false);
                itemView = new RefitItemView(itemGo);
                itemViewList.Add(itemView);
            }
            else
            {
                itemView = itemViewList[i];
            }
            itemView.SetData(rInfo);
        }
        for (int i = count; i < itemViewList.Count; i++)
        {
            itemViewList[i].ClearData();
        }
        // Content height allows one row beyond the item count: with 5 items, cell height 100 and
        // spacing 10 the height is 6 * 110 = 660; the width delta stays 0.
        transListParent.sizeDelta = new Vector2(0, (count + 1) * (layoutGroup.cellSize.y + layoutGroup.spacing.y));
    }

    private void Refresh()
    {
        foreach (var item in itemViewList)
        {
            item.Refresh();
        }
    }
}
