/*
 * Plain data holders filled by NORTETECMgr.ReadJson, which copies each JSON key onto the public
 * field with the same name.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;

public class HBADConfig
{
    public string ad_id;
    public string ad_type;
    public string ad_source;
}

public class BindUserInfo
{
    public string userId;
    public string deviceid;
    public string wx_uname;
    public string wx_uavatar;
}
