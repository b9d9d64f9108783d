/*
 * Tracks one tutorial step described by a RefTeach. A countdown starts once the linked upgrade
 * record reaches the step's level, and its progress is saved per step index. When it finishes, a
 * CanShowTeach message announces that the step is ready. Queries compare the step with TeachMgr's
 * current index, and a separate flag stored under the step's description records whether it was
 * already shown.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;
/*
 第一次启动游戏，可能引导判断条件比较多，所以采取数据驱动
 */
// 教学信息
public class TeachInfo
{
    public int Teach_Index
    {
        get { return teach_Index; }
    }
    public RefTeach CurRefTeach
    {
        get { return refTeach; }
    }
    public float CurTime
    {
        get { return m_curTime; }
        // Every write is saved, so the countdown survives restarts; while counting, this runs once
        // per frame.
        set { m_curTime = value; LocalSave.SetFloat(SaveKey(), value); }
    }
    public BottomDataInfo carData;
    public readonly int TeachLevel;
    readonly float teach_Time;
    readonly int teach_Index;
    readonly RefTeach refTeach;
    float m_curTime;
    public TeachInfo(RefTeach _refTeach, BottomDataInfo _carData)
    {
        refTeach = _refTeach;
        teach_Index = refTeach.TeachIndex;
        // The configured level is shifted down by one. For example, a Level of 3 gives TeachLevel
        // 2, which is met once carData.DataLevel is 2 or more.
        TeachLevel = refTeach.Level - 1;
        teach_Time = refTeach.Time;
        carData = _carData;
        m_curTime = LocalSave.GetFloat(SaveKey(), 0);
    }
    public void Update()
    {
        if (carData == null) return;
        if (!IsEnoughLevel()) return;
        // After the threshold is reached, the early return stops counting. CanShowTeach is
        // therefore sent only on the frame the timer first crosses teach_Time, and never from here
        // if the saved time was already past it.
        if (CanShow()) return;
        CurTime += Time.deltaTime;
        if (CurTime >= teach_Time)
        {
            Send.SendMsg(SendType.CanShowTeach, this);
        }
    }
    string SaveKey()
    {
        return string.Format("Teach_Cut_Down_{0}", teach_Index);
    }
    public bool IsEnoughLevel()
    {
        return carData.DataLevel >= TeachLevel;
    }
    public bool CanShow()
    {
        if (!IsEnoughLevel()) return false;
        return CurTime >= teach_Time;
    }
    public bool IsEqualIndex()
    {
        return Singleton<TeachMgr>.Instance.TeachIndex == teach_Index;
    }
    public bool IsEqualLevel()
    {
        return carData.DataLevel == TeachLevel;
    }
    public bool IsMoreThanLevel()
    {
        return carData.DataLevel > TeachLevel;
    }
    public bool IsActive()
    {
        return Singleton<TeachMgr>.Instance.TeachIndex >= teach_Index;
    }
    public bool IsShowGuide()
    {
        if (!IsEqualIndex()) return false;
        return CanShow();
    }
    public void SetTeachIndex()
    {
        // The global index only moves forward; a lower step never lowers it.
        if (Singleton<TeachMgr>.Instance.TeachIndex < Teach_Index)
        {
            Singleton<TeachMgr>.Instance.TeachIndex = Teach_Index;
        }
    }
    //保存是否引导过
    public bool HasTeach()
    {
        return LocalSave.GetBool(CurRefTeach.Des);
    }
    public void SetHasTeach(bool value = true)
    {
        LocalSave.SetBool(CurRefTeach.Des, value);
    }
}
