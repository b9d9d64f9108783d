using System.Collections.Generic;

/// <summary>
/// 设施配置: the four FacilitiesWindow tabs in page order (Station, Refit, Manager, Ultra).
/// </summary>
public class RefFacility
{
    public static Dictionary<int, RefFacility> cacheMap = RefLoader.Load<RefFacility>("RefFacility");

    public FacilitiesType FacilitiesType;
    // Tab label, a language key
    public string Des;
    // LocalSave key of the "not yet revealed" flag
    public string ShowKey;
    // Tutorial step whose level unlocks the tab
    public int TeachIndex;
}
