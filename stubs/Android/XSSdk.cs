// Stand-in for the native class com.dorbero.android.xsbusi.XSSdk (user info, analytics events,
// native pages): events are logged, opening a native page is recorded.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.dorbero.android.xsbusi
{
    public static class XSSdk
    {
        /// <summary>{userId, deviceid, wx_uname, wx_uavatar}; the WeChat name only once bound.</summary>
        public static string bindUserInfo(string userId) => new JObject
        {
            ["userId"] = userId, ["deviceid"] = Environment.MachineName,
            ["wx_uname"] = SdkState.WxBound ? "WeChat user " + userId : "", ["wx_uavatar"] = "",
        }.ToString(Newtonsoft.Json.Formatting.None);

        public static void onEvent(string id) => Debug.Log("[XSSdk] event " + id);
        public static void onEvent(string id, string json) => Debug.Log("[XSSdk] event " + id + " " + json);

        /// <summary>Opens a native page (the daily bonus page): recorded, as this machine has none.</summary>
        public static void startLocalPage(string page) => Host.Record("startLocalPage " + page);
    }
}
