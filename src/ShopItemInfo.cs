/// <summary>
/// 商店中的一件商品：配置行与状态。
/// </summary>
public class ShopItemInfo
{
    public RefShop refShop;
    public ShopItemState itemState;
}
