/*
 * Loads remote tuning values into one JsonInfo instance. Each field is first seeded from its last
 * saved value, or from its initialiser, and then a downloaded JSON overwrites fields from its
 * DefaultValues object and, for enrolled users, from one A/B test object. Values are written into
 * fields by reflection on their names and saved as strings, so the next launch starts from them.
 * Enrolment is decided once and stored under JoinABName. A successful download or a five second
 * timer ends the load and sends SendType.JsonFinish.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Each public field name must equal a key under DefaultValues or inside a test, because JsonMgr
/// finds fields by that name through reflection; the initialisers apply until a saved or downloaded
/// value parses.
/// </summary>
public class JsonInfo
{
    public bool interstitials_levelup = true;
    public bool interstitials_fly = true;
    public bool interstitials_achieve = true;
    public float interstitials_time = 120;
    public float AB_test_users;
    public float more_game_frequency = 9999f;
    public bool station_money_enabled;
    public float station_money_frequency = 60f;
    public float station_money_multiplier = 0.2f;
    public float world_cost_multiplier = 0.1f;
    public bool spin_enabled = true;
    public bool new_refit_enable;
    public bool super_manager_enable;
    public float super_manager_free_time = 60f;
    public float super_manager_time = 120f;
    public float super_manager_cost = 100f;
    public bool ultra_enable;
    public float ultra_free_time = 60f;
    public float ultra_time = 120f;
    public float ultra_cost = 200f;    
    public float saboteur_frequency = 75f;
    public float saboteur_level = 5f;
    public float saboteur_movetime = 5f;       
    public float saboteur_countdown = 15f;    
    public float saboteur_slowspeed = 0.25f;
    public float saboteur_slowtime = 90f;
    public bool sign_enable;
    public bool saboteur_enable;
    public bool super_upgrade_enable = true;
    public bool free_fly_enbale = true;
    public float free_fly_probability = 0.5f;
    public float free_fly_min_frequency = 35f;
    public float free_fly_max_frequency = 45f;    
    public float free_fly_multiplier = 0.2f;
    public bool order_enable;
    public float order_cost_multiplier = 1f;
    public float order_reward_multiplier = 1f;
}

public class JsonMgr : Singleton<JsonMgr>
{
    private string JSON_URL = "https://config.example/IdleRacingCar/raw/master/ABTest";
    /// <summary>
    /// This is the prefix for every saved value; GetSaveKey builds keys such as
    /// JSON_SAVE_KEY_DefaultValues.interstitials_time.
    /// </summary>
    private string JSON_SAVE_KEY = "JSON_SAVE_KEY";

    private string JOIN_AB_NAME_KEY = "JoinABName";
    
    /// <summary>
    /// This key inside each test object holds its integer selection weight. CoverData drops any key
    /// that contains it, since no JsonInfo field matches.
    /// </summary>
    private string PANEL_SIZE = "panel_size";

    private string m_joinABName;

    /// <summary>
    /// The value is an empty string while undecided, "Null" once the roll has excluded the user, or
    /// the joined test's path such as ABtests.PanelA. The setter saves it, so the choice holds
    /// across launches.
    /// </summary>
    private string JoinABName
    {
        get { return m_joinABName; }
        set
        {
            m_joinABName = value;
            LocalSave.SetString(JOIN_AB_NAME_KEY, value);
        }
    }

    /// <summary>
    /// Readers hold this same instance, so values written later by the download show up in it.
    /// </summary>
    private readonly JsonInfo m_jsonInfo = new JsonInfo();

    public JsonInfo CurJsonInfo
    {
        get { return m_jsonInfo; }
    }

    /// <summary>
    /// isOutTime is set by OutTimeDelay; from then on downloaded text no longer goes to ReadyJson.
    /// </summary>
    private bool isOutTime;

    #region Ready Json

    /// <summary>
    /// Every listed field is seeded from storage before the download starts, so the game keeps last
    /// launch's values if the download fails or is late. The download and the timeout coroutine are
    /// then started together.
    /// </summary>
    public void Init()
    {
        m_joinABName = LocalSave.GetString(JOIN_AB_NAME_KEY);
        
        //AB tests
        InitData("DefaultValues.AB_test_users");
        InitData("DefaultValues.interstitials_levelup");
        InitData("DefaultValues.interstitials_fly");
        InitData("DefaultValues.interstitials_achieve");
        InitData("DefaultValues.interstitials_time");
        InitData("DefaultValues.station_money_enabled");
        InitData("DefaultValues.station_money_frequency");
        InitData("DefaultValues.station_money_multiplier");
        InitData("DefaultValues.spin_enabled");
        InitData("DefaultValues.new_refit_enable");
        InitData("DefaultValues.more_game_frequency");
        InitData("DefaultValues.free_fly_enbale");
        InitData("DefaultValues.free_fly_probability");
        InitData("DefaultValues.free_fly_min_frequency");
        InitData("DefaultValues.free_fly_max_frequency");
        InitData("DefaultValues.free_fly_multiplier");
        InitData("DefaultValues.saboteur_enable");
        InitData("DefaultValues.saboteur_frequency");
        InitData("DefaultValues.saboteur_level");
        InitData("DefaultValues.saboteur_movetime");
        InitData("DefaultValues.saboteur_countdown");
        InitData("DefaultValues.saboteur_slowspeed");
        InitData("DefaultValues.saboteur_slowtime");
        InitData("DefaultValues.order_enable");
        InitData("DefaultValues.order_cost_multiplier");
        InitData("DefaultValues.order_reward_multiplier");
        InitData("DefaultValues.super_manager_enable");
        InitData("DefaultValues.super_manager_time");
        InitData("DefaultValues.super_manager_cost");
        InitData("DefaultValues.ultra_enable");
        InitData("DefaultValues.ultra_time");
        InitData("DefaultValues.ultra_cost");
        InitData("DefaultValues.sign_enable");
        InitData("DefaultValues.world_cost_multiplier");
        InitData("DefaultValues.super_manager_free_time");
        InitData("DefaultValues.ultra_free_time");
        InitData("DefaultValues.super_upgrade_enable");
        
        // down load Json
        DownLoadJsonUrl();
        //Stop overime
        CoDelegator.Coroutine(OutTimeDelay());
    }

    /// <summary>
    /// The DefaultValues. prefix is stripped and a public field of exactly that name is looked up;
    /// an unknown name gives null, which callers log and skip.
    /// </summary>
    private FieldInfo GetFieldInfo(string key)
    {
        var fieldName = key.Replace("DefaultValues.", "");
        return CurJsonInfo.GetType().GetField(fieldName);
    }

    /// <summary>
    /// The fallback is the field's current value as invariant text, so 120f gives "120" and true
    /// gives "True". CoverData parses that back, so with nothing saved the field keeps its value
    /// and that text gets saved.
    /// </summary>
    private void InitData(string key)
    {
        FieldInfo fieldInfo = GetFieldInfo(key);
        if (fieldInfo == null)
        {
            Debug.LogError("FiledInfo is null " + key);
            return;
        }

        string oldValue = System.Convert.ToString(fieldInfo.GetValue(CurJsonInfo), CultureInfo.InvariantCulture);
        
        string defaultValue = LocalSave.GetString(GetSaveKey(key), oldValue);

        CoverData(key, defaultValue);
    }

    /// <summary>
    /// The value is parsed by the field's type, and both the field and its saved string are written
    /// only when parsing succeeds, so "abc" for a float leaves the previous value in place. Floats
    /// parse with invariant culture, so "0.25" reads the same under any device locale.
    /// </summary>
    private void CoverData(string key, string value)
    {
        if (key.Contains(PANEL_SIZE))
            return;
        FieldInfo fieldInfo = GetFieldInfo(key);
        if (fieldInfo == null)
        {
            Debug.LogError("FiledInfo is null " + key + "_" + value);
            return;
        }

        var type = fieldInfo.FieldType;
        if (type == null)
        {
            Debug.LogError("Filed type is null " + key + "_" + value);
            return;
        }

        if (type == typeof(float))
        {
            float newValue = 0;
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
            {
                fieldInfo.SetValue(CurJsonInfo, newValue);
                LocalSave.SetString(GetSaveKey(key), value);
            }
        }
        else if (type == typeof(bool))
        {
            bool newValue = false;
            if (bool.TryParse(value, out newValue))
            {
                fieldInfo.SetValue(CurJsonInfo, newValue);
                LocalSave.SetString(GetSaveKey(key), value);
            }
        }
        else if (type == typeof(int))
        {
            int newValue = 0;
            if (int.TryParse(value, out newValue))
            {
                fieldInfo.SetValue(CurJsonInfo, newValue);
                LocalSave.SetString(GetSaveKey(key), value);
            }
        }
        else if (type == typeof(string))
        {
          
                fieldInfo.SetValue(CurJsonInfo,value);
                LocalSave.SetString(GetSaveKey(key), value);

        }
        else
        {
            // A field of any other type is logged and left unchanged, and nothing is saved for it.
            Debug.LogError(string.Format("【JsonMgr】Cover fail key:{0}, type:{1}, value:{2}", key,type,value));
        }
        
    }

    private string GetSaveKey(string key)
    {
        return JSON_SAVE_KEY + "_" + key;
    }

    /// <summary>
    /// This counts download attempts. DownLoadJsonUrl increments it before each request, so with
    /// TOTAL_RETRY at 3 the fail handler retries after attempts 1, 2 and 3 and gives up after the
    /// fourth.
    /// </summary>
    private int curRetry = 0;
    private const int TOTAL_RETRY = 3;

    /// <summary>
    /// DefaultValues is applied first, so the AB_test_users value used in the roll below is the
    /// downloaded one; enrolment is handled after that.
    /// </summary>
    private void ReadyJson(string json)
    {
        Debug.Log("【JsonMgr】Read");
        JObject jObject = (JObject) JsonConvert.DeserializeObject(json);
        if (jObject == null)
        {
            Debug.LogError("JObject is null!");
        }

        JToken jTokDefaultValue = jObject["DefaultValues"];
        if (jTokDefaultValue == null)
        {
            Debug.LogError("jTokDefaultValue is null!");
            return;
        }

        SaveJToken(jTokDefaultValue);

        // A user excluded earlier keeps only the DefaultValues values and is never rolled again.
        if (JoinABName == "Null")
            return;
        if (JoinABName == "")
        {
            // With integer bounds Random.Range excludes the maximum, so value runs from 1 to 100.
            // With AB_test_users at 30, rolls of 1 to 30 go on to join and rolls of 31 to 100
            // store "Null".
            var value = Random.Range(0, 100) + 1;

            if (CurJsonInfo.AB_test_users < value)
            {
                JoinABName = "Null";
                Debug.Log("【JsonMgr】can't Join ABT");
                return;
            }
        }

        JToken jTokABtests = jObject["ABtests"];

        if (jTokABtests != null)
        {
            List<JToken> canJoinABs = new List<JToken>();
            // Each child of ABtests is a property whose Path looks like ABtests.PanelA. If the
            // stored name matches one, that test's values are applied and the method stops.
            foreach (JToken jToken in jTokABtests)
            {
                if (jToken.Path == JoinABName)
                {
                    SaveABTValue(jToken.First);
                    return;
                }

                canJoinABs.Add(jToken);
            }

            // A new test is chosen only when no name is stored. A stored name that no longer
            // appears under ABtests gets no test values, and it stays stored.
            if (canJoinABs.Count > 0 && JoinABName == "")
            {
                var jTokABTest = RandomAB(canJoinABs);
                // When RandomAB finds no weighted test, JoinABName stays empty, so a later run
                // rolls and chooses again.
                if (jTokABTest == null)
                    return;
                JoinABName = jTokABTest.Path;
                // panelName is the test name without its ABtests. prefix, and it is sent to both
                // analytics calls.
                var panelName = jTokABTest.Path.Replace("ABtests.", "");
                Singleton<GameAnalytics>.Instance.Log_Event("JoinPanel", panelName, "Panel");
                Singleton<GameAnalytics>.Instance.Log_UM_Event("JoinPanel", panelName, "Panel");
                Debug.LogFormat("【JoinPanel_" + JoinABName + "_Panel】");
                SaveABTValue(jTokABTest.First);
            }
        }
        else
        {
            Debug.LogWarning("JToken is null!");
        }
    }

    /// <summary>
    /// Each child is a property whose Path looks like DefaultValues.ultra_cost and whose First is
    /// its value. That value becomes invariant text for CoverData, so JSON true arrives as "True",
    /// which bool.TryParse accepts.
    /// </summary>
    private void SaveJToken(JToken jToken)
    {
        if (jToken == null)
        {
            Debug.LogError("jToken is null!");
            return;
        }

        foreach (JToken value in jToken)
        {
            var path = value.Path;

            var curValue = System.Convert.ToString(value.First, CultureInfo.InvariantCulture);

            CoverData(path, curValue);
        }
    }

    /// <summary>
    /// jToken is one test's object, for example at ABtests.PanelA. Replacing that prefix turns
    /// ABtests.PanelA.ultra_cost into DefaultValues.ultra_cost, so the test values overwrite the
    /// defaults just applied and are saved the same way.
    /// </summary>
    private void SaveABTValue(JToken jToken)
    {
        foreach (JToken value in jToken)
        {
            var path = value.Path.Replace(jToken.Path, "DefaultValues");
            var curValue = System.Convert.ToString(value.First, CultureInfo.InvariantCulture);
            CoverData(path, curValue);
        }
    }

    /// <summary>
    /// Only tests that carry panel_size take part, each weighted by that integer. The loop walks
    /// the running sums and returns the first test whose sum exceeds the roll: weights 20 and 80
    /// give sums 20 and 100, so rolls 0 to 19 pick the first and 20 to 99 the second. An empty
    /// weight list returns null.
    /// </summary>
    private JToken RandomAB(List<JToken> list)
    {
        int totalRate = 0;
        List<JToken> lst = new List<JToken>();
        List<int> rateLst = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            var jToken = list[i].First[PANEL_SIZE];
            if (jToken != null)
            {
                int rate = (int) jToken;
                lst.Add(list[i]);
                rateLst.Add(rate);
                totalRate += rate;
            }
        }

        // The upper bound is exclusive, so randomRate runs from 0 to totalRate - 1; with
        // weights 50 and 50, 0 to 49 picks the first, and a test of weight 0 is never picked.
        int randomRate = Random.Range(0, totalRate);

        JToken ret = null;
        int curRate = 0;
        for (int i = 0; i < rateLst.Count; i++)
        {
            curRate += rateLst[i];
            if (randomRate >= curRate)
            {
                ret = null;
            }
            else
            {
                ret = lst[i];
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Each call counts one attempt and starts a new request coroutine; DownLoadUrlFail calls this
    /// again to retry.
    /// </summary>
    private void DownLoadJsonUrl()
    {
        curRetry++;
        CoDelegator.Coroutine(Download(JSON_URL, DownLoadUrlSuccess, DownLoadUrlFail));
    }

    /// <summary>
    /// The coroutine reports through failHandle when the request ends with an error and through
    /// successHandle otherwise. The using declaration disposes the request when the coroutine ends.
    /// </summary>
    private IEnumerator Download(string url, System.Action<UnityWebRequest> successHandle, System.Action failHandle)
    {
        using var www = UnityWebRequest.Get(url);
        Debug.Log("【JsonMgr】Download Start :" + url);
        yield return www.SendWebRequest();
        while (!www.isDone)
        {
            if (www.error != null)
            {
                Debug.Log("【JsonMgr】Failed not Done" + url);
                failHandle();
                yield break;
            }

            yield return null;
        }

        yield return www;

        if (www.error != null)
        {
            Debug.Log("【JsonMgr】Failed Done" + url);
            failHandle();
            yield break;
        }

        successHandle(www);
    }

    /// <summary>
    /// After OUT_TIME seconds this marks the load as timed out and finishes it, so JsonFinish is
    /// sent within five seconds even when every download attempt fails.
    /// </summary>
    private IEnumerator OutTimeDelay()
    {
        yield return new WaitForSeconds(OUT_TIME);
        isOutTime = true;
        FinishReadJson();
    }
    
    /// <summary>
    /// An empty body returns without finishing or retrying, which leaves the timer to send
    /// JsonFinish. Once the timer has fired, the text goes to ReadyJsonTimeOut, which leaves
    /// CurJsonInfo as it was seeded.
    /// </summary>
    private void DownLoadUrlSuccess(UnityWebRequest www)
    {
        if (string.IsNullOrEmpty(www.downloadHandler.text))
        {
            Debug.LogWarning("【JsonMgr】url is null");
            return;
        }
        Debug.Log(string.Format("【JsonMgr】download url Successed,out time: {0}", isOutTime));
        if (!isOutTime)
        {
            ReadyJson(www.downloadHandler.text);
        }
        else
        {
            ReadyJsonTimeOut(www.downloadHandler.text);
        }
        FinishReadJson();
    }

    /// <summary>
    /// Once the attempts run out nothing more happens here, and JsonFinish then comes from
    /// OutTimeDelay.
    /// </summary>
    private void DownLoadUrlFail()
    {
        if (curRetry <= TOTAL_RETRY)
        {
            DownLoadJsonUrl();
        }
    }

    private const float OUT_TIME = 5f;
    #endregion

    private void ReadyJsonTimeOut(string json)
    {
    }

    private bool FinishRead = false;

    /// <summary>
    /// FinishRead lets this run once: whichever of a successful download or the timer comes first
    /// sends JsonFinish, and the later one returns here.
    /// </summary>
    private void FinishReadJson()
    {
        if (FinishRead)
            return;
        FinishRead = true;
        Debug.Log(isOutTime ? "【JsonMgr】OutTime" : "【JsonMgr】JsonFinishRead!");
        Send.SendMsg(SendType.JsonFinish);
    }
}
