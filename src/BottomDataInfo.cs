/*
 * Upgradeable per-world stat. The level persists under saveKey plus WorldID, the attribute grows
 * linearly with level, and cost grows with the cube of level+1 and by 1000 per world index.
 * TryUpgrade checks the world and affordability, may divert to a super-upgrade offer, and
 * otherwise calls Unlock, which charges gold and raises both the level and the super counter.
 * Subclasses set their limits in InitData, which the base constructor calls before any subclass
 * constructor body runs. BottomDataInfoCreator is the abstract factory taking a station ID.
 */
using UnityEngine;
public enum BottomDataType
{
	Rest = 1,
	NonMoney = 2,
	IsOpen = 3,
	NotOpen = 4,
    NoStation = 5,
}
public abstract class BottomDataInfoCreator
{
	public abstract BottomDataInfo CreateBottomDataInfo(int _stationID);

}

public abstract class BottomDataInfo
{
    /// <summary> 字符串描述 </summary>
    public string StrDes { get; protected set; }

    /// <summary> 图标 </summary>
    public Sprite SpIcon { get; protected set; }

    public int WorldID { get; protected set; }

    /// <summary> 数据类型 </summary>
    public DataType DataType { get; protected set; }

    protected int maxLevel;
    protected double defaultCost;
    protected float defaultAttribute;
    protected float addAttribute;

    /// <summary> 升级费用 </summary>
    protected float costMul = 3f;


    protected const float STATION_COST_MUL = 1000F;

    /// <summary> 数据档次 </summary>
    public int m_dataLevel;
    /// <summary>
    /// Setting clamps to maxLevel and saves. For example, with maxLevel 10 and level 9, a super
    /// upgrade's +3 stores 10.
    /// </summary>
    public int DataLevel
    {
        get { return m_dataLevel; }
        protected set
        {
            if (value > maxLevel)
                value = maxLevel;

            m_dataLevel = value;
            LocalSave.SetInt(SaveKey(), value);
        }
    }

    protected string saveKey = "BottomDataInfo";

    protected string eventLogName = "bottom";
    protected string desLogName = string.Empty;

    protected string strIntroduce = string.Empty;

    public BottomDataInfo(int _worldID)
    {
        WorldID = _worldID;
        InitData();
    }
    protected abstract void InitData();

    private string SaveKey()
    {
        // For example, "BottomDataInfo" and world 2 give "BottomDataInfo2".
        return $"{saveKey}{WorldID}";
    }

    #region 升级相关
    protected const string SUPER_UPGRADE_LEVEL = "SUPER_UPGRADE_LEVEL";
    protected const int SHOW_SUPER_LEVEL = 5;

    protected int m_superLevel;
    public int SuperLevel
    {
        get { return m_superLevel; }
        protected set
        {
            m_superLevel = value;
            LocalSave.SetInt(GetSaveKey(SUPER_UPGRADE_LEVEL), value);
        }
    }

    protected string GetSaveKey(string key)
    {
        // For example, "BottomDataInfo_SUPER_UPGRADE_LEVEL_2".
        return $"{saveKey}_{key}_{WorldID}";
    }
    #endregion 升级相关

    /// <summary>
    /// 获取属性
    /// </summary>
    /// <returns></returns>
    public virtual float GetAttribute()
    {
        // With defaultAttribute 1, addAttribute 0.5 and level 4, the result is 3.
        return defaultAttribute + addAttribute * DataLevel;
    }

    public virtual float GetDefaultAttribute()
    {
        return defaultAttribute;
    }

    public abstract string GetAttributeDes();

    public string GetCostDes()
    {
        if (!IsMax())
            return "$" + GetCost().ToRoundString();

        return RefLanguage.GetValue("Max");
    }

