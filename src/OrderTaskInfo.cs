/*
 * Tracks one world's order task: a progress count against a target, both BigNumbers built from
 * save keys suffixed with the world id. AddTaskCount advances only the matching world's task. It
 * broadcasts each change and, while IsDone holds, sends the OrderTaskDone message that OrderMgr
 * uses to check the whole order.
 */
using UnityEngine;

public class OrderTaskInfo
{
    private BigNumber m_taskCount;
    private BigNumber m_targetCount;

    public int WorldID { get; private set; }
    public OrderTaskState CurTaskState { get; private set; }

    public OrderTaskInfo(int _worldID)
    {
        WorldID = _worldID;
        m_taskCount = new BigNumber(GetSaveKey("ORDER_TASK"), 0);
        m_targetCount = new BigNumber(GetSaveKey("ORDER_TARGET_TASK"), 0);

        // The starting state is None when the target is not above zero, otherwise Done or Doing
        // depending on IsDone.
        CurTaskState = m_targetCount.IsBiggerAndNotEquals(new BigNumber()) ? IsDone() ? OrderTaskState.Done : OrderTaskState.Doing : OrderTaskState.None;
    }

    public void SetData(BigNumber _targetCount)
    {
        m_targetCount.SetNumber(_targetCount);
        CurTaskState = OrderTaskState.Doing;
    }

    public void ClearData()
    {
        m_taskCount.ResetBigNum();
        m_targetCount.ResetBigNum();

        CurTaskState = OrderTaskState.None;
    }

    private string GetSaveKey(string key)
    {
        // For example, world 2 gives ORDER_TASK_2 and ORDER_TARGET_TASK_2.
        return string.Format("{0}_{1}", key, WorldID);
    }


    public bool IsDone()
    {
        return m_taskCount.IsBiggerThan(m_targetCount);
    }

    public float GetProgress()
    {
        return (float)(new BigNumber(m_taskCount) / new BigNumber(m_targetCount)).TurnToDouble();
    }

    public string GetDes()
    {
        return m_taskCount.ToRoundString() + "/" + m_targetCount.ToRoundString();
    }

    public void AddTaskCount(BigNumber _num,int _worldID)
    {
        if (WorldID != _worldID)
        {
            return;
        }

        m_taskCount.Add(_num);
        Send.SendMsg(SendType.OrderTaskCountChange, this);
        if (IsDone())
        {
            CurTaskState = OrderTaskState.Done;
            // Sent on every addition while IsDone holds, not only the first time the target is
            // reached.
            Send.SendMsg(SendType.OrderTaskDone, this);
        }
    }
}
