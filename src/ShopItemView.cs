/*
 * Binds one shop entry to a clickable GameObject. SetData and ClearData show or hide the entry. A
 * click on a CanUse item selects it by setting ShopMgr.UseItemId; otherwise the click opens that
 * item's info view in ShopWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView 
{
    private GameObject itemGo;
    private ShopItemInfo shopItemInfo;
    private Button btnClick;

    public ShopItemView(GameObject _itemGo)
    {
        itemGo = _itemGo;
        btnClick = itemGo.GetComponent<Button>();
        // The listener is added once, and the view is then reused through SetData and ClearData.
        btnClick.onClick.AddListener(OnClick);
    }

    public void SetData(ShopItemInfo itemInfo)
    {
        shopItemInfo = itemInfo;
        itemGo.SetActive(true);
        Refresh();
    }

    public void ClearData()
    {
        shopItemInfo = null;
        itemGo.SetActive(false);
    }

    private void Refresh()
    {

    }

    private void OnClick()
    {
        // Reads shopItemInfo directly, so clicks are expected only while SetData's data is in
        // place.
        if (shopItemInfo.itemState == ShopItemState.CanUse)
        {
            Singleton<ShopMgr>.Instance.UseItemId = shopItemInfo.refShop.ItemId;
        }
        else
        {
            BaseWindowWrapper<ShopWindow>.Instance.OpenInfoView(shopItemInfo);
        }
    }
}
