using System.Collections.Generic;

/// <summary>
/// 离线配置: row i is the i-th hour away (row 8 for every hour past 8); Multiple 0 pays nothing.
/// </summary>
public class RefOffline
{
    public static Dictionary<int, RefOffline> cacheMap = RefLoader.Load<RefOffline>("RefOffline");

    public int Multiple;

    public static RefOffline GetRef(int id)
    {
        cacheMap.TryGetValue(id, out var result);
        return result;
    }
}
