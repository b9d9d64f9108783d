/// <summary>
/// 商店配置: only the item id that ShopItemView hands to ShopMgr (the shop has no table data).
/// </summary>
public class RefShop
{
    public int ItemId;
}
