/// <summary>
/// Defines the station-capacity upgrade. InitData sets default attribute 3, increment 1, base cost
/// 250 and max level 21, and restores the saved level from LocalSave under "WaittingCapacity" plus
/// WorldID. GetAttributeDes shows the localized "Capacity" label with GetAttribute().
/// </summary>
public class Capacity : WaitingInfo
{
    public Capacity(int _stationID) : base(_stationID)
    {
    }
    protected override void InitData()
    {
        defaultAttribute = 3;
        addAttribute = 1;
        defaultCost = 250;
        maxLevel = 21;
        StrDes = "Station";
        desLogName = "station";
        WaitType = WaitType.Capacity;
        saveKey = CAPACITY_DATA;
        strIntroduce = "add max number of stations";
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }
    public override string GetAttributeDes()
    {
        return string.Format("{0} x{1}", RefLanguage.GetValue("Capacity"), GetAttribute());
    }
    const string CAPACITY_DATA = "WaittingCapacity";
}
