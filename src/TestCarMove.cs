/*
 * Moves a car along a PathCreator path at a fixed speed each frame and reacts to data stored on
 * the bezier path's root points. A code of zero ends a drift, and 101, 102 and 104 are special
 * points. Any other code starts a drift that tweens the car body's yaw and a speed factor. Trail
 * renderers stay on while drifting and for trailTime seconds afterwards. The path-updated event
 * keeps the car at its nearest spot if the path is edited.
 */
using UnityEngine;
using PathCreation;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class TestCarMove : MonoBehaviour
{
    public PathCreation.PathCreator pathCreator;
    public EndOfPathInstruction endOfPathInstruction;

    DG.Tweening.Tweener driftTW;
    DG.Tweening.Tweener speedTW;
    float distanceTravelled;
    //速度
    public float speed = 30f;
    private float driftAngle;
    public float DriftAngle { get { return driftAngle; } set { driftAngle = value; } }

    float driftSpeed = 1f;
    float trailTime = 1f;
    /// <summary>
    /// Seconds of trail left: it is reset to trailTime on every drifting frame and counts down
    /// otherwise.
    /// </summary>
    float DriftTime { get; set; }
    private float moveTime;
    /// <summary>
    /// Distance along the path, not time. It grows by speed * deltaTime, so speed 30 at 60 fps adds
    /// 0.5 per frame.
    /// </summary>
    public float MoveTime { get { return moveTime; } set { moveTime = value; } }
    Transform carRootTR;

    Transform trailTR; // 拖尾
    List<TrailRenderer> trailList = new List<TrailRenderer>();

    /// <summary>
    /// The last root point reached, passed back as a hint on the next lookup; it is -1 before any
    /// point is reached.
    /// </summary>
    int lastDriftIndex = -1;

    private const int REWARD_POINT = 101;    // 奖励点
    private const int SPEED_UP_POINT = 102;  // 加速点
    private const int AUTO_POINT = 104; // 自动挡，不在加速
    private CarType m_carType;
    public CarType CurCarType { get { return m_carType; } set { m_carType = value; } }
    CarState m_carState;
    public CarState CurCarState { get { return m_carState; } set { m_carState = value; } }
    public float SpeedUpTime { get; private set; }  // 加速时间

    void Start()
    {
        if (pathCreator != null)
        {
            // Subscribed to the pathUpdated event so that we're notified if the path changes during the game
            pathCreator.pathUpdated += OnPathChanged;
        }
        carRootTR = Util.GetChildControl<Transform>(gameObject, "Car");
        trailTR = Util.GetChildControl<Transform>(gameObject, "Trail");
        // Start needs children named "Car" and "Trail"; children of "Trail" without a
        // TrailRenderer are skipped.
        for (int i = 0; i < trailTR.childCount; i++)
        {
            TrailRenderer tr = trailTR.GetChild(i).GetComponent<TrailRenderer>();
            if (tr != null)
            {
                trailList.Add(tr);
            }
        }
    }


    void Update()
    {
        if (pathCreator != null)
        {
            MoveTime += speed * Time.deltaTime;
            // endOfPathInstruction decides what happens once MoveTime passes the path length.
            transform.position = pathCreator.path.GetPointAtDistance(MoveTime, endOfPathInstruction);
            transform.rotation = pathCreator.path.GetRotationAtDistance(MoveTime, endOfPathInstruction);
            CheckDrift(transform.position);
            SyncPos();
        }
    }

    /// <summary>
    /// 每一帧 同步位置
    /// </summary>
    void SyncPos()
    {
        // Only the "Car" child is yawed, so the body turns relative to the path-aligned root.
        carRootTR.transform.localEulerAngles = new Vector3(0, DriftAngle, 0);
        if (CurCarState == CarState.Drift)
        {
            DriftTime = trailTime;
        }
        else
        {
            DriftTime -= Time.deltaTime;
        }
        SetDrift();
    }
    void SetDrift()
    {
        bool trailEnabled = DriftTime > 0;
        foreach (var item in trailList)
        {
            item.enabled = trailEnabled;
        }
    }

    /// <summary>
    /// 是否在拐弯
    /// </summary>
    /// <param name="pos"></param>
    void CheckDrift(Vector3 pos)
    {
        /*检测当前所处于哪个路点，如果是点变化，才组织下一个*/
        int curIndex = pathCreator.bezierPath.GetClosestRootPoint(pos, lastDriftIndex);
        // A result of -1 leaves both lastDriftIndex and the current drift state unchanged.
        if (curIndex == -1)
        {
            return;
        }
        lastDriftIndex = curIndex;
        // 根据点数据执行操作
        Vector2 driftData = pathCreator.bezierPath.GetDriftData(lastDriftIndex);
        SetPointData(driftData.x, driftData.y);
    }
    //设置点的数据
    void SetPointData(float dataIndex, float dataValue)
    {
        // Code 0 ends the drift, 101 and 104 do nothing here, and 102 adds time. Any other code is
        // a direction multiplier: 1 gives +40 degrees and -1 gives -40.
        if (dataIndex == 0)
        {
            EndDrift();
            return;
        }
        else if (dataIndex == REWARD_POINT)    // 101 奖励点
        {
            return;
        }
        else if (dataIndex == SPEED_UP_POINT)
        { // 102 加速点
            // Speed-up points add up; passing two of them gives SpeedUpTime 2.
            SpeedUpTime += SPEED_UP_DURATION_TIME; // 加速时间
            return;
        }
        else if (dataIndex == AUTO_POINT)
        {
            return;
        }
        CurCarState = CarState.Drift; // 漂移
        DriftTW(dataIndex);
    }
    /// <summary>
    /// 结束漂移
    /// </summary>
    void EndDrift()
    {
        CurCarState = CarState.Move;
        DriftTW(0);
    }

    /// <summary>
    /// 汽车拐弯 转到播放
    /// </summary>
    /// <param name="dir"></param>
    void DriftTW(float dir)
    {
        float driftAngleTime = 0.45f;
        float driftAngleSpeedTime = 0.3f;

        float angle = driveAngle * dir;

        // The speed factor returns to 1 when straightening and drops to 0.75 while drifting.
        float targetSpeed = dir == 0 ? 1 : 0.75f;
        // Old tweens are killed first so that two tweens never drive DriftAngle or driftSpeed at
        // once. Kill(false) leaves the current value in place, so each new tween starts from where
        // the car is.
        StopDriftTw();
        driftTW = DOTween.To(() => DriftAngle, (x) => DriftAngle = x, angle, driftAngleTime).SetEase(Ease.OutCubic);
        speedTW = DOTween.To(() => driftSpeed, (x) => driftSpeed = x, targetSpeed, driftAngleSpeedTime).SetEase(Ease.OutCubic);
    }
    void StopDriftTw()
    {
        if (driftTW != null)
        {
            driftTW.Kill(false);
        }
        if (speedTW != null)
        {
            speedTW.Kill(false);
        }
    }

    void OnDestroy()
    {
        if (pathCreator != null)
        {
            pathCreator.pathUpdated -= OnPathChanged;
        }
    }

    void OnPathChanged()
    {
        // Keeps the car at the same spot if the path is edited while running.
        MoveTime = pathCreator.path.GetClosestDistanceAlongPath(transform.position);
    }
    float driveAngle = 40f; // 拐弯角度
    const float SPEED_UP_VALUE = 1.5f;  // 加速倍速
    const float SPEED_UP_DURATION_TIME = 1f; // 加速持续时间
    const float ONE_CIRCLE_TIME = 15.0f; // 测试， 一圈时间15.0f
}
