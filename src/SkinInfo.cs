/*
 * Holds the persisted state of one skin, identified by its index: its level (0 means locked) and
 * whether its one-time HB reward is still available. The constructor reads both values from
 * LocalSave, and every set writes them back. Level changes are broadcast so managers and views can
 * react.
 */
using UnityEngine;

public class SkinInfo
{
    private const float GOLD_FACTOR = 0.1f;

    private int m_skinIndex;
    public int SkinIndex { get { return m_skinIndex; } set { m_skinIndex = value; } }

    private const string NEW_SKIN_LEVEL = "New_Skin_Level";
    private int m_level;
    public int Level { get { return m_level; } set {
            m_level = value;
            // Keys get the skin index appended, so index 3 is stored under "New_Skin_Level_3" and
            // every skin keeps its own entry.
            LocalSave.SetInt(GetSaveKey(NEW_SKIN_LEVEL), value);
            Send.SendMsg(SendType.NewSkinChange, this);
        } }

    private const string FIRST_HB_KEY = "FirstHB";
    private bool m_firstHB;
    public bool FirstHB { get { return m_firstHB; } set { m_firstHB = value; LocalSave.SetBool(GetSaveKey(FIRST_HB_KEY), value); } }

    public SkinInfo(int _skinIndex)
    {
        // The index must be set first because GetSaveKey reads SkinIndex to build the keys loaded
        // below.
        m_skinIndex = _skinIndex;
        m_level = LocalSave.GetInt(GetSaveKey(NEW_SKIN_LEVEL), 0);
        m_firstHB = LocalSave.GetBool(GetSaveKey(FIRST_HB_KEY), true);
    }

    private string GetSaveKey(string key)
    {
        return string.Format("{0}_{1}", key, SkinIndex);
    }

    public bool IsUnlock()
    {
        return Level > 0;
    }

    public void AddLevel()
    {
        // This goes through the setter, so on the step from 0 to 1 NewSkinChange is sent before
        // UnlockNewSkin.
        Level++;
        if (Level == 1)
        {
            Send.SendMsg(SendType.UnlockNewSkin, this);
        }
    }

    public float GetFactor()
    {
        // Level 3 gives 0.3, which GetFactorToString shows as "30" and GetFactorDes as
        // "<sprite=1>x30%".
        return Level * GOLD_FACTOR;
    }

    public string GetFactorToString()
    {
        return (GetFactor()*100).ToString("0");
    }

    public string GetFactorDes()
    {
        return "<sprite=1>x" + GetFactorToString() + "%";
    }

    public string GetLevelDes()
    {
        return "Lv " + FormatLevel(Level);
    }

    private string FormatLevel(int num)
    {
        if (num < 10)
        {
            return string.Format("0{0}", num);
        }
        return num.ToString();
    }

    public void ShowHB()
    {
        if (FirstHB)
        {
            HBMgr.Instance.ShowHBInterAD(NORTETECMgr.REWARD_ID_DRAGON, true, GetHB);
        }
    }

    /// <summary>
    /// On failure FirstHB stays true, so the reward can be offered again on a later tap.
    /// </summary>
    private void GetHB(bool success)
    {
        if (success)
        {
            FirstHB = false;
            Send.SendMsg(SendType.RefreshCarHB);
        }
    }
}
