/// <summary>
/// 商店：记录当前使用的商品。
/// </summary>
public class ShopMgr : Singleton<ShopMgr>
{
    public int UseItemId { get; set; }
}
