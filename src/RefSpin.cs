using System.Collections.Generic;

/// <summary>
/// 转盘配置: six 60-degree slices in wheel order, each with its reward and draw weight.
/// </summary>
public class RefSpin
{
    public static Dictionary<int, RefSpin> cacheMap = RefLoader.Load<RefSpin>("RefSpin");

    public RewardType RewardType;
    public int RewardNum;
    public int Weight;
}
