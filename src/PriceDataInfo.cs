/*
 * Sets up the price track of one world. Its attribute starts at 1 and steps by 12, the first cost
 * is 120 and the level is capped at 30. The level loads from "BottomPriceData" plus the world ID.
 */
using UnityEngine;

public class PriceDataInfo : BottomDataInfo
{
    public PriceDataInfo(int _stationID) : base(_stationID) { }

    private const string PRICE_DATA = "BottomPriceData";
    protected override void InitData()
    {
        defaultAttribute = 1f;
        addAttribute = 12f;
        defaultCost = 120f;

        maxLevel = 30;

        StrDes = "Price";

        desLogName = "Profit";

        DataType = DataType.Coin;
        saveKey = PRICE_DATA;
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);     // ==> 此处加载存档
        m_superLevel = LocalSave.GetInt(GetSaveKey(SUPER_UPGRADE_LEVEL), 0);
    }
    public override string GetAttributeDes()
    {
        // Shows the level plus one instead of GetAttribute, so level 4 reads "x5".
        return "x" + (DataLevel + 1).ToString();
    }
}
