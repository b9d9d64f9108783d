/*
 * Checks the settings switches, the rate prompt, the shop window and the tutorial steps by driving
 * the game through Play and Host in a sandbox. Each fact hands a static body to Sandbox.Run. The
 * bodies click UI paths, read page text from Play.Show, and check what Host.Records and
 * Host.Errors collected. Two-run facts pass both runs the same Sandbox.NewDataPath directory, so
 * the second run starts from what the first one saved. Each first run ends with Host.Quit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J28 settings, J29 the rate prompt, J30 the shop and J33 the tutorial.</summary>
public class SettingsTests
{
    /// <summary>
    /// Path prefix for the settings window buttons; button names such as "btnSound" are appended to
    /// it.
    /// </summary>
    const string Settings = "SettingWindow/Root/proxyRoot/SettingRoot/";

    /// <summary>
    /// Read after a restart to check that both switches were kept.
    /// </summary>
    static SettingsMgr Prefs => Singleton<SettingsMgr>.Instance;

    [Fact]
    public void SoundAndVibrationSwitchesAreSavedAndHonoured()
    {
        string dir = Sandbox.NewDataPath();
        // Both runs share dir and run in this order, so StillOff loads what SwitchOff saved;
        // running StillOff alone would find the switches on.
        Sandbox.Run(typeof(SettingsTests), nameof(SwitchOff), dir);
        Sandbox.Run(typeof(SettingsTests), nameof(StillOff), dir);
    }

    static void SwitchOff()
    {
        // Saved before Play.Start so that the launch reads it.
        LocalSave.SetInt("BottomCarData0", 3);
        Play.Start(6f);
        // Recorded while both switches are still on, which makes the empty Host.Records after
        // switching them off meaningful.
        Assert.Contains("Vibrate LightImpact", Host.Records);
        Play.Click("TopPanel/Head/btnSetting");
        Assert.Contains("Sound Click", Host.Records);
        Play.Click(Settings + "btnSound");
        Play.Click(Settings + "btnVibrate");
        string page = Play.Show("SettingWindow");
        Assert.Contains("btnSound/txtDes: Sound: OFF", page);
        Assert.Contains("btnVibrate/txtDes: Vibrate: OFF", page);

        Play.Click(Settings + "btnRate");
        Play.Click(Settings + "btnPrivacy");
        Assert.Contains("OpenURL https://itunes.apple.com/cn/app/id?mt=8", Host.Records);
        Assert.Contains("OpenURL https://studio.example/2019/01/privacy-policy.html", Host.Records);

        // Switched off: no click sound, no vibration on the laps that follow.
        Host.Records.Clear();
        // Records were cleared just above, so the 15 seconds of frames that follow must add no
        // sound or vibration entry at all.
        Play.Click("SettingWindow/Root/CloseRoot/btnSingleClose");
        Host.RunFrames(15f);
        Assert.Empty(Host.Records);
        Assert.Empty(Host.Errors);
        Host.Quit();
    }

    static void StillOff()
    {
        Play.Start();
        // Both are false right after Play.Start, so the values come from the save and not from the
        // clicks of this run.
        Assert.False(Prefs.OpenMusic);
        Assert.False(Prefs.OpenVibrate);
        Play.Click("TopPanel/Head/btnSetting");
        Assert.Contains("btnSound/txtDes: Sound: OFF", Play.Show("SettingWindow"));
        Play.Click(Settings + "btnSound");
        Assert.Contains("btnSound/txtDes: Sound: ON", Play.Show("SettingWindow"));
        // The click that turns sound back on already plays its own click sound, so it is the last
        // record.
        Assert.Equal("Sound Click", Host.Records.Last());
        Assert.Empty(Host.Errors);
    }

    /// <summary>Levels up through the level button and the level-up window (x1).</summary>
    static void LevelUp()
    {
        // Opens the level window, waits a second and then closes it through its close button.
        Play.Click("TopPanel/Head/btnLevel");
        Host.RunFrames(1f);
        Play.Click("CollectWindow/Root/btnClose");
    }

    [Fact]
    public void RateIsAskedOnALevelUpAtMostEveryTwoHours()
    {
        string dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(SettingsTests), nameof(RateClosed), dir);
        Sandbox.Run(typeof(SettingsTests), nameof(RateSure), dir);
    }

    static void RateClosed()
    {
        // Enough experience saved for several levels.
        LocalSave.SetString("Grade_Exp", "100000");
        Play.Start();
        LevelUp();
        Assert.Equal(2, Singleton<GradeMgr>.Instance.CurGrade);
        Assert.Contains("txtDes: Do you like our game?", Play.Show("RateWindow"));
        Play.Click("RateWindow/Root/btnClose");
        Assert.Null(Host.Find("RateWindow"));

        LevelUp();
        Assert.Equal(3, Singleton<GradeMgr>.Instance.CurGrade);
        // The second level-up comes right after the first prompt, inside the two-hour gap, so no
        // window appears and RateCount stays at 1.
        Assert.Null(Host.Find("RateWindow"));
        Assert.Equal(1, Singleton<RateMgr>.Instance.RateCount);
        Assert.DoesNotContain("ShowRate", Host.Records);
        Assert.Empty(Host.Errors);
        Host.Quit();
    }

    static void RateSure()
    {
        // Two hours after the last prompt.
        LocalSave.SetString("LastRateTimeKey", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 7200).ToString());
        Play.Start();
        LevelUp();
        Play.Click("RateWindow/Root/btnSure");
        Assert.Null(Host.Find("RateWindow"));
        Assert.Contains("ShowRate", Host.Records);
        Assert.True(LocalSave.GetBool("HasRating"));
        Assert.Equal(2, Singleton<RateMgr>.Instance.RateCount);
        Assert.Empty(Host.Errors);
    }

    [Fact] public void ShopListsTheOffersAndBuysNothing() => Sandbox.Run(typeof(SettingsTests), nameof(ShopBody));

    static void ShopBody()
    {
        Play.Start();
        // The bottom panel has no shop button, so the window is opened through WindowMgr.
        Assert.Null(Host.Find("BottomPanel/btnPurch"));
        Singleton<WindowMgr>.Instance.OpenWindow<PurchWindow>();
        Host.RunFrames(0.5f);
        string page = Play.Show("PurchWindow");
        foreach (var offer in Singleton<PurchMgr>.Instance.PurchInfoList) Assert.Contains("txtDes: " + offer.GetDisPlay(), page);
        // Three rows end with btnBuy, one for each offer shown.
        Assert.Equal(3, Host.Texts("PurchWindow").Count(l => l.EndsWith("btnBuy")));

        // No billing: a buy changes nothing.
        double diamonds = Singleton<CurrencyMgr>.Instance.SuperGold.TurnToDouble();
        int records = Host.Records.Count;
        // Clicks only the first cloned row's button; the checks after it need the diamonds and the
        // record count unchanged.
        Play.Click("PurchWindow/Root/SR/content/item(Clone)/btnBuy");
        Assert.Equal(diamonds, Singleton<CurrencyMgr>.Instance.SuperGold.TurnToDouble());
        Assert.Equal(records, Host.Records.Count);
        Play.Click("PurchWindow/Root/btnClose");
        Assert.Null(Host.Find("PurchWindow"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TeachStepsComeInOrderAndAreSaved()
    {
        string dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(SettingsTests), nameof(TeachFirstSteps), dir);
        Sandbox.Run(typeof(SettingsTests), nameof(TeachKept), dir);
    }

    static int CarsLevel => Singleton<BottomDataMgr>.Instance.GetDatas(0).carData.DataLevel;

    /// <summary>Taps the Cars tile (the last of the bottom tiles) to buy a Cars level.</summary>
    static void BuyCars()
    {
        var content = Host.Find("BottomPanel/content").transform;
        // Cars is the last child of the bottom content; its onClick is invoked directly and then
        // one frame is run.
        var tile = content.GetChild(content.childCount - 1).GetComponent<Button>();
        Assert.True(tile.enabled);
        tile.onClick.Invoke();
        Host.RunFrames(Host.FrameLength);
    }

    static void TeachFirstSteps()
    {
        Play.Start();
        // A new player starts at teach step 2 with the Cars tile alone.
        Assert.Equal(2, Singleton<TeachMgr>.Instance.TeachIndex);
        Assert.Single(Host.Texts("BottomPanel/content"), l => l.EndsWith("txtDes: Cars"));

        // Cars level 2: after its two seconds, the bottom tiles.
        BuyCars();
        Assert.Equal(3, Singleton<TeachMgr>.Instance.TeachIndex);
        // Waits 2.5 seconds, past the two-second delay, before the Speed tile is looked for.
        Host.RunFrames(2.5f);
        Assert.Contains("txtDes: Speed", Play.Show("BottomPanel/content"));

        BuyCars();
        BuyCars();
        // Three buys from a new player give DataLevel 3.
        Assert.Equal(3, CarsLevel);
        // Cars level 4: the waiting-area button, two seconds later; the new-car button waits for level 5.
        Host.RunFrames(1f);
        // The button is still absent one second after the buy and present 2.5 seconds after, so it
        // appears in between.
        Assert.Null(Host.Find("BottomPanel/btnWait"));
        Host.RunFrames(1.5f);
        Assert.NotNull(Host.Find("BottomPanel/btnWait"));
        Assert.Null(Host.Find("TopPanel/btnNewCar"));
        Assert.Equal(4, Singleton<TeachMgr>.Instance.TeachIndex);

        BuyCars();
        Host.RunFrames(2.5f);
        Assert.NotNull(Host.Find("TopPanel/btnNewCar"));
        Assert.Equal(5, Singleton<TeachMgr>.Instance.TeachIndex);
        Assert.Null(Host.Find("BottomPanel/btnWorld"));
        Assert.Empty(Host.Errors);
        Host.Quit();
    }

    static void TeachKept()
    {
        // Only 0.2 seconds of play: the saved step 5 restores both buttons and the Speed tile at
        // once, without the tutorial delays.
        Play.Start(0.2f);
        Assert.Equal(5, Singleton<TeachMgr>.Instance.TeachIndex);
        Assert.NotNull(Host.Find("BottomPanel/btnWait"));
        Assert.NotNull(Host.Find("TopPanel/btnNewCar"));
        Assert.Contains("txtDes: Speed", Play.Show("BottomPanel/content"));
        Assert.Null(Host.Find("BottomPanel/btnWorld"));
        Assert.Empty(Host.Errors);
    }
}
