// Stand-in for the native class com.dorbero.android.xsbusi.XSAdSdk (rewarded video and banner ads):
// the "ad" is recorded and counts as watched at once.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.dorbero.android.xsbusi
{
    public static class XSAdSdk
    {
        /// <summary>While set (only a test sets it), there is no ad to show and showAd answers ad_error.</summary>
        public static bool NoFill;

        /// <summary>json {'ad_id','ad_type','ad_source'}: answers ad_over with those fields, or ad_error if it cannot be read.</summary>
        public static void showAd(string json)
        {
            JObject ad = null;
            try { ad = JObject.Parse(json); } catch (Exception) { }
            var id = (string)ad?["ad_id"];
            if (string.IsNullOrEmpty(id) || NoFill)
            {
                SdkState.Answer("ad_error", new JObject { ["ad_id"] = id ?? "", ["ad_type"] = (string)ad?["ad_type"] ?? "" });
                return;
            }
            Host.Record("Ad " + ad["ad_type"] + " " + id);
            SdkState.Answer("ad_over", new JObject { ["ad_id"] = id, ["ad_type"] = ad["ad_type"], ["ad_source"] = ad["ad_source"] });
        }

        public static void onGameWindowShow(int source, int mode) => Debug.Log("[XSAdSdk] banner shown " + source + "/" + mode);
        public static void onGameWindowClose(int source, int mode) => Debug.Log("[XSAdSdk] banner hidden " + source + "/" + mode);
    }
}
