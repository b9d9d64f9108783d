using System.Collections.Generic;

/// <summary>
/// 装修配置: one row per decoration, keyed by RefitID (also the child name under Road/RefitRoot/&lt;w&gt;).
/// </summary>
public class RefRefit
{
    public static Dictionary<int, RefRefit> cacheMap = RefLoader.Load<RefRefit>("RefRefit", x => x.RefitID);

    public int RefitID;
    // Language key and part of the save key; "Speed Up" unlocks the speed-up paths
    public string Des;
    public RefitType RefitType;
    // One model variant per road level
    public bool Mul;
    public float AdditionNum;
    public float CostMul;
    public double BasePrice;
    public int MaxLevel;
    // Levels per extra shown model (> 0)
    public int ViewLevel;
    public int UnlockLevel;
    public int AddLevel;
}
