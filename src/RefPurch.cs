using System.Collections.Generic;

/// <summary>
/// 付费配置: the offers PurchWindow lists, in order.
/// </summary>
public class RefPurch
{
    public static Dictionary<int, RefPurch> cacheMap = RefLoader.Load<RefPurch>("RefPurch");

    // Shown after "$" as written
    public string Price;
    // Language key
    public string Display;
    public int RewardNum;
    public string ProductAndroidID;
    public string IconName;
}