    /// <summary>
    /// 获取cost
    /// </summary>
    /// <returns></returns>
    public virtual BigNumber GetCost()
    {
        // Level L costs (L+1)^3 times the base. For example, defaultCost 10 at level 1 in world 0
        // with world multiplier 1 costs 10×8×1×1 = 80; world 1 multiplies that by 1000.
        double levelMul = Mathf.Pow((DataLevel + 1), costMul);

        double stationMul = ToolMgr.Pow(STATION_COST_MUL, WorldID);

        float worldCostMul = Singleton<WorldMgr>.Instance.GetWorldCostMul(WorldID);

        BigNumber cost = new BigNumber(defaultCost);
        cost.Times(levelMul * stationMul * worldCostMul);
        return cost;
    }

    #region 双倍升级
    protected virtual bool CanShowSuperUpgrade()
    {
        // Offers become possible after 5 paid upgrades since the last super upgrade.
        return SuperLevel >= SHOW_SUPER_LEVEL;
    }

    private bool SuperUpgrade()
    {
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.super_upgrade_enable)
            return false;

        if (CanShowSuperUpgrade())
        {
            // 概率问题
            if (Random.Range(0f, 1f) <= 0.5)
            {
                return false;
            }

            Send.SendMsg(SendType.ShowSuperUpgrade, DataType);
            // Returning true makes TryUpgrade skip Unlock: no gold is spent until
            // RewardSuperUpgrade or RewardNormalUpgrade is called.
            return true;
        }
        return false;
    }

    public void RewardSuperUpgrade()
    {
        SuperLevel = 0;
        // Three free levels, clamped by the setter, with no gold charged; the super counter
        // restarts.
        DataLevel += 3;
        Send.SendMsg(SendType.BottomDataChange, WorldID, DataType);
    }

    public void RewardNormalUpgrade()
    {
        // Charges gold like a manual upgrade but never sends SuperMgrClickData.
        Unlock(false);
    }

    #endregion 双倍升级

    /// <summary>
    /// 获取默认属性
    /// </summary>
    /// <returns></returns>
    public float GetDefaultValue()
    {
        return defaultAttribute;
    }

    /// <summary>
    /// 是否可以升级
    /// </summary>
    /// <returns></returns>
    public virtual bool CanUpgrade()
    {
        if (IsMax())
            return false;

        return Singleton<CurrencyMgr>.Instance.CurrentGold.IsBiggerThan(GetCost());
    }

    /// <summary>
    /// 是否为满级
    /// </summary>
    /// <returns></returns>
    public bool IsMax()
    {
        return DataLevel >= maxLevel;
    }

    /// <summary>
    /// 获取最大属性
    /// </summary>
    /// <returns></returns>
    public float GetMaxValue()
    {
        // Same linear formula as GetAttribute at maxLevel.
        return defaultAttribute + maxLevel * addAttribute;
    }

    /// <summary>
    /// 获取介绍
    /// </summary>
    /// <returns></returns>
    public string GetIntroduceDes()
    {
        return RefLanguage.GetValue(strIntroduce);
    }

    /// <summary>
    /// 尝试升级
    /// </summary>
    /// <param name="auto"></param>
    /// <returns></returns>
    public bool TryUpgrade(bool auto)
    {
        // 首先判断当前世界ID是否与BottomDataInfo一致
        if (Singleton<WorldMgr>.Instance.WorldID != WorldID)
            return false;

        if (CanUpgrade())
        {
            // 如果不为自动点击，则触发超级升级
            if (!auto && SuperUpgrade())
                return false;

            Unlock(auto);
            return true;
        }

        return false;
    }
    /// <summary>
    /// 解锁升级
    /// </summary>
    public virtual void Unlock(bool auto)
    {
        // Cost is taken at the old level, before the increment below.
        Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Cost, false);
        Singleton<SettingsMgr>.Instance.PlayVibrate(MoreMountains.NiceVibrations.HapticTypes.LightImpact);

        DataLevel++;        // 数据 +1
        SuperLevel++;       // 超级升级 + 1

        Send.SendMsg(SendType.BottomDataChange, WorldID, DataType);

        // 自动点击刷新数据
        if (auto)
            Send.SendMsg(SendType.SuperMgrClickData, this);

        // Every successful upgrade, auto ones included, calls the interstitial ad with the props
        // reward ID.
        HBMgr.Instance.ShowHBInterAD(NORTETECMgr.REWARD_ID_PROPS, false, null);
    }
}
