// Stand-in for the native class com.dorbero.android.xsbusi.XSBusiSdk (red packets, beans balance,
// withdrawal, WeChat binding): the static methods NORTETECMgr calls, working on SdkState.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.dorbero.android.xsbusi
{
    public static class XSBusiSdk
    {
        public static int getBeansAmount() => SdkState.Beans;

        /// <summary>A new packet of this reward id as HBConfig JSON; an empty config once the kind's limit is reached.</summary>
        public static string getRedPacketRewardConfig(int rewardId) =>
            (SdkState.NewPacket(rewardId) ?? new JObject { ["configId"] = "", ["value"] = 0, ["sourceId"] = rewardId, ["rid"] = rewardId })
            .ToString(Newtonsoft.Json.Formatting.None);

        /// <summary>Pays the packet (videovalue after a video, else value) once, then answers redpacket_got.</summary>
        public static void getRedPacketReward(string configId, bool playvideo)
        {
            var p = SdkState.FindPacket(configId);
            if (p == null)
            {
                SdkState.Answer("redpacket_got", new JObject
                    { ["code"] = 1, ["configId"] = configId, ["msg"] = "This red packet is no longer available", ["reward"] = 0 });
                return;
            }
            if (playvideo) Host.Record("Ad reward_video for red packet " + configId);
            SdkState.DropPacket(configId);
            int reward = (int)p[playvideo ? "videovalue" : "value"];
            SdkState.Pay(reward);
            SdkState.Answer("redpacket_got", new JObject
                { ["code"] = 0, ["configId"] = configId, ["msg"] = "+" + reward + " beans", ["reward"] = reward });
        }

        /// <summary>A packet closed untaken is gone.</summary>
        public static void onRedPacketClosed(string configId) => SdkState.DropPacket(configId);

        public static void onRedPacketOpen(string configId) => Debug.Log("[XSBusiSdk] opened " + configId);

        public static long getAirdropRewardCD() => SdkState.Cooldown["airdrop"];
        public static long getUpLeftRewardCD() => SdkState.Cooldown["upleft"];
        public static long getUpRightRewardCD() => SdkState.Cooldown["upright"];
        public static long getDragonRewardCD() => SdkState.Cooldown["dragon"];
        public static long getFloatRewardCD() => SdkState.Cooldown["float"];

        /// <summary>Answers level_reward with a LEVEL packet worth more at higher levels, or "" past the limit.</summary>
        public static void getGameLevelRewardConfig(int level)
        {
            SdkState.Answer("level_reward", (JToken)SdkState.NewPacket(7, 5 * level) ?? "");
        }

        /// <summary>Lap reward in beans for world mapId, paid at once; 0 past the limit.</summary>
        public static int onCircleReward(int mapId) => PayKind("circle", 2 * mapId);

        /// <summary>Screen-tap reward in beans for world mapId, paid at once; 0 past the limit.</summary>
        public static int getClickReward(int mapId) => PayKind("click", mapId);

        static int PayKind(string kind, int amount)
        {
            if (amount <= 0 || !SdkState.Take(kind)) return 0;
            SdkState.Pay(amount);
            return amount;
        }

        /// <summary>Notices made of this player's withdrawals, newest first: "['date: withdrew 0.30',...]".</summary>
        public static string getAnnouncement() =>
            "[" + string.Join(",", SdkState.Records.Select(r => "'" + r["date"] + ": withdrew " + SdkState.Yuan((double)r["amount"]) + "'")) + "]";

        public static bool isWXBind() => SdkState.WxBound;

        /// <summary>Binds WeChat (the login is recorded) and answers wxbind; code 1 if already bound.</summary>
        public static void wxBind()
        {
            bool was = SdkState.WxBound;
            if (!was) Host.Record("wxBind");
            SdkState.WxBound = true;
            SdkState.Save();
            SdkState.Answer("wxbind", new JObject { ["code"] = was ? 1 : 0, ["msg"] = was ? "WeChat is already bound" : "WeChat bound" });
        }

        /// <summary>Pays withdrawal option id if it has uses left and the balance covers it; else an error code, message and toast.</summary>
        public static void withdraw(int id)
        {
            var w = SdkState.Withdrawals.FirstOrDefault(x => (int)x["id"] == id);
            int cost = w == null ? 0 : SdkState.Cost(w);
            string msg = w == null ? "Unknown withdrawal " + id
                : (int)w["residue"] <= 0 ? "No more withdrawals of " + SdkState.Yuan((double)w["balance"]) + " left"
                : cost > SdkState.Beans ? "Not enough beans: " + SdkState.Yuan((double)w["balance"]) + " needs " + cost + ", you have " + SdkState.Beans
                : null;
            if (msg != null)
            {
                int code = w == null ? 3 : (int)w["residue"] <= 0 ? 2 : 1;
                SdkState.Answer("withdraw", new JObject { ["code"] = code, ["msg"] = msg, ["refresh"] = false });
                SdkState.Answer("toast", new JObject { ["msg"] = msg });
                return;
            }
            w["residue"] = (int)w["residue"] - 1;
            SdkState.AddRecord(w);
            SdkState.Pay(-cost);
            SdkState.Answer("withdraw", new JObject
                { ["code"] = 0, ["msg"] = "Withdrew " + SdkState.Yuan((double)w["balance"]), ["refresh"] = true });
        }

        /// <summary>{"withdrawConfigs":"[{id,balance,type,residue,daysUp},...]"} (the list as a JSON string).</summary>
        public static string getNewWithdrawConfig() =>
            new JObject { ["withdrawConfigs"] = new JArray(SdkState.Withdrawals).ToString(Newtonsoft.Json.Formatting.None) }
            .ToString(Newtonsoft.Json.Formatting.None);

        /// <summary>Answers withdraw_record with one page (10) of records, newest first, as a JSON string.</summary>
        public static void getWithdrawRecord(int page)
        {
            SdkState.Answer("withdraw_record", new JObject { ["code"] = 0, ["msg"] = "", ["data"] = SdkState.RecordPageJson(page) });
        }

        public static bool isWithdrawRedotShow() => SdkState.RedotShow();

        /// <summary>The daily-bonus entry shows while some withdrawal option has uses left.</summary>
        public static bool isBonusShow() => SdkState.Withdrawals.Any(w => (int)w["residue"] > 0);

        /// <summary>What the balance is worth, in yuan ("0.30").</summary>
        public static string getBonusAmount() => SdkState.Yuan((double)SdkState.Beans / SdkState.BeansPerYuan);

        public static void reportLevel(int level) => Debug.Log("[XSBusiSdk] level " + level);
    }
}
