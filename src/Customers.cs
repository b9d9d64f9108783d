/// <summary>
/// Defines the rider-frequency upgrade. It starts at attribute 10 with increment 1, base cost 320
/// and max level 20, and reloads its level from "WaittingCustomers" plus WorldID. Its description
/// shows DataLevel + 1, so level 0 reads "x1".
/// </summary>
public class Customers : WaitingInfo
{
    public Customers(int _stationID) : base(_stationID)
    {
    }
    protected override void InitData()
    {
        defaultAttribute = 10;
        addAttribute = 1;
        defaultCost = 320;
        maxLevel = 20;
        StrDes = "Customers";
        desLogName = "custom";
        WaitType = WaitType.Customer;
        saveKey = CUSTOMERS_DATA;
        strIntroduce = "add the frequency of riders";
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }
    public override string GetAttributeDes()
    {
        return string.Format("{0} x{1}", RefLanguage.GetValue("Frequency"), DataLevel + 1);
    }
    const string CUSTOMERS_DATA = "WaittingCustomers";
}
