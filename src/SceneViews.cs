/*
 * Keeps the scene's single SceneItemView in step with game messages. Init fetches the pooled
 * "Env"/"SceneItemView" object, makes sure it carries a SceneItemView component, initialises it
 * and subscribes the handlers, and Clear tears both down again. Each handler maps one message type
 * to the narrowest refresh it needs (car count, human count or a full Refresh), and Update
 * forwards the per-frame tick. Init must run before Update or any message arrives, because
 * itemView is only assigned there.
 */
using UnityEngine;
public class SceneViews : Singleton<SceneViews>
{
    private SceneItemView itemView;

    public void Init()
    {
        itemView = Util.AddMissingComponent<SceneItemView>(Singleton<ObjectPool>.Instance.Get("Env", "SceneItemView"));
        itemView.Init();

        InitMsg();
    }


    public void Clear()
    {
        itemView.Clear();
        ClearMsg();
    }

    public void StartBattle()
    {

    }

    public void Update()
    {
        itemView.OnUpdate();
    }

    public void InitMsg()
    {
        // ClearMsg removes exactly these pairs, so a type added here must also be added there with
        // the same handler.
        Send.RegisterMsg(SendType.GoldChange, OnGoldChange);
        Send.RegisterMsg(SendType.ClearCarInfo, OnClearCarInfo);
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.RegisterMsg(SendType.CurrentCarInfoChange, OnCarInfoChange);
        Send.RegisterMsg(SendType.WaitingInfoChange, OnWaitingInfoChange);
        Send.RegisterMsg(SendType.CurrentHumanInfoChange, OnHumanInfoChange);
    }

    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GoldChange, OnGoldChange);
        Send.UnregisterMsg(SendType.ClearCarInfo, OnClearCarInfo);
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
        Send.UnregisterMsg(SendType.CurrentCarInfoChange, OnCarInfoChange);
        Send.UnregisterMsg(SendType.WaitingInfoChange, OnWaitingInfoChange);
        Send.UnregisterMsg(SendType.CurrentHumanInfoChange, OnHumanInfoChange);
    }

    private void OnClearCarInfo(object[] _objs)
    {
        CarInfo carInfo = (CarInfo)_objs[0];
        // Cars from another world are ignored; only a car in the currently shown world changes the
        // displayed count.
        if (carInfo.WorldID == Singleton<WorldMgr>.Instance.WorldID)
        {
            itemView.RefreshCarCount();
        }
    }

    private void OnGoldChange(object[] _objs)
    {
        itemView.RefreshCarCount();
        Refresh();
    }

    private void OnHumanInfoChange(object[] _objs)
    {
        itemView.RefreshHumanCount();
    }

    private void OnWaitingInfoChange(object[] _objs)
    {
        itemView.RefreshHumanCount();
    }

    private void OnCarInfoChange(object[] _objs)
    {
        itemView.RefreshCarCount();
    }

    private void OnBottomDataChange(object[] _objs)
    {
        itemView.RefreshCarCount();
    }

    private void OnStationChange(object[] _objs)
    {
        Refresh();
    }
    private void Refresh()
    {
        itemView.Refresh();
    }
}
