using System.Collections.Generic;

/// <summary>
/// 签到配置: one row per sign-in day, keyed by DayID; Level 2 is the wide special day.
/// </summary>
public class RefSign
{
    public static Dictionary<int, RefSign> cacheMap = RefLoader.Load<RefSign>("RefSign", x => x.DayID);

    public int DayID;
    public SignType SignType;
    public string IconName;
    public int Level;
    // Diamonds, or the skin index (0..23) SignMgr levels up on a skin day
    public int RewardNum;
}
