using UnityEngine;
using UnityEngine.EventSystems;

public partial class PlayerMgr : Singleton<PlayerMgr>
{
    private Vector2 downPoint;

    private GameObject stationGO;

    private GameObject clickGoldGO;

    private const float RAY_DIS = 300f;

    private const float UI_HEIGHT = 1334f;

    private const float UI_WIDTH = 750f;

    private const float CLICK_UP_TIME = 2f;

    private TeachInfo teachFabric;

    private float moveMul = 1000f;

    public void Init()
    {
        this.m_operationState = OperationState.MainScene;
        this.teachFabric = Singleton<TeachMgr>.Instance.GetTeachInfo(5);
        this.InitMsg();
    }
    public void Clear()
    {
        this.ClearMsg();
    }
    public void StartBattle()
    {
    }
    public void Update()
    {
        if (this.ClickRightTime > 0f)
        {
            this.ClickRightTime -= Time.deltaTime;
        }
        if (this.ClickLeftTime > 0f)
        {
            this.ClickLeftTime -= Time.deltaTime;
        }
    }
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.CloseNewSkin, new BroadcastCallBack(this.OnCloseNewSkin));
        Send.RegisterMsg(SendType.OpenNewSkin, new BroadcastCallBack(this.OnOpenNewSkin));
        Send.RegisterMsg(SendType.CtrlDrag, new BroadcastCallBack(this.OnCtrlDrag));
        Send.RegisterMsg(SendType.CtrlDown, new BroadcastCallBack(this.OnCtrlDown));
        Send.RegisterMsg(SendType.CtrlUp, new BroadcastCallBack(this.OnCtrlUp));
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.CloseNewSkin, new BroadcastCallBack(this.OnCloseNewSkin));
        Send.UnregisterMsg(SendType.OpenNewSkin, new BroadcastCallBack(this.OnOpenNewSkin));
        Send.UnregisterMsg(SendType.CtrlDrag, new BroadcastCallBack(this.OnCtrlDrag));
        Send.UnregisterMsg(SendType.CtrlDown, new BroadcastCallBack(this.OnCtrlDown));
        Send.UnregisterMsg(SendType.CtrlUp, new BroadcastCallBack(this.OnCtrlUp));
    }
    /// <summary>
    /// Drags move the camera only in the skin scene. Moves under 0.1 pixels are ignored, and the
    /// offset is divided by 1000 before it is sent.
    /// </summary>
    private void OnCtrlDrag(object[] _objs)
    {
        if (this.CurOperationState == OperationState.MainScene)
        {
            return;
        }
        PointerEventData pointerEventData = (PointerEventData)_objs[0];
        Vector2 position = pointerEventData.position;
        Vector2 vector = position - this.downPoint;
        float value = Vector2.Distance(position, this.downPoint);
        float num = 0.1f;
        float num2 = this.moveMul;
        if (Mathf.Abs(value) >= num)
        {
            Send.SendMsg(SendType.MoveSkinCamera, new object[]
            {
                vector / num2
            });
        }
    }
    private void OnOpenNewSkin(object[] _objs)
    {
        this.CurOperationState = OperationState.SkinScene;
    }
    private void OnCloseNewSkin(object[] _objs)
    {
        this.CurOperationState = OperationState.MainScene;
    }
    /// <summary>
    /// A press in the main scene starts both speed-up timers at 2 seconds, and remembers which
    /// station and coin were under the finger so release can check for the same object.
    /// </summary>
    private void OnCtrlDown(object[] _objs)
    {
        PointerEventData pointerEventData = (PointerEventData)_objs[0];
        this.downPoint = pointerEventData.position;
        this.CreateClickEffect(this.downPoint);
        if (this.CurOperationState == OperationState.SkinScene)
        {
            Send.SendMsg(SendType.SkinCtrlDown, new object[0]);
        }
        else
        {
            // The backing fields are written directly, so no time-change message is sent here.
            // Update later sends one every frame while each timer counts down.
            this.m_clickLeftTime = 2f;
            this.m_clickRightTime = 2f;
            this.stationGO = this.RayToStation(this.downPoint);
            this.clickGoldGO = this.RayToClickGold(this.downPoint);
            GameObject gameObject = this.RayToClickSaboteur(this.downPoint);
            if (gameObject != null)
            {
                Send.SendMsg(SendType.ClickSaboteur, new object[0]);
            }
        }
    }
    private void OnCtrlUp(object[] _objs)
    {
        PointerEventData pointerEventData = (PointerEventData)_objs[0];
        Vector2 position = pointerEventData.position;
        if (this.CurOperationState == OperationState.SkinScene)
        {
            Send.SendMsg(SendType.SkinCtrlUp, new object[]
            {
                position
            });
            return;
        }
        GameObject gameObject = this.RayToClickGold(position);
        // A coin counts as tapped only if press and release hit the same object. A drag off the
        // coin does nothing.
        if (gameObject != null && gameObject == this.clickGoldGO)
        {
            Send.SendMsg(SendType.ClickStationGold, new object[0]);
        }
        // Station taps are ignored until the tutorial level check passes. Coin taps are still
        // accepted.
        if (!this.teachFabric.IsEnoguhLevel())
        {
            return;
        }
        GameObject gameObject2 = this.RayToStation(position);
        if (gameObject2 != null && gameObject2 == this.stationGO)
        {
            Send.SendMsg(SendType.OnWaitStationClick, new object[0]);
        }
    }
    public void AutoRunData()
    {
        this.m_clickLeftTime = 2f;
        this.m_clickRightTime = 2f;
    }
    /// <summary>
    /// Converts screen pixels to a UI space 750 units wide. Both scales reduce to 750/width, so on
    /// a 1500-pixel-wide screen the point (300, 600) becomes (150, 300).
    /// </summary>
    private void CreateClickEffect(Vector2 pos)
    {
        float num = 750f / (float)Screen.width;
        float num2 = 750f * ((float)Screen.height / (float)Screen.width) / (float)Screen.height;
        Vector2 pos2 = new Vector2(pos.x * num, pos.y * num2);
        Send.SendMsg(SendType.CreateClickEffect, new object[]
        {
            pos2
        });
    }
    private GameObject RayToStation(Vector2 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit raycastHit;
        // Shifts the layer index into a bitmask so the ray only hits that layer.
        LayerMask mask = 1 << LayerMask.NameToLayer("Station");
        if (!Physics.Raycast(ray, out raycastHit, 300f, mask))
        {
            return null;
        }
        return raycastHit.transform.gameObject;
    }
    private GameObject RayToClickGold(Vector2 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit raycastHit;
        LayerMask mask = 1 << LayerMask.NameToLayer("StationMoney");
        if (!Physics.Raycast(ray, out raycastHit, 300f, mask))
        {
            return null;
        }
        return raycastHit.transform.gameObject;
    }
    private GameObject RayToClickSaboteur(Vector2 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit raycastHit;
        LayerMask mask = 1 << LayerMask.NameToLayer("Saboteur");
        if (!Physics.Raycast(ray, out raycastHit, 300f, mask))
        {
            return null;
        }
        return raycastHit.transform.gameObject;
    }
    /// <summary>
    /// Returns 1.5 while the chosen timer is still running, otherwise 1.
    /// </summary>
    public float GetClickSpeed(bool isRight = true)
    {
        float result = 1f;
        float result2 = 1.5f;
        bool flag = isRight ? this.IsClickRightSpeedUp() : this.IsClickLeftSpeedUp();
        if (!flag)
        {
            return result;
        }
        return result2;
    }
    public bool IsClickRightSpeedUp()
    {
        return this.ClickRightTime > 0f;
    }
    public bool IsClickLeftSpeedUp()
    {
        return this.ClickLeftTime > 0f;
    }
}
