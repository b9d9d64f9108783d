/*
 * Drives the pooled traffic-light prop. Its parking views follow the current car upgrade's
 * attribute and refresh at battle start and on world or bottom-data change messages. During the
 * Game state, the light is green while the current world has driving cars and red once it empties.
 * Init must run before any of this, because it creates itemView.
 */
using UnityEngine;
public class TrafficLightMgr : Singleton<TrafficLightMgr>
{
    TrafficLightItemView itemView;
    bool IsOpen;
    public void Init()
    {
        var go = Singleton<ObjectPool>.Instance.Get("Env", "Redlight");
        itemView = Util.AddMissingComponent<TrafficLightItemView>(go);
        InitMsg();
    }
    public void Clear()
    {
        ClearMsg();
    }
    public void StartBattle()
    {
        SetPark();
    }
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.WorldChange, OnStationChange);
        Send.RegisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.WorldChange, OnStationChange);
        Send.UnregisterMsg(SendType.BottomDataChange, OnBottomDataChange);
    }
    void OnBottomDataChange(object[] _objs)
    {
        SetPark();
    }
    void OnStationChange(object[] _objs)
    {
        SetPark();
    }
    public void Update()
    {
        if (Singleton<BattleMgr>.Instance.state != BattleState.Game) return;
        SetTrafficLight();
    }
    void SetPark()
    {
        // The attribute is shifted to a zero-based index and truncated, so attribute 3 shows child
        // 2 and attribute 1 shows child 0.
        int index = (int)(Singleton<BottomDataMgr>.Instance.GetCurDatas().carData.GetAttribute() - 1);
        itemView.SetParkViews(index);
    }
    void SetTrafficLight()
    {
        int worldID = Singleton<WorldMgr>.Instance.WorldID;
        bool isOpen = !Singleton<CarMgr>.Instance.IsEmptyDriveCar(worldID);

        // The light acts only on a change of state. IsOpen starts false, so nothing happens until
        // cars first appear. When the cars are cleared, CanSupplementCar is sent with the world
        // id.
        if (IsOpen && !isOpen || (!IsOpen && isOpen))
        {
            IsOpen = isOpen; // 发生状态改变
            if (!isOpen)
            { // 清空了
                Send.SendMsg(SendType.CanSupplementCar, worldID); // 发送消息  解决之后再换车问题
            }
            itemView.SetLight(isOpen);
        }
    }
}
