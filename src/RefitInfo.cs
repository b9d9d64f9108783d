/*
 * Holds the state of one decoration (refit) in one world: its level, a super-upgrade flag and a
 * tip flag, each written to LocalSave as soon as it is set. RefRefit reference data supplies base
 * price, cost exponent, unlock level and view level. The constructor loads the saved values and
 * works out from the player's grade whether the item is locked. Display methods build the strings
 * shown in windows, and GetCost and GetAttribute compute the price and the bonus. TryUpgrade
 * checks the world and affordability, then Unlock pays, raises the level, rechecks the lock and
 * notifies other systems through messages and windows.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RefitInfo
{
    public int WorldID { get; set; }
    public int RefitIndex { get; set; }
    public RefRefit refRefit;

    public RefitItemState itemState { get; set; }
    #region 保存
    private const string SAVE_TIP_KEY = "Station_Tip";

    private const string SUPER_REFIT = "SUPER_REFIT";
    private bool m_isSuperRefit = false;
    /// <summary>
    /// Setting this to true also opens the unlock window in super mode. The constructor writes the
    /// backing field directly, so loading a saved value doesn't open the window.
    /// </summary>
    public bool IsSuperRefit
    {
        get { return m_isSuperRefit; }
        set
        {
            m_isSuperRefit = value;
            if (value)
            {
                // 解锁特殊装修界面
                BaseWindowWrapper<UnlockWindow>.Instance.SetData(this, true);
                Singleton<WindowMgr>.Instance.OpenWindow<UnlockWindow>();
            }
            LocalSave.SetBool(GetSaveKey(SUPER_REFIT), value);

        }
    }

    private bool m_isTip = false;
    public bool IsTip
    {
        get { return m_isTip; }
        set
        {
            m_isTip = value;
            // The tip key uses only WorldID, so all refits in the same world share one tip flag.
            LocalSave.SetBool(SAVE_TIP_KEY + WorldID, value);
        }
    }

    private int m_curLevel = 0;
    public int CurLevel
    {
        get { return m_curLevel; }
        set
        {
            m_curLevel = value;
            LocalSave.SetInt(saveKey, value);
        }
    }
    private string saveKey;
    #endregion
    public RefitInfo(RefRefit _refRefit, int _worldID, int _refitIndex)
    {
        refRefit = _refRefit;
        WorldID = _worldID;
        RefitIndex = _refitIndex;

        // With a null reference the object keeps its defaults, saveKey stays null and Refresh is
        // not run.
        if (refRefit == null)
        {
            UnityEngine.Debug.LogErrorFormat("RefRefit is null!");
            return;
        }

        saveKey = "Refit" + refRefit.Des + WorldID;
        m_curLevel = LocalSave.GetInt(saveKey, 0);
        m_isTip = LocalSave.GetBool(SAVE_TIP_KEY + WorldID, true);

        m_isSuperRefit = LocalSave.GetBool(GetSaveKey(SUPER_REFIT), false);
        Refresh();
    }

    private string GetSaveKey(string key)
    {
        return string.Format("{0}_{1}_{2}", SUPER_REFIT, RefitIndex, WorldID);
    }

    /// <summary>
    /// 当前界面刷新
    /// </summary>
    public void Refresh()
    {
        // The unlock level grows with CurLevel, so after an upgrade an item can turn locked again
        // until the player's grade catches up.
        itemState = Singleton<GradeMgr>.Instance.CurGrade >= GetUnlockLevel() ? RefitItemState.Normal : RefitItemState.Lock;
    }
    private const int SUPER_MUL = 5;

    /// <summary>
    /// 是否是特殊的装修
    /// </summary>
    /// <returns></returns>
    private bool IsSpecialRefit()
    {
        // These world and RefitID pairs get a world-specific icon name; the IDs are compared
        // literally.
        if (WorldID == 2)
        {
            if (refRefit.RefitID == 1002 || refRefit.RefitID == 1003 || refRefit.RefitID == 1004)
            {
                return true;
            }
        }
        else if (WorldID == 3)
        {
            if (refRefit.RefitID == 1003)
            {
                return true;
            }
        }
        else if (WorldID == 4)
        {
            if (refRefit.RefitID == 1002 || refRefit.RefitID == 1003)
            {
                return true;
            }
        }
        else if (WorldID == 5)
        {
            if (refRefit.RefitID != 1001)
            {
                return true;
            }
        }

        return false;
    }

    public string GetIconDes()
    {
        if (IsSpecialRefit())
        {
            // Example: refit 1003 in world 2 gives "Refit1003_2", while in world 1 it gives
            // "Refit1003".
            return string.Format("Refit{0}_{1}", refRefit.RefitID, WorldID);
        }
        return string.Format("Refit{0}", refRefit.RefitID);
    }

    public string GetTitleDes()
    {
        return string.Format("{0}", RefLanguage.GetValue(refRefit.Des));
    }

    /// <summary>
    /// 属性
    /// </summary>
    /// <returns></returns>
    public string GetAttributeDes()
    {
        string retStr = "";
        switch (refRefit.RefitType)
        {
            case RefitType.Speed:
                retStr = string.Format("{0} Lv{1}", RefLanguage.GetValue("Speed"), CurLevel + GetSuperAttribute());
                break;
            case RefitType.Gold:
                retStr = string.Format("{0} Lv{1}", RefLanguage.GetValue("Gold"), CurLevel + GetSuperAttribute());
                break;

            case RefitType.SpeedUp:
                retStr = string.Format("{0} +1", RefLanguage.GetValue("Speed Up Area"));
                break;
        }
        // A locked item that was never bought shows "???" instead of its attribute; a locked item
        // that already has levels still shows them.
        if (itemState == RefitItemState.Lock && CurLevel == 0)
        {
            retStr = "???";
        }
        return retStr;
    }

    /// <summary>
    /// 升级界面左侧属性显示
    /// </summary>
    /// <returns></returns>
    public string GetUpgradeDes()
    {
        string retStr = "";
        switch (refRefit.RefitType)
        {
            case RefitType.Speed:
                retStr = string.Format("{0} Lv{1}", RefLanguage.GetValue("Speed"), CurLevel);
                break;
            case RefitType.Gold:
                retStr = string.Format("{0} Lv{1}", RefLanguage.GetValue("Gold"), CurLevel);
                break;
            case RefitType.SpeedUp:
                retStr = string.Format("{0} 1s", RefLanguage.GetValue("Speed Up"));
                break;
        }
        return retStr;
    }

    public string GetUpgradeResult()
    {
        string retStr = "";
        switch (refRefit.RefitType)
        {
            case RefitType.Speed:
                // Previews the level after the super upgrade, which adds SUPER_MUL (5) levels.
                retStr = string.Format("Lv{0}", CurLevel + SUPER_MUL);
                break;
            case RefitType.Gold:
                retStr = string.Format("Lv{0}", CurLevel + SUPER_MUL);
                break;
            case RefitType.SpeedUp:
                retStr = string.Format("{0}s", 2);
                break;
        }
        return retStr;
    }

    /// <summary>
    /// 是否显示特殊购买
    /// </summary>
    /// <returns></returns>
    public bool IsShowSuperUpgrade()
    {
        if (!Singleton<JsonMgr>.Instance.CurJsonInfo.new_refit_enable)
            return false;

        if (IsSuperRefit)
            return false;

        if (CurLevel < 1)
            return false;


        return true;
    }
    public bool CanTip()
    {
        if (IsTip && itemState == RefitItemState.Normal)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 获取属性加成
    /// </summary>
    /// <returns></returns>
    public float GetAttribute()
    {
        if (refRefit.RefitType == RefitType.SpeedUp)
        {
            // SpeedUp ignores the super bonus, while other types count SUPER_MUL extra levels.
            // Example: AdditionNum 0.1 at level 3 with super on gives 0.1 × 8 = 0.8.
            return refRefit.AdditionNum * CurLevel ;
        }
        return refRefit.AdditionNum * (CurLevel + GetSuperAttribute());
    }

    public float GetSuperAttribute()
    {
        if (IsSuperRefit)
            return SUPER_MUL;
        return 0;
    }

    /// <summary>
    /// Gives one view at level 1 and one more every ViewLevel levels, with integer division doing
    /// the stepping. Example: with ViewLevel 5, levels 1–5 give 1 view, levels 6–10 give 2, and
    /// level 0 gives none.
    /// </summary>
    public int GetViewCount()
    {
        if (CurLevel <= 0)
        {
            return 0;
        }
        int retCount = 1;
        retCount = retCount + (CurLevel - retCount) / refRefit.ViewLevel;
        return retCount;
    }

    /// <summary>
    /// 是否达到了装修等级
    /// </summary>
    /// <returns></returns>
    public bool IsMax()
    {
        return CurLevel >= refRefit.MaxLevel;
    }

    private const float STATION_COST_MUL = 1000;

    /// <summary>
    /// 解锁该装修需要的等级要求
    /// </summary>
    /// <returns></returns>
    public int GetUnlockLevel()
    {
        // Example: UnlockLevel 3, WorldID 2 and AddLevel 2 at CurLevel 4 gives 3 + 2 × WORLD_LEVEL
        // + 8.
        return refRefit.UnlockLevel + WorldID* WorldMgr.WORLD_LEVEL  + GetAddUnlockLevel();
    }

    private int GetAddUnlockLevel()
    {
        return refRefit.AddLevel * CurLevel;
    }

    public string GetCostDes()
    {
        if (itemState == RefitItemState.Lock)
        {
            return string.Format("{0} {1}", RefLanguage.GetValue("Lv"), GetUnlockLevel());
        }
        else if (!IsMax())
        {
            return "$" + GetCost().ToRoundString();
        }
        else
        {
            return RefLanguage.GetValue("Max");
        }
    }

    /// <summary>
    /// 获取装修花费
    /// </summary>
    /// <returns></returns>
    public BigNumber GetCost()
    {
        // The level enters as (CurLevel + 2)^CostMul, so even the first purchase at level 0 uses a
        // base of 2. Each world multiplies the cost by another 1000 and by its own cost
        // multiplier. Example: BasePrice 10, CostMul 2, level 0, world 1 gives 10 × 4 × 1000 ×
        // worldCostMul.
        float mul = Mathf.Pow(CurLevel + 2, refRefit.CostMul);
        double stationMul = ToolMgr.Pow(STATION_COST_MUL, WorldID);
        float worldCostMul = Singleton<WorldMgr>.Instance.GetWorldCostMul(WorldID);

        BigNumber cost = new BigNumber(refRefit.BasePrice);
        cost.Times(mul * stationMul * worldCostMul);

        return cost;
    }

    /// <summary>
    /// 能否购买
    /// </summary>
    /// <returns></returns>
    public bool CanBuy()
    {
        if (IsMax() || itemState == RefitItemState.Lock)
        {
            return false;
        }

        return Singleton<CurrencyMgr>.Instance.CurrentGold.IsBiggerThan(GetCost());
    }

    /// <summary>
    /// 尝试升级
    /// </summary>
    public void TryUpgrade(bool auto)
    {
        // Upgrades only apply to the world that is currently loaded.
        if (Singleton<WorldMgr>.Instance.WorldID != WorldID)
            return;

        if (CanBuy())
        {
            // Manual upgrades show an interstitial ad when the config flag is on; automatic
            // upgrades never do.
            if (!auto && Singleton<JsonMgr>.Instance.CurJsonInfo.interstitials_achieve)
                Singleton<Admanager>.Instance.ShowInterAD("refit_upgrade");
            Unlock(auto);
        }
    }

    /// <summary>
    /// 解锁
    /// </summary>
    public void Unlock(bool auto)
    {
        // The analytics event is sent only on the first purchase, and CountryID is reported
        // one-based.
        if (CurLevel == 0)
        {
            var valuesPair = new Dictionary<string, string>();
            valuesPair.Add("OrnamentKey", refRefit.RefitID.ToString());
            valuesPair.Add("Levelkey", Singleton<GradeMgr>.Instance.CurGrade.ToString());
            valuesPair.Add("CountryID", (WorldID + 1).ToString());
            Singleton<GameAnalytics>.Instance.Log_Event("ornament", valuesPair);
        }

        // The cost is taken before CurLevel increases, because GetCost depends on the current
        // level.
        Singleton<CurrencyMgr>.Instance.MinusGold(GetCost(), GoldType.Gold);

        CurLevel = CurLevel + 1;

        // The speed-up refit is recognised by its description text, not by its type.
        if (refRefit.Des == "Speed Up")
        {
            Send.SendMsg(SendType.UnlockSpeed, new object[] { WorldID });
        }

        BaseWindowWrapper<UnlockWindow>.Instance.SetData(this, false);

        Singleton<WindowMgr>.Instance.OpenWindow<UnlockWindow>();

        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.Cost);
        Singleton<SettingsMgr>.Instance.PlayVibrate(MoreMountains.NiceVibrations.HapticTypes.LightImpact);

        // Refresh after the level change checks the lock against the raised unlock level.
        Refresh();

        Send.SendMsg(SendType.RefreshRedPoint);

        // Automatic upgrades report back with this instance so the sender can follow up.
        if (auto)
        {
            Send.SendMsg(SendType.SuperMgrClickRefit, new object[] { this });
        }

        Singleton<WindowMgr>.Instance.CloseWindow<RefittingWindow>();

        Singleton<WindowMgr>.Instance.CloseWindow<FacilitiesWindow>();

    }
}
/// <summary>
/// 装修的状态
/// </summary>
public enum RefitItemState
{
    Normal,
    Lock
}
