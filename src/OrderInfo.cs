using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The Order Info is a collection of tasks.
/// </summary>
public class OrderInfo
{
    public List<OrderTaskInfo> taskInfoList = new List<OrderTaskInfo>();
    /// <summary>
    /// Sets the task information for the current task from
    /// the task information of a showed task.
    /// </summary>
    /// <param name="showTask"></param>
    public void SetData(OrderShowInfo showTask)
    {
        taskInfoList.Clear();
        for (int i = 0; i < showTask.taskKey.Count; i++)
        {
            OrderTaskInfo taskInfo = new OrderTaskInfo(showTask.taskKey[i]);
            taskInfo.SetData(new BigNumber(showTask.taskValue[i]));
            taskInfoList.Add(taskInfo);
        }
    }

    /// <summary>
    /// Resets this orders task information to it's default values.
    /// </summary>
    public void ClearData()
    {
        foreach (OrderTaskInfo task in taskInfoList)
        {
            task.ClearData();
        }

        taskInfoList.Clear();
    }

    /// <summary>
    /// Tells if all task info's of this order are done.
    /// This means all tasks in the order have been done fully.
    /// </summary>
    /// <returns></returns>
    public bool IsDone()
    {
        // True when the list is empty, including after ClearData.
        foreach(var task in taskInfoList.Where(x => !x.IsDone()))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the last unfinished task info of the given world id,
    /// or else the last unfinished task info of this order.
    /// </summary>
    /// <param name="worldID"></param>
    /// <returns></returns>
    public OrderTaskInfo GetTipTaskInfo(int worldID)
    {
        OrderTaskInfo info = null;
        // The last match in list order wins, not the first.
        foreach (var task in taskInfoList.Where(x => x.WorldID == worldID && !x.IsDone()))
        {
            info = task;
        }

        if (info == null)
        {
            foreach (var task in taskInfoList.Where(x => !x.IsDone()))
            {
                info = task;
            }

        }

        return info;
    }
}
