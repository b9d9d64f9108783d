/*
 * Computes and pays out gold for one station, indexed the same way as world IDs, each time a car
 * earns there. GetEarn scales a base of 45 by 1000 to the power of the station ID, then by the
 * double-gold bonus, the world boost and the station's price attribute. AddEarn applies the
 * special-car doubling and the skin multiplier, credits the gold and sends experience. When the
 * station is the current world it also plays vibration, particles and floating text. A circle
 * reward is paid when the station is the last usable world, either as a flying UI effect or
 * directly if the main camera is inactive.
 */
using UnityEngine;

public class EarnInfo
{
    private const int   SPECIAL_CAR_MUL = 2;
    private const float BASE_EARN = 45;
    private const float STATION_COST_MUL = 1000;

    private CarInfo carInfo;

    public int StationID { get { return stationID; } }
    readonly int stationID;
    public EarnInfo(int _stationID)
    {
        stationID = _stationID;
    }

    public BigNumber GetEarn()
    {
        float priceMul = Singleton<BottomDataMgr>.Instance.GetDatas(StationID).priceData.GetAttribute();
        float doubleGoldMul = Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.DoubleGold);
        float worldBoostMul = Singleton<BonusMgr>.Instance.BoostInfo.GetGlobalValue();

        BigNumber earn = new BigNumber(BASE_EARN);
        // Example: station 2 gives 45 × 1000² = 45,000,000 before the bonus multipliers are
        // applied.
        earn.Times(ToolMgr.Pow(STATION_COST_MUL, StationID));
        earn.Times(doubleGoldMul* worldBoostMul * priceMul);

        return earn;
    }

    public BigNumber GetBaseEarn()
    {
        var priceMul = Singleton<BottomDataMgr>.Instance.GetDatas(StationID).priceData.GetAttribute();
        // Same base as GetEarn but without the double-gold and world-boost multipliers, so only
        // the price attribute affects it.
        return new BigNumber(priceMul * BASE_EARN * ToolMgr.Pow(STATION_COST_MUL, StationID));
    }


    public void AddEarn(CarInfo _carInfo)
    {
        carInfo = _carInfo;
        BigNumber earn;
        Vector3 effectSpawnPos = carInfo.carInfoGo.transform.position + new Vector3(0, 8);

        // When double gold is active the special-car doubling is skipped, so the two don't stack.
        // Otherwise a special car earns SPECIAL_CAR_MUL (2) times GetEarn.
        if (Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.DoubleGold))
        {
            earn = GetEarn();
        }
        else
        {
            earn = carInfo.CurCarType == CarType.Special ? GetEarn().Times(SPECIAL_CAR_MUL) : GetEarn();
        }
       
        if(carInfo!=null)
            earn.Times(carInfo.GetNewSkinMul());

        Singleton<CurrencyMgr>.Instance.AddGold(earn, GoldType.Gold);

        // The experience sent equals the earned gold, multiplied by 1.5 for cars whose WorldID is
        // not 0.
        Send.SendMsg(SendType.AddExp, new object[] { earn * (carInfo.WorldID == 0? 1 : 1.5f) });

        if (stationID == Singleton<WorldMgr>.Instance.WorldID)
        {
            Singleton<SettingsMgr>.Instance.PlayVibrate(MoreMountains.NiceVibrations.HapticTypes.LightImpact);

            if (Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.DoubleExp))
            {
                Send.SendMsg(SendType.CreateExpEffect, new object[] { effectSpawnPos });
            }

            if (Singleton<BonusMgr>.Instance.IsGlobalUp(BonusType.DoubleGold))
            {
                // 掉落特效 暴击 两倍金币特效
                Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.moreCoin, effectSpawnPos);
            }
            else
            {
                Singleton<ParticleMgr>.Instance.CreateParticle(ParticleType.coin, effectSpawnPos);
            }
            

            GameObject go = Singleton<ObjectPool>.Instance.Get("Env", "txtEarn");
            EarnProxy earnProxy = go.GetComponent<EarnProxy>();
            earnProxy.SetData(earn);
        }

        if (stationID == Singleton<WorldMgr>.Instance.lastCanUseWorldID)
        {
            // The reward is looked up with stationID + 1, so the lookup index is one-based.
            int reward = Singleton<NORTETECMgr>.Instance.GetCircleReward(stationID + 1);

            var cam = Util.GetChildControl<Camera>(Singleton<SkinMgr>.Instance.mainRootGO, "Main Camera");
            if (reward > 0 && stationID == Singleton<WorldMgr>.Instance.WorldID && cam != null)
            {

                // The flying effect needs an active camera to turn the world position into a UI
                // position. Otherwise the count is added directly and GetHB is sent.
                if (cam.gameObject.activeInHierarchy)
                {
                    Vector3 uiPos = Singleton<ToolMgr>.Instance.WorldPosToUI(cam, effectSpawnPos);
                    Send.SendMsg(SendType.SetFlyHBTarget, new object[] {null, reward, uiPos, true, 1, false });
                }
                else
                {
                    Singleton<NORTETECMgr>.Instance.ChangeCurHBCount(reward);
                    Send.SendMsg(SendType.GetHB, new object[] { reward });
                }
            }
        }
    }
}
