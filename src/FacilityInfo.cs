/*
 * Wraps one facility reference row with a visibility flag saved under the facility's ShowKey, and
 * decides whether the facility's level requirement is met. Refresh reloads the flag from LocalSave
 * with a default of true, but leaves station facilities and a null reference untouched.
 */
using UnityEngine;

public class FacilityInfo
{
    public RefFacility refFacility;

    protected string showKey = "";
    TeachInfo teachInfo;
    bool m_isShow = false;
    public bool IsShow
    {
        get { return m_isShow; }
        set
        {
            m_isShow = value;
            // The setter writes through to LocalSave on every assignment, even when the value is
            // unchanged.
            LocalSave.SetBool(showKey, value);
        }
    }

    public FacilityInfo(RefFacility _refFacility)
    {
        refFacility = _refFacility;
        showKey = refFacility.ShowKey;

        teachInfo = Singleton<TeachMgr>.Instance.GetTeachInfo(refFacility.TeachIndex);

        Refresh();
    }

    public void Refresh()
    {
        if (refFacility == null || refFacility.FacilitiesType == FacilitiesType.Station)
        {
            return;
        }
        m_isShow = LocalSave.GetBool(showKey, true);
    }

    /// <summary>
    /// 是否满足层数
    /// </summary>
    /// <returns></returns>
    public bool IsEnoughLevel()
    {
        if (refFacility.FacilitiesType == FacilitiesType.Manager && !Singleton<JsonMgr>.Instance.CurJsonInfo.super_manager_enable)
            return false;
        if (refFacility.FacilitiesType == FacilitiesType.Ultra && !Singleton<JsonMgr>.Instance.CurJsonInfo.ultra_enable)
            return false;

        // Manager and Ultra facilities are checked against their config switches first; every
        // other type goes straight to the linked teach entry.
        return teachInfo.IsEnoughLevel();
    }
}
