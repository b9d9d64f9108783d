/*
 * Holds PlayerMgr's operation state and its two click speed-up timers; setting a timer through its
 * property broadcasts the new value, while writing its field directly sends nothing.
 */
using UnityEngine;
public partial class PlayerMgr : Singleton<PlayerMgr>
{
    private OperationState m_operationState;
    public OperationState CurOperationState
    {
        get
        {
            return this.m_operationState;
        }
        set
        {
            this.m_operationState = value;
        }
    }
    private float m_clickRightTime;
    public float ClickRightTime
    {
        get
        {
            return this.m_clickRightTime;
        }
        set
        {
            // Every set sends the message, including the per-frame countdown in Update.
            this.m_clickRightTime = value;
            Send.SendMsg(SendType.ClickRightTimeChange, new object[]
            {
                value
            });
        }
    }
    private float m_clickLeftTime;
    public float ClickLeftTime
    {
        get
        {
            return this.m_clickLeftTime;
        }
        set
        {
            this.m_clickLeftTime = value;
            Send.SendMsg(SendType.ClickLeftTimeChange, new object[]
            {
                value
            });
        }
    }
}
