/*
 * Moves one car of a world through a cycle tracked by CurCarState: waiting in a park slot, driving
 * to the path start, running the path and parking again. SetData places it at a slot in WaitMove.
 * DriveCar sets Drive and waits, then MoveRotate carries the car to the path's first point before
 * Move begins. Update advances MoveTime by the car's speed, places the car on the path, and reads
 * the drift data of each point reached; that data can pay out, add speed-up time, boost speed, or
 * start and end a drift. At the path end ParkCar claims an empty slot; tweens kept in twList
 * follow the world's speed multiplier.
 */
using DG.Tweening;
using PathCreation;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarInfo
{
    #region 成员变量
    /// <summary>
    /// Path drift-data codes: 101 pays money, 102 is a speed cube, 104 is a speed-up machine.
    /// </summary>
    private const int REWARD_POINT = 101;
    private const int SPEED_CUBE_POINT = 102;
    private const int SPEED_UP_POINT = 104;
    /// <summary>
    /// Skins are picked with Random.Range(0, 6), so SkinIndex is 0 to 5.
    /// </summary>
    private const int CAR_SKIN_COUNT = 6;
    private const float SPEED_CUBE_VALUE = 1.5f;
    /// <summary>
    /// Multiplier used by GetCarSpeed while SpeedUpTime is above zero.
    /// </summary>
    private const float SPEED_UP_VALUE = 1.5f;
    /// <summary>
    /// Speed-up time added per speed cube: 1 s normally, 2 s when the world's super speed-up is
    /// active.
    /// </summary>
    private const float SPEED_UP_DURATION_TIME = 1f;
    private const float SPEED_UP_SUPER_TIME = 2f;
    /// <summary>
    /// Duration of the Z-only slide in SetPark.
    /// </summary>
    private const float CHANGE_PARK_TIME = 1.5f;
    /// <summary>
    /// Units per second for MoveRotate trips; see GetDriveTime.
    /// </summary>
    private const float DRIVE_SPEED = 20f;
    private const float ROTATE_TIME = 0.25f;
    /// <summary>
    /// GetSpawnAnimProgress divides spawnTime by this value.
    /// </summary>
    private const float SPAWN_ANIM_TIME = 0.67f;

    public bool IsSpawn { get; set; } = true;
    public bool IsNewSkin { get; set; }

    public bool IsShowNewEffect { get; set; }

    public SkinInfo NewSkinInfo { get; set; }

    public int SkinIndex { get; private set; } = 0;

    /// <summary> 车身对象 </summary>
    public GameObject carInfoGo;

    /// <summary> 漂移插值 </summary>
    private Tweener driftTW;
    private Tweener speedTW;
    private Tweener moveParkTW;

    /// <summary> 加速时间 </summary>
    public float SpeedUpTime { get; private set; }

    private Vector3 firstPos;

    private Vector3 parkPos;

    /// <summary>
    /// Seconds since a new car spawned, counted up by CoCutDownSpawnTime.
    /// </summary>
    [SerializeField]private float spawnTime;
    #region 属性成员
    /// <summary> 运动时间 </summary>
    private float m_moveTime;
    public float MoveTime
    {
        get => m_moveTime;
        set => m_moveTime = value;
    }

    /// <summary> 漂移角度 </summary>
    private float driftAngle;
    public float DriftAngle
    {
        get => driftAngle;
        set => driftAngle = value;
    }

    /// <summary>
    /// Peak drift angle. DriftTW multiplies it by the point's drift value, so 1 gives 40° and -1
    /// gives -40°.
    /// </summary>
    private float driveAngle = 40f;
    /// <summary> 漂移速度，影响漂移时的运动速度，val=1 ==> 正常速度。 </summary>
    private float driftSpeed = 1f;

    /// <summary> 泡泡机加速，影响运动速度。 </summary>
    private float speedUp = 1f;

    /// <summary> 显示车 </summary>
    public bool IsTransparent { get; set; }

    private readonly int m_worldID;
    public int WorldID => m_worldID;
    private CarType m_carType;
    public CarType CurCarType { get => m_carType; set => m_carType = value; }

    private CarState m_carState;
    /// <summary> 车状态 </summary>
    public CarState CurCarState { get => m_carState; set => m_carState = value; }


    private ParkInfo m_parkInfo;
    /// <summary> 停靠点 </summary>
    public ParkInfo CurParkInfo { get => m_parkInfo; set => m_parkInfo = value; }
    
    public PathCreator CurPathCreator { get; set; }
    public string SaveKey { get; set; }
    #endregion 属性成员
    #endregion 成员变量

    /// <summary> 上次检查的点 </summary>
    int lastDriftIndex = -1;

    /// <summary>
    /// Fixed world position where the drive tip starts; CoDelayDrive sends it together with the
    /// car's position.
    /// </summary>
    Vector3 tipPos = new Vector3(98.27f, 14.45f, 27.54f);

    /// <summary>
    /// With Stop, a progress past 1 holds the car at the path's end point instead of wrapping
    /// round.
    /// </summary>
    EndOfPathInstruction endOfPathInstruction = EndOfPathInstruction.Stop;

    public CarInfo(int _worldID, int _saveIndex)
    {
        m_worldID = _worldID;
        // Each car owns its own GameObject, named by world and parented under CarMgr's root.
        carInfoGo = new GameObject("CarInfoGO" + m_worldID);
        carInfoGo.transform.SetParent(Singleton<CarMgr>.Instance.CarInfoRoot.transform);

        SpeedUpTime = 0F;

        driftAngle = 0f;
        driftSpeed = 1f;
        SkinIndex = UnityEngine.Random.Range(0, CAR_SKIN_COUNT);
        // For world 1 and save index 3 this gives "Car_1_3".
        SaveKey = string.Format("Car_{0}_{1}", WorldID, _saveIndex);
    }

    /// <summary>
    /// 跟随进入
    /// </summary>
    /// <param name="_pathCreator"></param>
    /// <param name="_parkInfo"></param>
    /// <param name="_isTransparent"></param>
    public void SetData(PathCreator _pathCreator, ParkInfo _parkInfo, bool _isTransparent,bool isNew)
    {
        CurPathCreator = _pathCreator;
        CurParkInfo = _parkInfo;
        IsTransparent = _isTransparent;

        // Kills drift tweens left from a previous run so they cannot keep writing the angle and
        // speed after the reset.
        StopDriftTw();
        MoveTime = 0f;
        carInfoGo.transform.position = CurParkInfo.ParkPos;
        CurCarState = CarState.WaitMove;
        IsSpawn = isNew;
        if (isNew)
        {
            // Only new cars run the spawn timer; other cars keep IsSpawn false.
            CoDelegator.Coroutine(CoCutDownSpawnTime());
        }

    }

    /// <summary>
    /// 设置新皮肤数据
    /// </summary>
    /// <param name="_skinInfo"></param>
    public void SetNewSkinData(SkinInfo _skinInfo)
    {
        NewSkinInfo = _skinInfo;
        IsNewSkin = true;
        IsShowNewEffect = true;
    }

    private IEnumerator CoCutDownSpawnTime()
    {
        // Adds one frame's time each frame until the timer reaches 0.67 s. The extra add after the
        // loop leaves the progress slightly above 1.
        while (spawnTime < SPAWN_ANIM_TIME)
        {
            spawnTime += Time.deltaTime;
            yield return null;
        }
        spawnTime += Time.deltaTime;
    }
    public void Update()
    {
        // 如果是进入状态或者离开状态，才更新Update
        if (CurPathCreator != null)
        {
            // Only Move and Drift cars follow the path here; cars in other states are moved by
            // tweens or stand still.
            if (CurCarState == CarState.Move || CurCarState == CarState.Drift)
            {
                // Path time scales with speed: at speed 2, MoveTime reaches 15 in 7.5 s.
                // SpeedUpTime below counts down in the same speed-scaled time and stops once it
                // drops below zero.
                MoveTime += Time.deltaTime * GetCarSpeed();
                float progress = GetMoveProgress();
                carInfoGo.transform.position = CurPathCreator.path.GetPoint(progress, endOfPathInstruction);
                carInfoGo.transform.rotation =  CurPathCreator.path.GetRotation(progress, endOfPathInstruction);
                CheckDrift(carInfoGo.transform.position);

                // ParkCar switches the state to WaitPark, so later frames stop moving the car
                // along the path.
                if (progress >= 1f)
                    ParkCar();

                // 加速时间
                if (SpeedUpTime >= 0f)
                    SpeedUpTime -= Time.deltaTime * GetCarSpeed();
            }
        }
    }

    /// <summary>
    /// 设置停靠点
    /// </summary>
    /// <param name="_parkInfo"></param>
    public void SetPark(ParkInfo _parkInfo)
    {
        CurParkInfo = _parkInfo;

        if (moveParkTW != null)
            moveParkTW.Kill();

        // Only Z changes, so the car slides along its row. This tween is not in twList, so
        // SetTWSpeed does not change its pace.
        moveParkTW = carInfoGo.transform.DOMoveZ(CurParkInfo.ParkPos.z, CHANGE_PARK_TIME).SetEase(Ease.Linear);
    }


    #region 驾驶
    /// <summary>
    /// 车驾驶出去
    /// </summary>
    public void DriveCar()
    {
        CurCarState = CarState.Drive;
        // The car is registered with CarMgr as driving before the delay starts.
        Singleton<CarMgr>.Instance.AddDriveCar(WorldID, this);
        CoDelegator.Coroutine(CoDelayDrive());
    }

    IEnumerator CoDelayDrive()
    {
        float delayTime = 0.75f;

        // 显示TIP
        if (WorldID == Singleton<WorldMgr>.Instance.WorldID)
            Send.SendMsg(SendType.CreateDriveTip, tipPos, carInfoGo.transform.position, "icon_human", delayTime);

        // WaitForSeconds uses game time, so this 0.75 s wait ignores the world's speed multiplier.
        yield return new WaitForSeconds(delayTime);

        // 设置驾驶到起点曲线
        firstPos = CurPathCreator.bezierPath.GetFirstPoint();

        MoveRotate(firstPos, () =>
        {
            CurCarState = CarState.Move;
            // 移出车队
            if (CurParkInfo != null)
                CurParkInfo.RemoveCar();
            CurParkInfo = null;
            // 刷新排队人
            Send.SendMsg(SendType.RefreshHumanQueue, WorldID);
        });
        // Cleared at once: ParkMgr.DriveCar has already released the park slot, and another car
        // may take it before the move to the path start finishes.
        CurParkInfo = null;
    }
    // 车驶向起点动画
    IEnumerator CoDelayRotate(float moveTime)
    {
        // Starts the straightening rotation ROTATE_TIME before arrival. For a 2 s move it waits
        // 1.75 units, counted at the same multiplier the move tween runs at.
        float waitTime = moveTime - ROTATE_TIME;
        while (waitTime > 0)
        {
            // 此处的速度、时间控制与暂停菜单相关
            waitTime -= Time.deltaTime * GetSpeedMul();
            yield return null;
        }
        Tweener tween = carInfoGo.transform.DORotate(Vector3.zero, ROTATE_TIME);
        AddTW(tween);
    }
    #endregion


    /// <summary>
    /// 重新补充车队
    /// </summary>
    public void SupplementCar()
    {
        // 判断当前的CarInfo是否还在
        if (CurParkInfo == null)
            return;

        // 判断前方是否有空位
        ParkInfo frontPark = Singleton<ParkMgr>.Instance.GetFrontParkInfo(WorldID, CurParkInfo.RowKey, CurParkInfo.RowIndex);

        // With no free slot ahead, the car stays where it is.
        if (frontPark == null)
            return;

        // The slot is swapped before the car moves, and SupplementCar runs again on arrival, so
        // the car keeps stepping forward until no free slot lies ahead.
        CurParkInfo.RemoveCar();
        CurParkInfo = frontPark;
        frontPark.AddCar(this);

        // 变形平移
        MoveRotate(frontPark.ParkPos, SupplementCar);
    }

    /// <summary>
    /// 停靠
    /// </summary>
    public void ParkCar()
    {
        // Clears drift state so the next run starts straight and at normal speed, scanning drift
        // points from the start.
        StopDriftTw();
        driftAngle = 0f;
        driftSpeed = 1f;
        lastDriftIndex = -1;
        MoveTime = 0f;
        CurCarState = CarState.WaitPark;

        ParkInfo parkinfo = Singleton<ParkMgr>.Instance.GetEmptyParkInfo(WorldID);
        // With no empty slot the car stays in WaitPark at the path end, and Update does not move
        // it.
        if (parkinfo == null)
            return;

        CurParkInfo = parkinfo;
        parkinfo.AddCar(this);
        MoveRotate(parkinfo.ParkPos, () =>
        {
            CurCarState = CarState.WaitMove;
            // Empties twList so SetTWSpeed no longer touches this trip's tweens.
            twList.Clear();

            Send.SendMsg(SendType.ClearCarInfo, this);
            Send.SendMsg(SendType.RefreshOuterHuman, m_worldID);
            Send.SendMsg(SendType.RefreshEnterHuman, WorldID);
        });
    }

    #region 转向运动
    /// <summary>
    /// 变形平移
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="doneAction"></param>
    private void MoveRotate(Vector3 targetPos, System.Action doneAction)
    {
        // LookAt is used only to read the heading towards the target. The original angles are
        // restored so the DORotate tween can turn the car smoothly instead of snapping it.
        Vector3 localEulerAngles = carInfoGo.transform.localEulerAngles;
        carInfoGo.transform.LookAt(targetPos);
        Vector3 rotateVal = carInfoGo.transform.localEulerAngles;
        carInfoGo.transform.localEulerAngles = localEulerAngles;

        Tweener rotateAngle = carInfoGo.transform.DORotate(rotateVal, ROTATE_TIME);
        // Distance / 20, so 40 units take 2 s.
        float moveTime = GetDriveTime(targetPos, carInfoGo.transform.position);
        // Straightens the car near the end of the move; the coroutine is stopped on completion in
        // case the move finishes first.
        Coroutine CoRotate = CoDelegator.Coroutine(CoDelayRotate(moveTime));

        Tweener moveTW = carInfoGo.transform.DOMove(targetPos, moveTime).SetEase(Ease.Linear).
            OnComplete(() =>
            {
                CoDelegator.StopCoroutineEx(CoRotate);
                // Snaps the car to zero rotation on arrival, whatever point the straightening
                // tween had reached.
                carInfoGo.transform.localEulerAngles = Vector3.zero;
                doneAction();
            });

        AddTW(rotateAngle);
        AddTW(moveTW);
    }
    #endregion 转向运动


    #region 运动相关  
    /// <summary>
    /// 获取运动百分比
    /// </summary>
    /// <returns></returns>
    public float GetMoveProgress()
    {
        // MoveTime 15 is the path end, so MoveTime 7.5 gives progress 0.5.
        return MoveTime / 15f;
    }
    #endregion 运动相关


    #region 漂移、转向
    /// <summary>
    /// 检测漂移
    /// </summary>
    /// <param name="pos"></param>
    private void CheckDrift(Vector3 pos)
    {
        // The last index is passed in as a hint. A result of -1 means no new point, which leaves
        // drift state and boosts as they were.
        int curIndex = CurPathCreator.bezierPath.GetClosestRootPoint(pos, lastDriftIndex);
        if (curIndex == -1)
            return;

        lastDriftIndex = curIndex;
        // x picks the point's kind (0, 101, 102, 104 or a drift direction), and y is the value
        // that speed cubes compare.
        Vector2 driftData = CurPathCreator.bezierPath.GetDriftData(lastDriftIndex);

        SetPointData(driftData.x, driftData.y);
    }

    /// <summary>
    ///  设置点数值
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="dataValue"></param>
    private void SetPointData(float dataIndex, float dataValue)
    {
        // Any new point cancels the bubble-machine boost unless the point is itself
        // SPEED_UP_POINT. For example, a cube with value 3 adds time only when the SpeedUp refit
        // level is 3 or more, and it adds 2 s instead of 1 s under super speed-up.
        speedUp = 1f;

        // 情况1，点为空，退出漂移状态
        if (dataIndex == 0)
        {
            EndDrift();
        }
        // 情况2，打钱点类型
        else if (dataIndex == REWARD_POINT)
        {
            // 发送收益 Debug.Log赏钱点
            Send.SendMsg(SendType.AddEarn, this);
            // 发送刷新订单数量信息
            if (WorldID == Singleton<WorldMgr>.Instance.WorldID)
                Send.SendMsg(SendType.TryAddOrderCount, WorldID);
        }
        // 情况3，方块
        else if (dataIndex == SPEED_CUBE_POINT)
        {
            // 如果车是该速度可加速速度，则触发加速，加速度为1.5f
            if (dataValue <= Singleton<RefitMgr>.Instance.GetRefitLevel(m_worldID, RefitType.SpeedUp))
                SpeedUpTime += Singleton<RefitMgr>.Instance.IsSuperSpeedUp(WorldID) ? SPEED_UP_SUPER_TIME : SPEED_UP_DURATION_TIME;
        }
        // 情况4，加速的泡泡机
        else if (dataIndex == SPEED_UP_POINT)
        {
            // Lasts until the next point is read, since each call starts by resetting speedUp.
            speedUp = 1.5f;
        }
        // 情况5，其他漂移类型
        else
        {
            // Any other x is a drift direction, passed to DriftTW as the angle factor.
            CurCarState = CarState.Drift;
            DriftTW(dataIndex);
        }
    }

    /// <summary>
    /// 结束漂移
    /// </summary>
    private void EndDrift()
    {
        CurCarState = CarState.Move;
        DriftTW(0f);
    }

    /// <summary>
    /// 漂移插值计算
    /// </summary>
    private void DriftTW(float dir)
    {
        float driftTime = 0.45f;
        float speedTime = 0.3f;

        // For example, dir -1 gives -40°, and dir 0 eases the car back to straight.
        float angle = driveAngle * dir;

        // Drifting slows the car to 0.75 of its speed; ending the drift restores 1.
        float speed = dir == 0 ? 1f : 0.75f;
        // Old tweens are killed first so that two tweens never fight over the same value.
        StopDriftTw();

        driftTW = DOTween.To(() => { return DriftAngle; }, (x) => { DriftAngle = x; }, angle, driftTime).SetEase(Ease.OutCubic);
        speedTW = DOTween.To(() => { return driftSpeed; }, (x) => { driftSpeed = x; }, speed, speedTime).SetEase(Ease.OutCubic);
    }

    private void StopDriftTw()
    {
        if (driftTW != null)
            driftTW.Kill();

        if (speedTW != null)
            speedTW.Kill();
    }
    #endregion 漂移


    // 车的最后速度
    public float GetCarSpeed()
    {
        // 加速速度
        float cubeSpeed = SpeedUpTime > 0 ? SPEED_UP_VALUE : 1F;
        // For example, global speed 2, drifting 0.75, cube boost 1.5 and bubble boost 1.5 give 2 ×
        // 0.75 × 1.5 × 1.5 = 3.375.
        return Singleton<CarMgr>.Instance.GetGlobalSpeed(WorldID) * driftSpeed * cubeSpeed * speedUp;
    }

    // 驶向进场点的时间
    private float GetDriveTime(Vector3 a, Vector3 b)
    {
        // Time for a straight move at 20 units per second; for example, 10 units take 0.5 s.
        return Mathf.Abs(Vector3.Distance(a, b)) / DRIVE_SPEED;
    }


    // 添加插值集合，锁定协程
    List<Tweener> twList = new List<Tweener>();
    private void AddTW(Tweener tw)
    {
        // The tween starts at the world's current multiplier, and SetTWSpeed applies it again when
        // the multiplier changes.
        tw.timeScale = GetSpeedMul();
        twList.Add(tw);
    }
    // 设置插值速度
    public void SetTWSpeed()
    {
        foreach (var item in twList)
        {
            item.timeScale = GetSpeedMul();
        }
    }

    // 世界加成系数
    private float GetSpeedMul()
    {
        return Singleton<CarMgr>.Instance.GetSpeedMul(WorldID);
    }

    //车进入投影区域设置不透明 
    public void SetTransparent()
    {
        // Acts once: only the first call after IsTransparent was set sends Opaque.
        if (IsTransparent)
        {
            IsTransparent = false;
            Send.SendMsg(SendType.Opaque);
        }
    }

    public float GetSpawnAnimProgress()
    {
        // 0 at spawn and about 1 when the spawn timer finishes.
        return spawnTime / SPAWN_ANIM_TIME;
    }

    public float GetNewSkinMul()
    {
        float skinMul = 1F;
        if(NewSkinInfo!=null)
        {
           // A skin factor of 0.2 gives 1.2; with no new skin the result is 1.
           skinMul = 1 +NewSkinInfo.GetFactor();
        }
        return skinMul;
    }

}
