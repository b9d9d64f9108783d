/*
 * Wraps one slot of the spin wheel: caches its count text and icon, rotates the slot into its
 * sector and fills it from a SpinInfo.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpinView
{
    /// <summary>
    /// Public so SpinWindow can find which slot holds a returned reward by comparing references.
    /// </summary>
    public SpinInfo spinInfo;
    private Text txtCount;
    private Image imgIcon;
    private GameObject itemGo;
    public SpinView(GameObject _itemGo, int index)
    {
        itemGo = _itemGo;
        txtCount = Util.GetChildControl<Text>(itemGo, "txtCount");
        imgIcon = Util.GetChildControl<Image>(itemGo, "imgIcon");
        ResetAngle(index);
    }

    public void SetData(SpinInfo _spinInfo)
    {
        spinInfo = _spinInfo;
        if (spinInfo.refSpin.RewardType == RewardType.Gold)
        {
            imgIcon.rectTransform.localScale = Vector3.one;
            // Gold shows the amount from SpinMgr at full icon scale; every other reward shows its
            // RewardNum with the icon scaled to 0.3.
            txtCount.text = "x" + SpinMgr.Instance.GetSpinGoldNum().To3LengthString();

        }
        else
        {
            imgIcon.rectTransform.localScale = Vector3.one * 0.3f;
            txtCount.text = string.Format("x{0}", spinInfo.refSpin.RewardNum);
        }

        string spName = spinInfo.GetRewardData().iconName;
        ToolMgr.SetSprite(imgIcon, spName);
        imgIcon.SetNativeSize();
    }
    public void Refresh(int index)
    {
        ResetAngle(index);
    }

    private void ResetAngle(int index)
    {
        // Each slot is turned clockwise by its index times the sector angle; for example index 2
        // with a 45-degree sector gives -90 degrees.
        itemGo.transform.localEulerAngles = new Vector3(0, 0, -SpinMgr.SINGLE_AREA_ANGLE * index);
    }

    public void ClearData()
    {

    }
}
