/*
 * Draws one task slot of an order card. A slot with data shows the world icon and the rounded
 * amount, while a null slot shows "-" with the empty image. SetState keeps exactly one of the two
 * images visible. OrderTaskData carries the world ID and amount that OrderSelectItemView builds
 * from an order's task lists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 三个进度的item
/// </summary>
public class OrderTeaskItemView
{
    GameObject itemGO;
    Image imgTask;
    Image imgEmpty;
    Image imgWorld;
    Text txtValue;

    public OrderTeaskItemView(GameObject _itemGO)
    {
        itemGO = _itemGO;
        imgTask = Util.GetChildControl<Image>(itemGO, "imgTask");
        imgEmpty = Util.GetChildControl<Image>(itemGO, "imgEmpty");
        imgWorld = Util.GetChildControl<Image>(itemGO, "imgTask/imgWorld");
        txtValue = Util.GetChildControl<Text>(itemGO, "txtValue");

        // Starts in the empty state.
        SetState(false);
    }

    public void SetData(OrderTaskData _data)
    {
        if (_data == null)
        {
            txtValue.text = "-";
            SetState(false);
        }
        else
        {
            txtValue.text = _data.num.ToRoundString();
            SetState(true);
            ToolMgr.SetSprite(imgWorld, WorldMgr.Instance.GetIconName(_data.worldID), "UI");
        }
        // Both branches activate the slot; only ClearData hides it.
        itemGO.SetActive(true);
    }

    public void ClearData()
    {
        itemGO.SetActive(false);
    }

    void SetState(bool show)
    {
        Util.SetActiveExten(imgEmpty.gameObject, !show);
        Util.SetActiveExten(imgTask.gameObject, show);
    }
}

/// <summary>
/// 订单子任务条
/// </summary>
public class OrderTaskData
{
    public int worldID = 0;
    public BigNumber num;
}
