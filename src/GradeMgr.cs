/*
 * Keeps the player's grade and experience. Grade and the teach flag are LocalSave keys whose
 * setters write through on every change, and experience is a BigNumber that saves itself. Messages
 * drive the class: AddExp grows experience, OpenLevelCollect shows the reward window, and
 * GradeUpClick pays it with the clicked multiplier. AutoRunData runs the same level-up with
 * multiplier 1. CheckCanGradeUp compares against the last known state, so waiting listeners hear
 * one message per change from false to true.
 */
using UnityEngine;

/// <summary>
/// 玩家等级：每圈收入累积经验（双倍经验时翻倍），经验够了由升级奖励界面或超级经理升级。
/// 升到 L+1 需要 BASE_EXP × EXP_MUL^(L-1) 经验，多出的经验留到下一级。
/// </summary>
public class GradeMgr : Singleton<GradeMgr>
{
    private const string GRADE_KEY = "Grade_Level";
    private const string EXP_KEY = "Grade_Exp";
    private const string LV_UP_TEACH_KEY = "Lv_Up_Teach";

    /// <summary>
    /// Following the class formula, grade 1 needs 300 experience, grade 2 needs 345 and grade 3
    /// needs 300 × 1.3225 = 396.75.
    /// </summary>
    private const double BASE_EXP = 300;
    private const double EXP_MUL = 1.15;
    // 升级奖励：一分钟的总收益，至少 MIN_LEVEL_REWARD
    private const float MIN_LEVEL_REWARD = 500;

    private int m_curGrade;
    public int CurGrade
    {
        get => m_curGrade;
        // Each assignment saves at once. Init writes the field directly because that value was
        // just read from the save.
        private set
        {
            m_curGrade = value;
            LocalSave.SetInt(GRADE_KEY, value);
        }
    }

    private bool m_lvUpTeach;
    public bool LvUpTeach
    {
        get => m_lvUpTeach;
        set
        {
            m_lvUpTeach = value;
            LocalSave.SetBool(LV_UP_TEACH_KEY, value);
        }
    }

    // Saved under EXP_KEY by BigNumber itself on every change.
    private BigNumber exp;
    // The reward shown in the open level-up window, paid on GradeUpClick.
    private BigNumber levelReward;
    private bool lastCanGradeUp;

    public void Init()
    {
        // On a first run there is no save, so the player starts at grade 1 with 0 experience.
        m_curGrade = LocalSave.GetInt(GRADE_KEY, 1);
        m_lvUpTeach = LocalSave.GetBool(LV_UP_TEACH_KEY, false);
        exp = new BigNumber(EXP_KEY, 0);
        // Seeded from the loaded experience. A save that can already level up therefore sends no
        // CanGradeUp until the state has first gone false again.
        lastCanGradeUp = CanGradeUp();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    private void InitMsg()
    {
        Send.RegisterMsg(SendType.AddExp, OnAddExp);
        Send.RegisterMsg(SendType.OpenLevelCollect, OnOpenLevelCollect);
        Send.RegisterMsg(SendType.GradeUpClick, OnGradeUpClick);
    }

    private void ClearMsg()
    {
        Send.UnregisterMsg(SendType.AddExp, OnAddExp);
        Send.UnregisterMsg(SendType.OpenLevelCollect, OnOpenLevelCollect);
        Send.UnregisterMsg(SendType.GradeUpClick, OnGradeUpClick);
    }

    private void OnAddExp(object[] _objs)
    {
        // Copied because Times changes a number in place; the sender's object stays as it was. The
        // copy has no save key.
        BigNumber addExp = new BigNumber((BigNumber)_objs[0]);
        // BonusMgr gives the experience multiplier. For example, 50 experience at a multiplier of
        // 2 adds 100.
        addExp.Times(Singleton<BonusMgr>.Instance.GetGlobalValue(BonusType.DoubleExp));
        exp.Add(addExp);
        Send.SendMsg(SendType.ExpChange);
        CheckCanGradeUp();
    }

    /// <summary>
    /// Opens the level-up reward; ignored while another collect window is open.
    /// </summary>
    private void OnOpenLevelCollect(object[] _objs)
    {
        // Without enough experience, or while a collect window is already shown, the request is
        // dropped.
        if (!CanGradeUp() || BaseWindowWrapper<CollectWindow>.Instance.hasOpen)
        {
            return;
        }
        // Kept so the amount paid later equals the amount shown in the window.
        levelReward = GetLevelReward();
        BaseWindowWrapper<CollectWindow>.Instance.SetData(CollectType.LevelUp, levelReward);
        Singleton<WindowMgr>.Instance.OpenWindow<CollectWindow>();
    }

    private void OnGradeUpClick(object[] _objs)
    {
        // The first argument must be an int multiplier; any other type fails the cast.
        GradeUp((int)_objs[0]);
    }

    public bool CanGradeUp()
    {
        return exp >= GetNeedExp();
    }

    public float GradeProgress()
    {
        // Clamped, so extra experience still shows a full bar: 450 of 300 gives 1, 150 of 300
        // gives 0.5.
        return Mathf.Clamp01((float)(exp.TurnToDouble() / GetNeedExp().TurnToDouble()));
    }

    /// <summary>
    /// 超级经理：经验够了就自动升一级（奖励 ×1）。
    /// </summary>
    public void AutoRunData()
    {
        if (!CanGradeUp())
        {
            return;
        }
        GradeUp(1);
        Send.SendMsg(SendType.SuperMgrClickLevel);
    }

    private BigNumber GetNeedExp()
    {
        return new BigNumber(BASE_EXP * ToolMgr.Pow(EXP_MUL, CurGrade - 1));
    }

    private BigNumber GetLevelReward()
    {
        BigNumber reward = Singleton<WorldMgr>.Instance.GetTotalMinEarn();
        // One minute of earnings at or below 500, for example 120, is replaced by 500.
        if (reward <= new BigNumber(MIN_LEVEL_REWARD))
        {
            reward = new BigNumber(MIN_LEVEL_REWARD);
        }
        return reward;
    }

    /// <summary>
    /// Uses the level's experience, raises the grade and pays the reward times mul.
    /// GradeChange carries (old grade, new grade).
    /// </summary>
    private void GradeUp(int mul)
    {
        if (!CanGradeUp())
        {
            return;
        }
        // Uses the reward shown by an open level-up window if there is one, else computes it now.
        // Clearing it makes the next level-up compute a fresh one.
        BigNumber reward = levelReward ?? GetLevelReward();
        levelReward = null;

        int oldGrade = CurGrade;
        // Subtracted before the grade rises, so this level's need is used. At grade 1, 350
        // experience leaves 50 toward grade 2's 345.
        exp.Minus(GetNeedExp());
        CurGrade = oldGrade + 1;
        // Copied first because Times changes the number in place. For example, a 1.2K reward with
        // mul 2 pays 2.4K.
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(reward).Times(mul), GoldType.Gold);
        Singleton<SettingsMgr>.Instance.PlaySound(SoundType.GradeUp);

        Send.SendMsg(SendType.GradeChange, oldGrade, CurGrade);
        Send.SendMsg(SendType.ExpChange);
        CheckCanGradeUp();
    }

    // CanGradeUp is sent only when a level-up becomes possible, not on every lap.
    private void CheckCanGradeUp()
    {
        bool canGradeUp = CanGradeUp();
        if (canGradeUp && !lastCanGradeUp)
        {
            Send.SendMsg(SendType.CanGradeUp);
        }
        // Remembering the state stops the message from repeating while experience keeps growing.
        lastCanGradeUp = canGradeUp;
    }
}
