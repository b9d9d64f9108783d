/// <summary>
/// Decides when to open the rating window and keeps its bookkeeping in LocalSave. Init loads the
/// last-open timestamp and the open count. Each GradeChange message calls ShowRate, which ignores
/// the grade. RateWindow opens only when TimeMgr's current timestamp has reached OpenTime and at
/// least 7200 timestamp units have passed since the last opening. Before the window opens, the
/// count is incremented and the timestamp stored, both through setters that write LocalSave at
/// once. An AlreadyRate message only stores the HasRating flag as true.
/// </summary>
public class RateMgr : Singleton<RateMgr>
{
    private const string RATE_KEY = "HasRating";

    private const string LAST_RATE_TIME_KEY = "LastRateTimeKey";

    private long m_lastRateTime;

    private long LastRateTime
    {
        get => this.m_lastRateTime;
        set
        {
            this.m_lastRateTime = value;
            LocalSave.SetString(LAST_RATE_TIME_KEY, value.ToString());
        }
    }

    private const string RATE_COUNT_KEY = "RateCountKey";

    private int m_rateCount;

    public int RateCount
    {
        get
        {
            return this.m_rateCount;
        }
        set
        {
            this.m_rateCount = value;
            LocalSave.SetInt(RATE_COUNT_KEY, this.m_rateCount);
        }
    }
    public void Init()
    {
        this.m_lastRateTime = long.Parse(LocalSave.GetString(LAST_RATE_TIME_KEY, "0"));
        this.m_rateCount = LocalSave.GetInt(RATE_COUNT_KEY, 0);
        this.InitMsg();
    }
    public void Clear()
    {
        this.ClearMsg();
    }
    public void InitMsg()
    {
        Send.RegisterMsg(SendType.GradeChange, new BroadcastCallBack(this.OnGradeChange));
        Send.RegisterMsg(SendType.AlreadyRate, new BroadcastCallBack(this.OnAlreadyRate));
    }
    public void ClearMsg()
    {
        Send.UnregisterMsg(SendType.GradeChange, new BroadcastCallBack(this.OnGradeChange));
        Send.UnregisterMsg(SendType.AlreadyRate, new BroadcastCallBack(this.OnAlreadyRate));
    }
    private void OnAlreadyRate(object[] _objs)
    {
        this.HasRate();
    }
    private void OnGradeChange(object[] _objs)
    {
        this.ShowRate((int)_objs[1]);
    }
    public void HasRate()
    {
        LocalSave.SetBool(RATE_KEY, true);
    }
    public void ShowRate(int grade)
    {
        this.OpenRate();
    }
    private bool ChangeWithOpen()
    {
        long timeStamp = Singleton<TimeMgr>.Instance.GetTimeStamp(true);
        long openTime = Singleton<TimeMgr>.Instance.OpenTime;
        return timeStamp - openTime >= 0L;
    }
    private bool ChangeWithLast()
    {
        long timeStamp = Singleton<TimeMgr>.Instance.GetTimeStamp(true);
        return timeStamp - this.LastRateTime >= 7200L;
    }
    private void OpenRate()
    {
        if (!this.ChangeWithOpen())
        {
            return;
        }
        if (!this.ChangeWithLast())
        {
            return;
        }
        this.RateCount++;
        this.LastRateTime = Singleton<TimeMgr>.Instance.GetTimeStamp(true);
        Singleton<WindowMgr>.Instance.OpenWindow<RateWindow>();
    }
}
