// Stand-in for the server side of the native ad and red-packet SDK (com.dorbero.android.xsbusi):
// the small state the three SDK classes share, and the answers they send back to the game. The balance,
// the WeChat binding, the withdrawal options and records outlive a restart, as on the SDK's server: they are
// kept in sdk.json beside the prefs (Application.persistentDataPath), read at the first call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.dorbero.android.xsbusi
{
    internal static class SdkState
    {
        public const int BeansPerYuan = 1000;   // withdrawal amounts are in yuan, the balance in beans
        public const int KindLimit = 50;        // red packets (and lap/tap rewards) per kind in one run
        const int RecordPage = 10;

        public static int Beans;
        public static bool WxBound;
        static int packetSeq, recordSeq;
        static bool redotShown;

        /// <summary>Red packets handed out and not yet taken or closed, by configId.</summary>
        static readonly Dictionary<string, JObject> packets = new Dictionary<string, JObject>();
        static readonly Dictionary<string, int> given = new Dictionary<string, int>();

        /// <summary>Cool-down in seconds per kind, as the CD getters answer it.</summary>
        public static readonly Dictionary<string, long> Cooldown = new Dictionary<string, long>
        {
            { "airdrop", 40 }, { "upleft", 90 }, { "upright", 90 }, { "dragon", 120 }, { "float", 30 },
        };

        /// <summary>Withdrawal options: id, amount in yuan, type (1 = first withdrawal only), uses left.</summary>
        public static readonly List<JObject> Withdrawals = new List<JObject>
        {
            Withdrawal(1, 0.3, 1, 1), Withdrawal(2, 1, 0, 3), Withdrawal(3, 5, 0, 5), Withdrawal(4, 20, 0, 10),
        };
        public static readonly List<JObject> Records = new List<JObject>();

        static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "sdk.json");

        static SdkState()
        {
            if (!File.Exists(FilePath)) return;
            var saved = JObject.Parse(File.ReadAllText(FilePath));
            Beans = (int)saved["beans"];
            WxBound = (bool)saved["wxBound"];
            Withdrawals.Clear();
            Withdrawals.AddRange(saved["withdrawals"].Children<JObject>());
            Records.AddRange(saved["records"].Children<JObject>());
            recordSeq = Records.Count;   // records are numbered from 1 and never dropped
        }

        /// <summary>Writes the lasting state to sdk.json.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, new JObject
            {
                ["beans"] = Beans, ["wxBound"] = WxBound, ["withdrawals"] = new JArray(Withdrawals), ["records"] = new JArray(Records),
            }.ToString());
        }

        static JObject Withdrawal(int id, double yuan, int type, int residue) =>
            new JObject { ["id"] = id, ["balance"] = yuan, ["type"] = type, ["residue"] = residue, ["daysUp"] = 0 };

        public static int Cost(JObject w) => (int)Math.Round((double)w["balance"] * BeansPerYuan);

        /// <summary>Counts one more reward of a kind; false once the kind's limit is reached.</summary>
        public static bool Take(string kind)
        {
            given.TryGetValue(kind, out var n);
            if (n >= KindLimit) return false;
            given[kind] = n + 1;
            return true;
        }

        /// <summary>A new red packet of reward id rid (value grows with bonus, e.g. the level), or null past the limit.</summary>
        public static JObject NewPacket(int rid, int bonus = 0)
        {
            if (!Take("rp" + rid)) return null;
            int value = 20 + 10 * rid + bonus;
            var p = new JObject
            {
                ["configId"] = "rp" + rid + "-" + (++packetSeq), ["value"] = value, ["videovalue"] = value * 3,
                ["sourceId"] = rid, ["type"] = 0, ["rid"] = rid, ["closeable"] = true, ["doublevalue"] = 3.0,
            };
            packets[(string)p["configId"]] = p;
            return p;
        }

        public static JObject FindPacket(string configId) => configId != null && packets.TryGetValue(configId, out var p) ? p : null;
        public static void DropPacket(string configId) { if (configId != null) packets.Remove(configId); }

        /// <summary>Adds (or takes) beans and tells the game, then the red dot if it changed.</summary>
        public static void Pay(int amount)
        {
            Beans += amount;
            Save();
            Answer("beans_add_sync", new JObject { ["addAmount"] = amount, ["userAmount"] = Beans });
            if (RedotShow() != redotShown)
            {
                redotShown = !redotShown;
                Answer("withdraw_redot", new JObject { ["show"] = redotShown });
            }
        }

        /// <summary>The red dot shows while the balance covers a withdrawal that has uses left.</summary>
        public static bool RedotShow() => Withdrawals.Any(w => (int)w["residue"] > 0 && Cost(w) <= Beans);

        public static string Yuan(double v) => v.ToString("0.00", CultureInfo.InvariantCulture);

        public static void AddRecord(JObject w)
        {
            Records.Insert(0, new JObject
            {
                ["id"] = ++recordSeq, ["date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                ["amount"] = w["balance"], ["status"] = 1, ["msg"] = "Paid", ["info"] = WxBound ? "WeChat" : "account",
            });
        }

        public static string RecordPageJson(int page) =>
            new JArray(Records.Skip(Math.Max(page, 0) * RecordPage).Take(RecordPage)).ToString(Formatting.None);

        /// <summary>Sends {"action":action,"jsonData":data} to HWManager.callback (XSSdkCallback).</summary>
        public static void Answer(string action, JToken data)
        {
            var envelope = new JObject { ["action"] = action, ["jsonData"] = data };
            com.unity3d.player.UnityPlayer.UnitySendMessage("HWManager", "callback", envelope.ToString(Formatting.None));
        }
    }
}
