/*
 * Tracks session timing and calendar days, persisting values with LocalSave and broadcasting
 * changes with Send. Init loads saved records, computes the offline gap and the day index since
 * first login, then subscribes to focus messages. Losing focus stamps QuitRecord; regaining focus
 * measures the gap and sends RefreshOfflineTime. StartBattle and a one-minute System.Timers timer
 * both call CheckDayInterval, which sends RefreshDaily once for each new calendar day and
 * SkipDaily otherwise. The timer's Elapsed is raised on a thread-pool thread, so those checks run
 * off Unity's main thread.
 */
using System;
using UnityEngine;
using System.Threading;
using System.Timers;

public class TimeMgr : Singleton<TimeMgr>
{
    /// <summary>
    /// 游戏是否端口失去焦点
    /// </summary>
    bool isFocusOut = false;
    /// <summary>
    /// 标记是否开始游戏
    /// </summary>
    bool isStartBattle=false;

    /// <summary>
    /// 打开的时间
    /// </summary>
    private const string OPEN_TIME_KEY="OpenTimeKey";
    private long m_openTime;
    public long OpenTime
    {
        get { return m_openTime; }
        set
        {
            m_openTime = value;
            LocalSave.SetString(OPEN_TIME_KEY,value.ToString());
        }
    }

    /// <summary>
    /// 退出游戏时间
    /// </summary>
    private const string QUIT_GAME_RECORD = "QUIT_GAME_RECORD";
    private long m_quitRecord;
    /// <summary>
    /// Unix seconds at the last focus loss, saved so the next launch can measure time away.
    /// </summary>
    public long QuitRecord
    {
        get { return m_quitRecord; }
        set
        {
            m_quitRecord = value;
            LocalSave.SetString(QUIT_GAME_RECORD, m_quitRecord.ToString());
        }
    }

    /// <summary>
    /// 上次每日刷新的日期
    /// </summary>
    private const string LAST_DATE_TIME = "LAST_DATE_TIME";
    private DateTime m_lastDateTime;
    /// <summary>
    /// Saved with DateTime.ToString and read back with Convert.ToDateTime, so both depend on the
    /// current culture's date format.
    /// </summary>
    public DateTime LastDateTime
    {
        get { return m_lastDateTime; }
        set
        {
            m_lastDateTime = value;
            LocalSave.SetString(LAST_DATE_TIME, value.ToString());
        }
    }

    //游戏第一次启动的日期(日志登录)
    private const string FIRST_LOGIN_TIME = "FIRST_LOGIN_TIME";
    private string first_login_Time;
    public string FirstLoginTime
    {
        get
        {
            return first_login_Time;
        }
        set
        {
            first_login_Time = value;
            LocalSave.SetString(FIRST_LOGIN_TIME, value);
        }
    }

    //游戏日期，第几天
    private int m_logInDay;
    /// <summary>
    /// Zero-based: the first day of play is 0, the next calendar day is 1.
    /// </summary>
    public int LogInDay
    {
        get
        {
            return m_logInDay;
        }
        set
        {
            m_logInDay = value;
        }
    }

    private const string LAST_LOGIN_DAY = "LAST_LOGIN_DAY";
    private int last_login_day;
    /// <summary>
    /// Defaults to -1 when never saved, so day 0 still counts as a new day and logs its event.
    /// </summary>
    public int Last_Login_Day
    {
        get
        {
            return last_login_day;
        }
        set
        {
            last_login_day = value;
            LocalSave.SetInt(LAST_LOGIN_DAY,value);
        }
    }

    /// <summary>
    ///  登入和离去时间间隔
    /// </summary>
    long m_quitTime;

    /// <summary>
    /// 登入时间
    /// </summary>
    long m_LogInTime;

    /// <summary>
    /// 跨天的具体间隔
    /// </summary>
    public int dayInterval = 0;

    /// <summary>
    /// 检测时间的timer
    /// </summary>
    System.Timers.Timer checkTimer = new System.Timers.Timer();

    #region 方法
    /// <summary>
    /// InitData must run first because InitDay reads first_login_Time, which InitData loads.
    /// </summary>
    public void Init()
    {
        InitData();
        InitDay();
        Send.RegisterMsg(SendType.FocusOut, OnFocusOut);
        Send.RegisterMsg(SendType.FocusOn, OnFocusOn);
    }

    public void Clear()
    {
        Send.UnregisterMsg(SendType.FocusOut, OnFocusOut);
        Send.UnregisterMsg(SendType.FocusOn, OnFocusOn);
        checkTimer.Stop();
    }

    public void StartBattle()
    {
        isStartBattle = true;

        CheckDayInterval();
        CheckOffline();
    }

