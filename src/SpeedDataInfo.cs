/// <summary>
/// Sets up the speed track of one world: its attribute starts at 1 and steps by 0.05, the first
/// cost is 110 and the level is capped at 30. The level loads from "BottomSpeedData" plus the world
/// ID, and the label prints at most two decimals, so 1.25 reads "x1.25".
/// </summary>
public class SpeedDataInfo : BottomDataInfo
{
    public SpeedDataInfo(int _stationID) : base(_stationID) { }

    private const string SPEED_DATA = "BottomSpeedData";
    protected override void InitData()
    {
        defaultAttribute = 1f;
        addAttribute = 0.05f;
        defaultCost = 110;

        maxLevel = 30;

        StrDes = "Speed";
        desLogName = "Speed";

        DataType = DataType.Speed;
        saveKey = SPEED_DATA;
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);     // ==> 此处加载存档
        m_superLevel = LocalSave.GetInt(GetSaveKey(SUPER_UPGRADE_LEVEL), 0);
    }
    public override string GetAttributeDes()
    {
        return "x" + GetAttribute().ToString("0.##");
    }
}
