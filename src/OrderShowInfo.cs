/*
 * A serializable definition of one order, stored with JsonUtility: its type, its state, and
 * parallel lists where taskKey[i] is a world index and taskValue[i] is that task's target count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OrderShowInfo
{
    [SerializeField]
    public OrderType CurOrderType;

    [SerializeField]
    public OrderState CurOrderState;

    /// <summary>
    /// Key is worldIndex = worldID - 1.
    /// </summary>
    [SerializeField]
    public List<int> taskKey = new List<int>();

    [SerializeField]
    public List<long> taskValue = new List<long>();

    public float GetOrderTime()
    {
        return Singleton<OrderMgr>.Instance.GetOrderTime(CurOrderType);
    }
}