    private void OnFocusOn(object[] _objs)
    {
        // Only a preceding FocusOut arms this, so a repeated FocusOn is ignored.
        if (isFocusOut)
        {
            m_LogInTime = GetTimeStamp(true);
            // For example, focus lost at 1000 and regained at 1600 gives an offline gap of 600
            // seconds.
            m_quitTime = m_LogInTime - QuitRecord;          
            isFocusOut = false;
            // Running InitDay again logs the day event if midnight passed while the game was in
            // the background.
            InitDay();

            Send.SendMsg(SendType.RefreshOfflineTime, m_quitTime);
        }
    }

    private void OnFocusOut(object[] _objs)
    {
        QuitRecord = GetTimeStamp(true);
        isFocusOut = true;
    }

    public long GetTimeStamp(bool inSeconds = true)
    {
        // Time since the Unix epoch in UTC; inSeconds true gives seconds, false milliseconds,
        // rounded to the nearest whole unit.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (inSeconds)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

    public string GetTimeDesc()
    {
        return DateTime.Now.ToString();
    }

    private void InitData()
    {
        InitTimer();
        OpenTime =GetTimeStamp(true);
        m_LogInTime = GetTimeStamp(true);
        first_login_Time = LocalSave.GetString(FIRST_LOGIN_TIME,"");//第一次登入时间
        last_login_day = LocalSave.GetInt(LAST_LOGIN_DAY,-1);
        // With no saved record the default is the current stamp, so a first launch reports a gap
        // of 0.
        m_quitRecord = Int64.Parse(LocalSave.GetString(QUIT_GAME_RECORD, GetTimeStamp(true).ToString()));
        m_quitTime = m_LogInTime - m_quitRecord;
        // With no saved date the default is yesterday, so the first CheckDayInterval finds 1 day
        // and sends RefreshDaily.
        m_lastDateTime = Convert.ToDateTime(LocalSave.GetString(LAST_DATE_TIME, DateTime.Now.Date.AddDays(-1).ToString()));
    }

    private void InitDay()
    {
        if(first_login_Time=="")
        {
            FirstLoginTime = DateTime.Now.Date.AddDays(0).ToString();
        }
        // Both dates are at midnight, so Days counts whole calendar days; a first login two days
        // earlier gives 2.
        LogInDay = DateTime.Now.Date.Subtract(Convert.ToDateTime(FirstLoginTime)).Days;
        // Fires only once per day index: on day 3 it sends events with the ID "INIT3" and then
        // CheckLogEvent.
        if(Last_Login_Day<LogInDay)
        {
            Last_Login_Day = LogInDay;
            string strType = "Init";
            string strEventID = string.Format("INIT{0}", LogInDay);
            GameAnalytics.Instance.Log_UM_Event(strType, strEventID);
            GameAnalytics.Instance.Log_Event(strType, strEventID,strEventID);
            Send.SendMsg(SendType.CheckLogEvent);
        }
    }

    public long GetOffTime()
    {
        return m_quitTime;
    }


    /// <summary>
    /// 初始化计时器
    /// </summary>
    private void InitTimer()
    {
        // 60000 milliseconds, so a day change is noticed within about a minute.
        checkTimer.Interval = 1 * 60 * 1000;//一分钟检测一次
        checkTimer.Enabled = true;
        checkTimer.Elapsed += CheckUpdatetimer_Elapsed;
        checkTimer.AutoReset = true;
    }

    /// <summary>
    /// 下一天的间隔时间
    /// </summary>
    /// <returns></returns>
    public string GetNextDayInterval()
    {
        // Today's midnight minus this moment a day ago is the time left until midnight: at
        // 18:30:00 the difference is 5:30:00, giving "05:30:00"; at exactly midnight it is one
        // whole day, so Hours is 0 and the text is "00:00:00".
        TimeSpan ts = DateTime.Now.Date.Subtract(DateTime.Now.AddDays(-1));
        return ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
    }

    private void CheckUpdatetimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        CheckDayInterval();
    }

    /// <summary>
    /// 检查天数间隔
    /// </summary>
    private void CheckDayInterval()
    {
        // Days between today's date and the last refresh date; a refresh yesterday gives 1,
        // several days away gives more.
        dayInterval = DateTime.Now.Date.Subtract(LastDateTime).Days;
        if (dayInterval >= 1)
        {
            Send.SendMsg(SendType.RefreshDaily);
            // Saving only the date means later checks on the same day give 0 and send SkipDaily.
            LastDateTime = DateTime.Now.Date;
            dayInterval = 0;
        }
        else
        {
            Send.SendMsg(SendType.SkipDaily);
        }
    }

    /// <summary>
    /// 检查离线
    /// </summary>
    private void CheckOffline()
    {
        // Sends nothing before StartBattle; clearing isFocusOut afterwards makes a following
        // FocusOn ignored until focus is lost again.
        if(!isStartBattle) { return; }
        Send.SendMsg(SendType.CheckOffline, m_quitTime);
        isFocusOut = false;
    }
    #endregion
}
