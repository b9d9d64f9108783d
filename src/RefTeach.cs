using System.Collections.Generic;

/// <summary>
/// 教学配置: one row per tutorial step, keyed by TeachIndex (TeachMgr's step constants).
/// </summary>
public class RefTeach
{
    public static Dictionary<int, RefTeach> cacheMap = RefLoader.Load<RefTeach>("RefTeach", x => x.TeachIndex);

    public int TeachIndex;
    // World 0 Cars level (1-based) the step waits for
    public int Level;
    // Seconds counted at that level before the step may show
    public float Time;
    // Also the LocalSave key of the step's done flag, so unique
    public string Des;
}
