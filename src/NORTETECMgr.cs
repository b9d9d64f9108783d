/*
 * Bridges the game to native Android static methods through AndroidJavaClass, creating one
 * short-lived instance per call, for ads, event reports, red packet configs, cooldowns, balances,
 * announcements and withdrawals. Native code answers in two ways: as synchronous return values, or
 * by later calling the public callback methods here. Those callbacks parse JSON and then either
 * invoke a stored action or broadcast a Send message. Every parse goes through ReadJson, which
 * copies each top-level JSON property onto the public field with the same name by reflection,
 * converting only float, bool, int and string. Init loads the balance, the withdraw configs and
 * the announcements, and requests the withdraw record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class NORTETECMgr : Singleton<NORTETECMgr>
{
    /// <summary>
    /// Native class names; each group of bridge methods below calls into one of these.
    /// </summary>
    private string AD_Class = "com.dorbero.android.xsbusi.XSAdSdk";
    private string Base_Class = "com.dorbero.android.xsbusi.XSSdk";
    private string Save_Class = "com.dorbero.android.xsbusi.Storage";
    private string HB_Class = "com.dorbero.android.xsbusi.XSBusiSdk";

    public static string hbDailyPage = "com.dorbero.android.sdk.DailyBonusActivity";

    /// <summary>
    /// Reward source ids passed to the native config calls; HBDropCtrl uses REWARD_ID_FLOAT.
    /// </summary>
    public static int REWARD_ID_AIRDROP = 1;
    public static int REWARD_ID_UPLEFTER = 2;
    public static int REWARD_ID_UPRIGHTER = 3;
    public static int REWARD_ID_DRAGON = 4;
    public static int REWARD_ID_PROPS = 5;
    public static int REWARD_ID_CLICKUI = 6;
    public static int REWARD_ID_LEVEL = 7;
    public static int REWARD_ID_FLOAT = 8;
    public static int REWARD_ID_CAR = 9;
    public static int REWARD_ID_LUCK = 10;

    public List<HBWithDrawConfig> withDrawList = new List<HBWithDrawConfig>();
    public List<HBWithDrawRecordData> recordList = new List<HBWithDrawRecordData>();
    public List<string> AnnouncementList = new List<string>();

    /// <summary>
    /// Set by ShowAd and invoked by the ad callbacks; a later ShowAd replaces both.
    /// </summary>
    private Action adSuccessAction;
    private Action adFailAction;

    private AndroidJavaObject _ajc;

    /// <summary>
    /// Set by GetHBReward and invoked from HBGetResultCallback before the result code is checked.
    /// </summary>
    private Action<HBGetResult> hbResultAction;

    /// <summary>
    /// Cached native bean balance. curHBCount is a local count that ChangeCurHBCount clamps between
    /// 0 and this total.
    /// </summary>
    int totalHBCount;

    public int curHBCount;
    /// <summary>
    /// 放量回调  (弃用)
    /// </summary>
    /// <param name="json"></param>
    public void ADCallback(string action, string json)  //播放事件统一回调
    {
        HBADConfig hbad = new HBADConfig();
        ReadJson(hbad, json);
        // Only the action string picks the outcome. ad_play does nothing, ad_over runs the success
        // action, both ad_error and ad_cd run the fail action, and any other string is ignored.
        switch (action)
        {
            case "ad_play":
                break;
            case "ad_over":
                ADPlaySuccess();
                break;
            case "ad_error":
                ADPlayFail();
                break;
            case "ad_cd":
                ADPlayFail();
                break;
        }
    }

    #region 广告

    /// <summary>
    /// 放量广告播放 (弃用)
    /// </summary>
    /// <param name="adId"></param>
    public void ShowAd(string adId, Action _successAction, Action _failAction = null)
    {
        adSuccessAction = _successAction;
        adFailAction = _failAction;
        // Builds single-quoted JSON text; an id of 12 gives
        // {'ad_id':'12','ad_type':'reward_video','ad_source':'12'}.
        var data = $"'ad_id':'{adId}','ad_type':'reward_video','ad_source':'{adId}'";
        data = "{" + data + "}";
        using AndroidJavaClass jo = new AndroidJavaClass(AD_Class);
        // The using declaration disposes the Java class reference when the method returns; every
        // bridge method below follows this pattern.
        if (jo != null)
            jo.CallStatic("showAd", data);
        // Reports ShowAD after the native call, with the id as the source, such as
        // {'source':'12'}.
        SendEvent("ShowAD", "{'source':'" + adId + "'}");
    }

    public void ADPlaySuccess()
    {

        // The null-conditional invoke does nothing when ShowAd was given no action.
        adSuccessAction?.Invoke();
    }

    public void ADPlayFail()
    {
        adFailAction?.Invoke();
    }

    /// <summary>
    /// 横幅广告展示 (弃用)
    /// </summary>
    public void ShowBanner(int source, int mode)
    {
        // The event is sent before the window-show call, and source and mode are passed on
        // unchanged.
        SendEvent("ShowBanner", "{'source':'" + source + "'}");
        using AndroidJavaClass jo = new AndroidJavaClass(AD_Class);
        if (jo != null) jo.CallStatic("onGameWindowShow", source, mode);
    }

    public void HideBanner(int source, int mode)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(AD_Class);
        if (jo != null) jo.CallStatic("onGameWindowClose", source, mode);
    }

    /// <summary>
    /// 发放奖励 (弃用)
    /// </summary>
    /// <param name="rewardID"></param>
    /// <param name="eventStr"></param>
    public void SendReward(int rewardID, string eventStr)
    {
        // The reward id goes into the source field, so 8 gives {'source':'8'}.
        var addData = "{'source':'" + rewardID + "'}";
        SendEvent(eventStr, addData);
    }

    #endregion

    #region 小组件

    public BindUserInfo BindUserInfo(string userId)
    {
        // The fields stay null when the native reply is empty, because ReadJson returns early.
        BindUserInfo bindUserInfo = new BindUserInfo();
        string json = GetUserInfoJson(userId);
        ReadJson(bindUserInfo, json);
        return bindUserInfo;
    }

    /// <summary>
    /// 绑定用户信息 (弃用)
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    private string GetUserInfoJson(string userId)
    {
        string json = "";
        using AndroidJavaClass jo = new AndroidJavaClass(Base_Class);
        if (jo != null) json = jo.CallStatic<string>("bindUserInfo", userId);
        return json;
    }

    /// <summary>
    /// 上报事件 (弃用)
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="jsonData"></param>
    public void SendEvent(string eventId, string jsonData = "")
    {
        using AndroidJavaClass jo = new AndroidJavaClass(Base_Class);
        if (jo != null)
        {
            // Uses the one-argument native overload when there is no data, so an empty payload is
            // never sent.
            if (string.IsNullOrEmpty(jsonData)) jo.CallStatic("onEvent", eventId);
            else jo.CallStatic("onEvent", eventId, jsonData);
        }
    }

    /// <summary>
    /// 进入小组件页面 (弃用)
    /// </summary>
    /// <param name="pageName"></param>
    public void StartLocalPage(string pageName)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(Base_Class);
        if (jo != null) jo.CallStatic("startLocalPage", pageName);
    }
    #endregion

    #region 红包雨

    public void Init()
    {
        // The balance is read first so curHBCount starts equal to the total. The withdraw record
        // arrives later through WithDraw_Record.
        totalHBCount = GetBeansAmount();
        curHBCount = totalHBCount;
        GetWithDrawConfigList();
        GetWithdrawRecord();
        RefreshAnnouncement();
        InitMsg();
    }

    public void Clear()
    {
        ClearMsg();
    }

    void InitMsg()
    {

    }

    void ClearMsg()
    {

    }

    public void ChangeCurHBCount(int value)
    {
        // Rereads the native total, applies the delta, then clamps. With a total of 100 and a
        // current count of 90, a value of 20 gives 110, clamped to 100; a value of -95 gives 0.
        // Listeners are notified even when nothing changed.
        totalHBCount = GetBeansAmount();
        curHBCount += value;
        curHBCount = Mathf.Clamp(curHBCount, 0, totalHBCount);
        Send.SendMsg(SendType.HBBeansChange);
    }

    /// <summary>
    /// 上报等级 (弃用)
    /// </summary>
    /// <param name="level"></param>
    public void reportLevel(int level)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null) jo.CallStatic("reportLevel", level);
    }

    //红包总额变化 签名校验通过的回调
    public void HBBeansAddCallback(string json)  
    {
        // The parsed change only feeds ReadJson's log; the effect here is refreshing the total
        // from native, and curHBCount is left as it is.
        HBChange hbChange = new HBChange();
        ReadJson(hbChange, json);

        totalHBCount = GetBeansAmount();
    }

    //红包放量之后的回调
    public void HBGetResultCallback(string json)   
    {
        HBGetResult getResult = new HBGetResult();
        ReadJson(getResult, json);
        // The stored action runs before the code check, so it also sees failures. Code 0 reports
        // success to HBMgr, and any other code shows msg as a tip.
        hbResultAction?.Invoke(getResult);
        if (getResult.code == 0)
        {
            SingletonMonoBehavior<HBMgr>.Instance.GetHBResult(true);
        }
        else
        {
            BaseWindowWrapper<MsgTipWindow>.Instance.ShowTip(getResult.msg);
        }
    }

    public void LvRewardCallback(string json)
    {
        // An empty payload means there is no level reward, and nothing is shown.
        if (string.IsNullOrEmpty(json))
            return;
        HBConfig config = new HBConfig();
        ReadJson(config, json);
        SingletonMonoBehavior<HBMgr>.Instance.ShowTouchHB(config);
    }

    /// <summary>
    /// 红包提现
    /// </summary>
    /// <param name="json"></param>
    public void WithDraw(string json)    //提现回调
    {
        HBWithDrawResult result = new HBWithDrawResult();
        ReadJson(result, json);
        // The order matters for listeners. Configs are reloaded before HBWithDraw is broadcast,
        // then the record is requested again and the local count is reset to the new total.
        GetWithDrawConfigList();
        Send.SendMsg(SendType.HBWithDraw, result);
        GetWithdrawRecord(); //提现完刷新记录
        totalHBCount = GetBeansAmount();
        curHBCount = totalHBCount;//红包雨的数量也随之更新
        // With curHBCount already equal to the total, a zero delta only rereads the total and
        // broadcasts HBBeansChange.
        ChangeCurHBCount(0);
    }

    public void WithDraw_Record(string _json)   
    {
        // The list is emptied before parsing, so an empty data field leaves no records, and
        // listeners still receive HBWithDrawRecord.
        recordList.Clear();
        Debug.Log("【WithDrawRecord】:" + _json);
        HBWithDrawRecord _data = new HBWithDrawRecord();
        ReadJson(_data, _json);
        if (!string.IsNullOrEmpty(_data.data))
        {
            // data holds a JSON array as a string, and each element is parsed into its own record
            // object.
            var arrayData = JsonConvert.DeserializeObject(_data.data) as JArray;
            foreach (var jsonInfo in arrayData)
            {
                HBWithDrawRecordData _dataInfo = new HBWithDrawRecordData();
                string jsonInfoStr = jsonInfo.ToString();
                ReadJson(_dataInfo, jsonInfoStr);
                recordList.Add(_dataInfo);
            }
        }
        Send.SendMsg(SendType.HBWithDrawRecord);
    }

    public void WXBindCallBack(string _json)
    {
        WXBindInfo _bindInfo = new WXBindInfo();
        // code defaults to 1, so a payload without a code field, or an empty payload, is broadcast
        // with code 1.
        _bindInfo.code = 1;
        ReadJson(_bindInfo, _json);
        Send.SendMsg(SendType.WXBindMsg,_bindInfo);
    }

    public void Totast(string _json)
    {
        ToastMsg _msg = new ToastMsg();
        ReadJson(_msg, _json);
        BaseWindowWrapper<MsgTipWindow>.Instance.ShowTip(_msg.msg);
    }

    /// <summary>
    /// 获取当前红包币总额  (true)
    /// </summary>
    /// <returns></returns>
    public int GetBeansAmount()
    {
        int value = 0;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null) value = jo.CallStatic<int>("getBeansAmount");
        return value;
    }
    #endregion

    #region  红包

    public HBConfig GetHBConfig(int rewardID)
    {
        // A blank native reply leaves configId unset, which callers such as HBDropCtrl treat as no
        // packet available.
        HBConfig hBConfig = new HBConfig();
        string hbconfig = GetHBConfigJson(rewardID);
        Debug.Log("【HBConfig】 : " + hbconfig);
        ReadJson(hBConfig, hbconfig);
        return hBConfig;
    }

    /// <summary>
    /// 获取红包数据 (弃用)  部分红包不再用这个获取数据 直接服务器推送
    /// </summary>
    /// <param name="rewardID"></param>
    /// <returns></returns>
    private string GetHBConfigJson(int rewardID)
    {
        string json = "";
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            json = jo.CallStatic<string>("getRedPacketRewardConfig", rewardID);
        return json;
    }

    /// <summary>
    /// 放量广告播放及后台校验红包币  (弃用)
    /// </summary>
    /// <param name="configId">服务器编号</param>
    /// <param name="action">红包放量之后的回调</param>
    public void GetHBReward(string configId, bool playvideo, Action<HBGetResult> action)
    {
        hbResultAction = action;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            jo.CallStatic("getRedPacketReward", configId, playvideo);
    }

    public void CloseHBWindow(string configId)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            jo.CallStatic("onRedPacketClosed", configId);
    }

    /// <summary>
    ///  获取各种红包冷却时间 (true)
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public long GetHBCD(HBCDType type)
    {
        // 60 is used for any HBCDType missing from the switch; the listed types take the native
        // value.
        long second = 60;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
        {
            switch (type)
            {
                case HBCDType.FlyHB:
                    second = jo.CallStatic<long>("getAirdropRewardCD");
                    break;
                case HBCDType.UpLeft:
                    second = jo.CallStatic<long>("getUpLeftRewardCD");
                    break;
                case HBCDType.UpRight:
                    second = jo.CallStatic<long>("getUpRightRewardCD");
                    break;
                case HBCDType.Dragon:
                    second = jo.CallStatic<long>("getDragonRewardCD");
                    break;
                case HBCDType.DropHB:
                    second = jo.CallStatic<long>("getFloatRewardCD");
                    break;
            }
        }
        return second;
    }

    /// <summary>
    /// 获取过关红包数据 (true)
    /// </summary>
    /// <param name="level"></param>
    public void GetLvRewardConfig(int level)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            jo.CallStatic("getGameLevelRewardConfig", level);
    }

    public int GetCircleReward(int mapId)
    {
        int val = 0;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        // Passes the map id through and returns the native integer; GetClickReward works the same
        // way.
        if (jo != null) val = jo.CallStatic<int>("onCircleReward", mapId);
        return val;
    }

    public int GetClickReward(int mapId)
    {
        int val = 0;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null) val = jo.CallStatic<int>("getClickReward", mapId);
        return val;
    }


    #endregion

    #region 红包提现
    /// <summary>
    /// 公告 (true)
    /// </summary>
    public void RefreshAnnouncement()
    {
        AnnouncementList.Clear();
        // Strips brackets and single quotes instead of parsing JSON, so ['a','b'] becomes the
        // entries a and b, and [] yields no entries.
        string str = GetAnnouncement();
        str = str.Replace("[", "");
        str = str.Replace("]", "");
        if (!string.IsNullOrEmpty(str))
        {
            string[] notices = str.Split(',');
            foreach (var item in notices)
            {
                AnnouncementList.Add(item.Replace("'", ""));
            }
        }
    }

    public string GetAnnouncement()
    {
        string json = "";
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            json = jo.CallStatic<string>("getAnnouncement");
        return json;
    }

    public bool IsWXBind()
    {
        bool isBindWX = false;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            isBindWX = jo.CallStatic<bool>("isWXBind");
        return isBindWX;
    }

    public void WXBind()
    {
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            jo.CallStatic("wxBind");
    }

    public void WithDraw(int id)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            jo.CallStatic("withdraw", id);
    }

    public void GetWithDrawConfigList(bool refreshList=true)
    {
        // With refreshList false, the config is still fetched and parsed, but the list is neither
        // cleared nor filled.
        if(refreshList)
            withDrawList.Clear();
        string json = GetWithDrawConfig();
        Debug.Log("【WithDrawConfigJson】:" + json);
        if (!string.IsNullOrEmpty(json))
        {
            NewHBWithDrawConfig _info = new NewHBWithDrawConfig();
            ReadJson(_info, json);
            if (refreshList&&!string.IsNullOrEmpty(_info.withdrawConfigs))
            {
                // withdrawConfigs is a JSON array held as a string, parsed element by element like
                // the record list.
                var arrayData = JsonConvert.DeserializeObject(_info.withdrawConfigs) as JArray;
                foreach (var jsonInfo in arrayData)
                {
                    HBWithDrawConfig jsonInfoData = new HBWithDrawConfig();
                    string jsonInfoStr = jsonInfo.ToString();
                    ReadJson(jsonInfoData, jsonInfoStr);
                    withDrawList.Add(jsonInfoData);
                }
            }
        }
    }

    /// <summary>
    /// 配置 (弃用)
    /// </summary>
    /// <returns></returns>
    private string GetWithDrawConfig()
    {
        string json = "";
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            json = jo.CallStatic<string>("getNewWithdrawConfig");
        return json;
    }

    public void GetWithdrawRecord()
    {
        // Always requests page 0; the result comes back through WithDraw_Record.
        int page = 0;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            jo.CallStatic("getWithdrawRecord", page);
    }

    public bool IsWithdrawRedotShow()
    {
        bool isShowRedot = false;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null)
            isShowRedot = jo.CallStatic<bool>("isWithdrawRedotShow");
        return isShowRedot;
    }

    #endregion

    #region 浮动红包

    /// <summary>
    /// 浮动红包打开红包 (弃用)
    /// </summary>
    /// <param name="configId"></param>
    public void OnRedPacketOpen(string configId)
    {
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null) jo.CallStatic("onRedPacketOpen", configId);
    }

    /// <summary>
    /// 是否显示红包入口 (true)
    /// </summary>
    /// <returns></returns>
    public bool IsBonusShow()
    {
        var value = false;
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null) value = jo.CallStatic<bool>("isBonusShow");
        return value;
    }

    /// <summary>
    /// 获取红包可兑换额度 (true)
    /// </summary>
    /// <returns></returns>
    public string GetBonusAmount()
    {
        var value = "";
        using AndroidJavaClass jo = new AndroidJavaClass(HB_Class);
        if (jo != null) value = jo.CallStatic<string>("getBonusAmount");
        return value;
    }

    #endregion

    /// <summary>
    /// Reads only top-level properties and passes each value as text, so nested arrays reach string
    /// fields as JSON text; the record and config lists rely on this.
    /// </summary>
    public void ReadJson(object obj, string jsonStr)
    {
        if (string.IsNullOrEmpty(jsonStr))
            return;
        Debug.Log("【ReadJson】:" + jsonStr);
        // A root that is not an object, such as an array, yields null and sets nothing.
        var o = JsonConvert.DeserializeObject(jsonStr) as JObject;
        if (o != null)
        {
            foreach (var jToken in (IEnumerable<JToken>)o)
            {
                SetData(obj, jToken.Path, jToken.First.ToString());
            }
        }
    }
    void SetData(object obj, string key, string value)
    {
        // Matches public fields by their exact, case-sensitive name; an unmatched key logs a
        // warning and is skipped.
        System.Reflection.FieldInfo field = obj.GetType().GetField(key);
        if (field == null)
        {
            UnityEngine.Debug.LogWarning("Can't find key: " + key);
            return;
        }
        Type type = field.FieldType;

        // A failed parse for float, bool or int keeps the field's current value and logs nothing,
        // so "abc" into an int field changes nothing. Any other field type, including long, logs
        // an error instead.
        if (type == typeof(float))
        {
            float fv = 0;
            if (float.TryParse(value, out fv))
            {
                field.SetValue(obj, fv);
                return;
            }
        }
        else if (type == typeof(bool))
        {
            bool bv = false;
            if (bool.TryParse(value, out bv))
            {
                field.SetValue(obj, bv);
                return;
            }
        }
        else if (type == typeof(int))
        {
            int iv = 0;
            if (int.TryParse(value, out iv))
            {
                field.SetValue(obj, iv);
                return;
            }
        }
        else if (type == typeof(string))
        {
            // Strings are stored as given, so a JSON null arrives as an empty string rather than
            // null.
            field.SetValue(obj, value);
            return;
        }
        else
        {
            UnityEngine.Debug.LogErrorFormat("Cover fail key:{0}, type:{1}, value:{2}", key, type, value);
        }
    }
}
