/*
 * Tracks one parking slot of one world: its grid row and column, its position, whether it is
 * locked, free or occupied, and the car in it. The state follows the world's unlock flag and the
 * car data's attribute, which sets how many slots from index 0 are usable. Refresh re-derives the
 * state. A slot that becomes usable broadcasts CreateCar and counts as InUse at once. AddCar and
 * RemoveCar set and clear carInfo.
 */
using UnityEngine;
public class ParkInfo
{
    public int RowKey
    {
        get;
        private set;
    }
    public int RowIndex
    {
        get;
        private set;
    }
    public CarInfo carInfo;
    private BottomDataInfo dataInfo;
    private WorldInfo stationInfo;
    private readonly int m_worldID;
    public int WorldID
    {
        get
        {
            return this.m_worldID;
        }
    }
    private readonly int m_parkIndex;
    public int ParkIndex
    {
        get
        {
            return this.m_parkIndex;
        }
    }
    private readonly Vector3 m_parkPos;
    public Vector3 ParkPos
    {
        get
        {
            return this.m_parkPos;
        }
    }
    public ParkState state = ParkState.Lock;
    public ParkInfo(int _worldID, int _parkIndex, BottomDataInfo _dataInfo, Vector3 _parkPos)
    {
        this.m_worldID = _worldID;
        this.m_parkIndex = _parkIndex;
        this.dataInfo = _dataInfo;
        this.m_parkPos = _parkPos;
        // Slots are numbered row by row, ROW_COUNT to a row, so index 14 gives RowKey 2 and
        // RowIndex 2.
        this.RowKey = _parkIndex / ParkMgr.ROW_COUNT;
        this.RowIndex = _parkIndex % ParkMgr.ROW_COUNT;
        // Reads the world list by WorldID, so WorldMgr must be populated before any slot is built.
        this.stationInfo = Singleton<WorldMgr>.Instance.worldInfoList[this.WorldID];
        this.carInfo = null;
        this.InitState();
    }
    private void InitState()
    {
        if (!this.stationInfo.IsUnlock)
        {
            this.SetState(ParkState.Lock);
            return;
        }
        // With an attribute of 5, slots 0 to 4 become CanUse and the rest stay locked.
        this.state = ((this.ParkIndex < this.dataInfo.GetAttribute()) ? ParkState.CanUse : ParkState.Lock);
        if (this.state == ParkState.CanUse)
        {
            this.CreateCar(false);
        }
    }
    public void SetState(ParkState _parkState)
    {
        // Refresh may override the state just set: CanUse in a locked world turns back to Lock,
        // and Lock in an unlocked world is re-evaluated and may spawn a car.
        this.state = _parkState;
        this.Refresh();
    }
    public void AddCar(CarInfo _carInfo)
    {
        if (this.state == ParkState.Lock)
        {
            Debug.LogError("Park state is lock");
            return;
        }
        this.carInfo = _carInfo;
        this.SetState(ParkState.InUse);
    }
    public void RemoveCar()
    {
        if (this.state == ParkState.Lock)
        {
            Debug.LogError("Park state is lock");
            return;
        }
        this.carInfo = null;
        this.SetState(ParkState.CanUse);
    }
    public void Refresh()
    {
        // Only two transitions happen here. Any state becomes Lock in a locked world, without a
        // broadcast. A Lock slot in an unlocked world is re-evaluated. CanUse and InUse slots of
        // an unlocked world are left alone.
        if (!this.stationInfo.IsUnlock)
        {
            if (this.state != ParkState.Lock)
            {
                this.state = ParkState.Lock;
                return;
            }
        }
        else if (this.state == ParkState.Lock)
        {
            this.state = ((this.ParkIndex < this.dataInfo.GetAttribute()) ? ParkState.CanUse : ParkState.Lock);
            Send.SendMsg(SendType.ParkInfoChange, new object[]
            {
                this
            });
            if (this.state == ParkState.CanUse)
            {
                this.CreateCar(true);
            }
        }
    }
    private void CreateCar(bool isNew = false)
    {
        Send.SendMsg(SendType.CreateCar, new object[]
        {
            this,
            isNew
        });
        // This is set after the broadcast, so the slot is InUse even while carInfo is still null.
        this.state = ParkState.InUse;
    }
}
