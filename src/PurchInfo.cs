/*
 * Wraps one RefPurch row and exposes its store fields, with the price prefixed by a dollar sign
 * and the display text looked up through RefLanguage.
 */
using UnityEngine;

public class PurchInfo
{
    private RefPurch refPurch;
    public PurchInfo(RefPurch _refPurch)
    {
        refPurch = _refPurch;
    }

    public string GetPrice()
    {
        return "$" + refPurch.Price;
    }

    public string GetDisPlay()
    {
        return RefLanguage.GetValue(refPurch.Display);
    }

    public int GetRewardNum()
    {
        return refPurch.RewardNum;
    }

    public string GetProductID()
    {
        return refPurch.ProductAndroidID;
    }

    public string GetIconName()
    {
        return refPurch.IconName;
    }

    public void TryBuy()
    {

    }
}
