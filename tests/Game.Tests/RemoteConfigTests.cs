using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>J2: the remote config (JsonMgr) downloaded at start, its cache and the A/B assignment.</summary>
public class RemoteConfigTests
{
    const string Url = "https://config.example/IdleRacingCar/raw/master/ABTest";

    static JsonInfo Config => Singleton<JsonMgr>.Instance.CurJsonInfo;

    [Fact]
    public void DownloadedConfigOverridesDefaultsAndIsCachedForTheNextStart()
    {
        var dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(RemoteConfigTests), nameof(DownloadBody), dir);
        Sandbox.Run(typeof(RemoteConfigTests), nameof(OfflineBody), dir);
    }

    static void DownloadBody()
    {
        Assert.False(new JsonInfo().order_enable);
        Play.Start();
        // The served DefaultValues switch orders and signing on and let every first-time player into a test.
        Assert.True(Config.order_enable);
        Assert.True(Config.sign_enable);
        Assert.Equal(100f, Config.AB_test_users);
        Assert.Equal("True", LocalSave.GetString("JSON_SAVE_KEY_DefaultValues.order_enable"));
        Assert.Empty(Host.Errors);
        Host.Quit();
    }

    static void OfflineBody()
    {
        // No mapping: the request goes to the real server and fails, as on a machine without network.
        Environment.SetEnvironmentVariable("GAME_URL_MAP", null);
        LocalSave.SetString("JSON_SAVE_KEY_DefaultValues.world_cost_multiplier", "0.5");   // as an A/B test cached it
        Play.Start(6f);
        Assert.Equal(0.5f, Config.world_cost_multiplier);
        Assert.True(Config.order_enable);
        Assert.True(Config.sign_enable);
        Assert.Equal(100f, Config.AB_test_users);
        // The joined test's overrides were cached under the same keys, so they hold offline too.
        if (LocalSave.GetString("JoinABName") == "ABtests.panel_a") Assert.Equal(150f, Config.interstitials_time);
        else Assert.Equal(45f, Config.station_money_frequency);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FirstTimePlayerJoinsATestByPanelSizeOrIsLeftOutByABTestUsers()
    {
        Sandbox.Run(typeof(RemoteConfigTests), nameof(JoinBody));
        Sandbox.Run(typeof(RemoteConfigTests), nameof(LeftOutBody));
    }

    static void JoinBody()
    {
        Play.Start();
        // AB_test_users 100 lets everyone in; panel_size 50/50 picks panel_a or panel_b, whose values override the defaults.
        string joined = LocalSave.GetString("JoinABName");
        Assert.Contains(joined, new[] { "ABtests.panel_a", "ABtests.panel_b" });
        bool a = joined == "ABtests.panel_a";
        Assert.Equal(a ? 150f : 90f, Config.interstitials_time);
        Assert.Equal(a ? 0.25f : 0.2f, Config.free_fly_multiplier);
        Assert.Equal(a ? 60f : 45f, Config.station_money_frequency);
        Assert.Equal(a ? 1f : 1.5f, Config.order_reward_multiplier);
    }

    static void LeftOutBody()
    {
        // A config with AB_test_users 0: every roll (1..100) is above it.
        Environment.SetEnvironmentVariable("GAME_URL_MAP", Url + "=file://" + Path.Combine(Here(), "RemoteConfigLeftOut.json"));
        Play.Start();
        Assert.Equal("Null", LocalSave.GetString("JoinABName"));
        Assert.True(Config.order_enable);
        Assert.Equal(120f, Config.interstitials_time);
    }

    [Fact]
    public void DecimalsReadTheSameInACommaLocale()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Sandbox.Run(typeof(RemoteConfigTests), nameof(CommaLocaleBody)); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    static void CommaLocaleBody()
    {
        // Served as text or as a number, a fraction stays that fraction.
        Serve("{'DefaultValues': {'world_cost_multiplier': '0.5', 'free_fly_multiplier': 0.25}}");
        Play.Start();
        Assert.Equal(0.5f, Config.world_cost_multiplier);
        Assert.Equal(0.25f, Config.free_fly_multiplier);
    }

    static void Serve(string json)
    {
        string file = Path.Combine(Sandbox.NewDataPath(), "config.json");
        File.WriteAllText(file, json);
        Environment.SetEnvironmentVariable("GAME_URL_MAP", Url + "=file://" + file);
    }

    static string Here([CallerFilePath] string file = "") => Path.GetDirectoryName(file);
}
