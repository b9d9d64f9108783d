/*
 * Routes callback messages into the game. callback parses a JSON envelope, reads its action name
 * and jsonData, and passes jsonData as a string to the NORTETECMgr handler for that action. The
 * four ad actions share ADCallback, which also receives the action name. A missing action or
 * jsonData, or an unknown action, is only logged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class XSSdkCallback : MonoBehaviour
{
    //回调后获取action 执行对应方法
    public void callback(string jsonCallbackData)
    {
        Debug.Log("【Callback】 :" + jsonCallbackData);

        var jObject = (JObject)JsonConvert.DeserializeObject(jsonCallbackData);
        JToken action = jObject["action"];
        JToken jsonData = jObject["jsonData"];
        if (action != null)
        {
            // ToString on a string token gives its bare text, so the action name matches the case
            // labels without quotes.
            var actionName = action.ToString();
            if (jsonData != null)
            {
                // An object value becomes its JSON text and a string value its bare text, so the
                // handlers receive a string either way.
                var data = jsonData.ToString();
                switch (actionName)
                {
                    case "beans_add_sync": //红包豆的余额变化
                        Singleton<NORTETECMgr>.Instance.HBBeansAddCallback(data);
                        break;
                    case "redpacket_got":  //获取红包的结果
                        Singleton<NORTETECMgr>.Instance.HBGetResultCallback(data);
                        break;
                    case "withdraw": //提现的返回结果
                        Singleton<NORTETECMgr>.Instance.WithDraw(data);
                        break;
                    case "withdraw_record": //提现记录
                        Singleton<NORTETECMgr>.Instance.WithDraw_Record(data);
                        break;
                    case "level_reward": //关卡奖励
                        Singleton<NORTETECMgr>.Instance.LvRewardCallback(data);
                        break;
                    case "ad_play": //广告播放
                    case "ad_error": //广告播放失败
                    case "ad_over": //广告播放判定成功
                    case "ad_cd": //广告播放判定次数上限
                        Singleton<NORTETECMgr>.Instance.ADCallback(actionName,data);
                        break;
                    case "wxbind": //微信绑定成功回调
                        Singleton<NORTETECMgr>.Instance.WXBindCallBack(data);
                        break;
                    case "toast": //客户端toast
                        Singleton<NORTETECMgr>.Instance.Totast(data);
                        break;
                    case "withdraw_redot": //红点状态变更
                        // HBDotTip is refreshed before HBCheckRedDot is sent, so anything that
                        // handles the message and reads HBDotTip sees the new value.
                        SingletonMonoBehavior<HBMgr>.Instance.RefreshDotTip();
                        Send.SendMsg(SendType.HBCheckRedDot);
                        break;
                    default:
                        Debug.LogError("【Callback】action :"+actionName+" not implemented");
                        break;
                }
            }
            else
            {
                Debug.LogError("【Callback】action "+actionName+" jsonData error");
            }
        }
        else
        {
            Debug.LogError("【Callback】action not found");
        }
    }
}
