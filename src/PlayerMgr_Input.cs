/*
 * Turns pointer messages into game actions for PlayerMgr. In the skin scene, press and release are
 * forwarded and drags move the skin camera. In the main scene, a press restarts both click
 * speed-up timers and ray-casts for a station, a gold pickup and a saboteur. A release fires a
 * gold or station click only when its ray hits the same object as the press. Update counts the
 * timers down each frame, and GetClickSpeed turns a running timer into a 1.5 multiplier.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class PlayerMgr : Singleton<PlayerMgr>
{
    /// <summary>
    /// Stores the screen position of the last press; drags are measured against it.
    /// </summary>
    private Vector2 downPoint;

    private GameObject stationGO;

    private GameObject clickGoldGO;

    private const float RAY_DIS = 300f;

    private const float UI_HEIGHT = 1334f;

    private const float UI_WIDTH = 750f;

    private const float CLICK_UP_TIME = 2f;

    private TeachInfo teachFabric;

    /// <summary>
    /// Divisor for drag offsets sent to the skin camera: a 200-pixel drag becomes a 0.2 offset.
    /// </summary>
    private float moveMul = 1000f;

    public void Init()
    {
        this.m_operationState = OperationState.MainScene;
        this.teachFabric = Singleton<TeachMgr>.Instance.GetTeachInfo(TeachMgr.TEACH_FABRIC);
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
        // Going through the properties here sends a time-change message every frame while a timer
        // runs, and the value can end slightly below zero.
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
    private void OnCtrlDrag(object[] _objs)
    {
        if (this.CurOperationState == OperationState.MainScene)
        {
            return;
        }
        PointerEventData pointerEventData = (PointerEventData)_objs[0];
        Vector2 position = pointerEventData.position;
        // The offset is measured from the press, not from the previous drag event, so it grows
        // over the whole drag.
        Vector2 offset = position - this.downPoint;
        float distance = Vector2.Distance(position, this.downPoint);
        float minDistance = 0.1f;
        if (Mathf.Abs(distance) >= minDistance)
        {
            Send.SendMsg(SendType.MoveSkinCamera, new object[]
            {
                offset / this.moveMul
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
    private void OnCtrlDown(object[] _objs)
    {
        PointerEventData pointerEventData = (PointerEventData)_objs[0];
        this.downPoint = pointerEventData.position;
        // The effect plays in both scenes, before the scene check.
        this.CreateClickEffect(this.downPoint);
        if (this.CurOperationState == OperationState.SkinScene)
        {
            Send.SendMsg(SendType.SkinCtrlDown, new object[0]);
        }
        else
        {
            // The fields are written directly, so restarting the timers sends no time-change
            // message.
            this.m_clickLeftTime = CLICK_UP_TIME;
            this.m_clickRightTime = CLICK_UP_TIME;
            // The hits are kept so OnCtrlUp can require the release to land on the same object.
            this.stationGO = this.RayToStation(this.downPoint);
            this.clickGoldGO = this.RayToClickGold(this.downPoint);
            GameObject saboteurGO = this.RayToClickSaboteur(this.downPoint);
            if (saboteurGO != null)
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
        GameObject goldGO = this.RayToClickGold(position);
        // Gold clicks are checked before the teach level gate, so they register even when station
        // clicks are blocked.
        if (goldGO != null && goldGO == this.clickGoldGO)
        {
            Send.SendMsg(SendType.ClickStationGold, new object[0]);
        }
        if (!this.teachFabric.IsEnoughLevel())
        {
            return;
        }
        GameObject upStationGO = this.RayToStation(position);
        if (upStationGO != null && upStationGO == this.stationGO)
        {
            Send.SendMsg(SendType.OnWaitStationClick, new object[0]);
        }
    }
    public void AutoRunData()
    {
        this.m_clickLeftTime = CLICK_UP_TIME;
        this.m_clickRightTime = CLICK_UP_TIME;
    }
    private void CreateClickEffect(Vector2 pos)
    {
        float scaleX = UI_WIDTH / Screen.width;
        // Both factors reduce to UI_WIDTH / Screen.width: on a 1080×1920 screen each is 750/1080,
        // so x 540 maps to 375 in a 750-wide UI.
        float scaleY = UI_WIDTH * ((float)Screen.height / Screen.width) / Screen.height;
        Vector2 uiPos = new Vector2(pos.x * scaleX, pos.y * scaleY);
        Send.SendMsg(SendType.CreateClickEffect, new object[]
        {
            uiPos
        });
    }
    private GameObject RayToStation(Vector2 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit raycastHit;
        // The mask holds only the named layer, and hits beyond RAY_DIS are ignored.
        LayerMask mask = 1 << LayerMask.NameToLayer("Station");
        if (!Physics.Raycast(ray, out raycastHit, RAY_DIS, mask))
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
        if (!Physics.Raycast(ray, out raycastHit, RAY_DIS, mask))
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
        if (!Physics.Raycast(ray, out raycastHit, RAY_DIS, mask))
        {
            return null;
        }
        return raycastHit.transform.gameObject;
    }
    public float GetClickSpeed(bool isRight = true)
    {
        // Picks the right or left timer; a running timer raises the click speed to 1.5, otherwise
        // it stays 1.
        bool isSpeedUp = isRight ? this.IsClickRightSpeedUp() : this.IsClickLeftSpeedUp();
        if (!isSpeedUp)
        {
            return 1f;
        }
        return 1.5f;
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
