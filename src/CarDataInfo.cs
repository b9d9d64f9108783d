/*
 * Sets up the car-count track. Its attribute starts at 1 and steps by 1, the first cost is 90 and
 * the level is capped at 23. The level loads from "BottomCarData" plus the world ID, for example
 * "BottomCarData2".
 */
using UnityEngine;

/// <summary>
/// 疾驰数据
/// </summary>
public class CarDataInfo : BottomDataInfo
{
    public CarDataInfo(int _stationID) : base(_stationID)
    {
    }

    private const string CAR_DATA = "BottomCarData";
    protected override void InitData()
    {
        defaultAttribute = 1f;
        addAttribute = 1f;
        defaultCost = 90;

        maxLevel = 23;

        StrDes = "Cars";

        desLogName = "SumCar";

        DataType = DataType.Car;
        saveKey = CAR_DATA;
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);     // ==> 此处加载存档
        m_superLevel = LocalSave.GetInt(GetSaveKey(SUPER_UPGRADE_LEVEL), 0);
    }
    public override string GetAttributeDes()
    {
        return "x" + GetAttribute().ToString();
    }

    protected override bool CanShowSuperUpgrade()
    {
        // Hidden while the level is still within the tutorial's range.
        if (DataLevel <= Singleton<TeachMgr>.Instance.GetMaxTeachLevel())
            return false;

        return base.CanShowSuperUpgrade();
    }
}
