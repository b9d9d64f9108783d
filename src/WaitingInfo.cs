/*
 * Shared base for the waiting-area upgrades. Unlock spends gold, plays sound and vibration, raises
 * the level and broadcasts WaitingInfoChange. GetCost scales the subclass's defaultCost by level
 * and by world.
 */
using UnityEngine;
public abstract class WaitingInfo : BottomDataInfo
{
    public WaitType WaitType { get; protected set; }
    public WaitingInfo(int _stationID) : base(_stationID)
    {
        eventLogName = "station";
    }
    public override void Unlock(bool auto)
    {
        Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Cost); // 塞钱声音
        Singleton<SettingsMgr>.Instance.PlayVibrate(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
        // The level rises only after the price is charged, because GetCost reads DataLevel.
        this.DataLevel += 1;
        Send.SendMsg(SendType.WaitingInfoChange, WorldID);
        if (auto)
        {// 自动升级
            Send.SendMsg(SendType.SuperMgrClickWait, this);
        }
    }
    public override BigNumber GetCost()
    {
        // Cost is defaultCost * (DataLevel + 2)^costMul * the ToolMgr.Pow(1000, WorldID) factor *
        // the world multiplier. At level 0 the level factor is 2^costMul, so with costMul 1 it is
        // 2.
        float mul = Mathf.Pow(DataLevel + 2, costMul);
        double worldFactor = ToolMgr.Pow(1000, WorldID);
        float worldCostMul = Singleton<WorldMgr>.Instance.GetWorldCostMul(WorldID);
        BigNumber curCost = new BigNumber(defaultCost);
        curCost.Times(mul * worldFactor * worldCostMul);
        return curCost;
    }

    public string GetIconDes()
    {
        return "Wait_" + StrDes;
    }

    public string GetTitleDes()
    {
        return string.Format("{0}", StrDes);
    }
}
