/*
 * Checks the started game's idle loop: boot, passengers, laps and their pay, taps, the camera in
 * each world, and the daily and time-away messages. Each Fact runs a static body in Sandbox.Run.
 * Listen records sent messages into one shared list in the order they are sent. Humans reads a
 * world's visitors, and AssertAt compares positions to within 0.01. The same-day test runs two
 * bodies on one data path, so the values the first run saves are there for the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The idle loop of the started game: the boot, passengers, laps that pay gold, taps, the camera per
/// world, and the daily and time-away messages.
/// </summary>
public class IdleLoopTests
{
    /// <summary>
    /// humanInfoDic is indexed by world number; every caller here reads world 0.
    /// </summary>
    static List<HumanInfo> Humans(int world) => Singleton<HumanMgr>.Instance.humanInfoDic[world];

    static List<string> Listen(params SendType[] types)
    {
        var sent = new List<string>();
        foreach (var type in types)
        {
            // Each message becomes its type name, plus a space and its first argument when there
            // is one. For example, CheckOffline with 0 is recorded as CheckOffline 0. All types
            // write into one list, so the order between types is kept.
            Send.RegisterMsg(type, o => sent.Add(type + (o.Length > 0 ? " " + o[0] : "")));
        }
        return sent;
    }

    static void AssertAt(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    [Fact] public void BootReachesTheGameWithMainWindowOpen() => Sandbox.Run(typeof(IdleLoopTests), nameof(BootBody));
    static void BootBody()
    {
        Play.Start();
        Assert.Equal(BattleState.Game, Singleton<BattleMgr>.Instance.state);
        Assert.True(BaseWindowWrapper<MainWindow>.Instance.hasOpen);
        Assert.NotNull(Host.Find("NormalCanvas/MainWindow/imgCtrl"));
        Assert.NotNull(Camera.main.GetComponent<CameraAdapt>());
        // The game boots with 30,000 gold, shown as 30K.
        Assert.Contains("bottomGold/txtGold: 30K", Play.Show("TopPanel"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void PassengersSpawnQueueAndBoard() => Sandbox.Run(typeof(IdleLoopTests), nameof(PassengersBody));
    static void PassengersBody()
    {
        var created = Listen(SendType.CreateHuman);
        Play.Start(0.5f);
        // Four visitors are created within the first half second of play.
        Assert.Equal(4, created.Count);
        var seen = new HashSet<HumanState>();
        // Fifty half-second samples cover 25 s. Each sample adds the states seen into one set.
        for (int i = 0; i < 50; i++)
        {
            Host.RunFrames(0.5f);
            seen.UnionWith(Humans(0).Select(h => h.State));
        }
        // walked in, waited in the room, boarded a car, walked out after its lap
        Assert.Superset(new HashSet<HumanState> { HumanState.Enter, HumanState.WaitDrive, HumanState.WaitOuter, HumanState.Outer }, seen);
        Assert.True(created.Count > 10);
        Assert.Contains("txtHuman: 3/3", Play.Show());
        Assert.Empty(Host.Errors);
    }

    [Fact] public void CarsDriveLapsAndEachLapPaysGold() => Sandbox.Run(typeof(IdleLoopTests), nameof(LapsBody));
    static void LapsBody()
    {
        var earns = Listen(SendType.AddEarn);
        Play.Start();
        var car = Singleton<CarMgr>.Instance.GetCarInfoList(0).Single();
        var before = car.carInfoGo.transform.position;
        Host.RunFrames(1f);
        Assert.Contains(car.CurCarState, new[] { CarState.Move, CarState.Drift });
        Assert.NotEqual(before, car.carInfoGo.transform.position);
        Host.RunFrames(29f);
        // Two laps in the first 30 s each pay 45 gold at price level 0, so 30,000 + 90 = 30,090.
        Assert.Equal(2, earns.Count);
        Assert.Equal(30090, Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble());
        Assert.Contains("bottomGold/txtGold: 30.09K", Play.Show("TopPanel"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void TappingTheScreenSpeedsTheCarsForTwoSeconds() => Sandbox.Run(typeof(IdleLoopTests), nameof(TapBody));
    static void TapBody()
    {
        Play.Start();
        var cars = Singleton<CarMgr>.Instance;
        Assert.Equal(1f, cars.GetGlobalSpeed(0));
        Play.Click("imgCtrl");
        // A tap raises the global speed of world 0 from 1 to 1.5 and leaves an effect under
        // ClickRoot.
        Assert.Equal(1.5f, cars.GetGlobalSpeed(0));
        Assert.True(Host.Find("MainWindow/ClickRoot").transform.childCount > 0);
        Host.RunFrames(1f);
        Play.Click("imgCtrl");      // a second tap starts the 2 s again, it does not add to them
        // The second tap came at 1 s, so at 2.8 s the speed is still 1.5, although a single tap
        // would have ended at 2 s. At 3.1 s the restarted 2 s are over and the speed is back to 1.
        Host.RunFrames(1.8f);
        Assert.Equal(1.5f, cars.GetGlobalSpeed(0));
        Host.RunFrames(0.3f);
        Assert.Equal(1f, cars.GetGlobalSpeed(0));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void TheTapLessonShowsItsHandUntilTheRightHalfIsTapped() => Sandbox.Run(typeof(IdleLoopTests), nameof(TapLessonBody));
    static void TapLessonBody()
    {
        // No gold for the Cars tile: the tutorial stays on its first step, the tap lesson.
        LocalSave.SetString("CURRENT_NAME", "0");
        Play.Start(3f);
        Assert.Contains("ClickTeach/Hand/Text: Speed up the cars", Play.Show("ClickTeach"));
        Play.Click("imgCtrl");      // the middle of the screen counts as the right half
        Assert.Null(Host.Find("ClickTeach/Hand"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void TheCameraTakesEachWorldsPlace() => Sandbox.Run(typeof(IdleLoopTests), nameof(CameraBody));
    static void CameraBody()
    {
        // Unlocks worlds 1, 2 and 5 so that TryChoose can switch to each of them.
        foreach (int w in new[] { 1, 2, 5 }) LocalSave.SetBool("UnlockStationId" + w, true);
        Play.Start();
        var cam = Camera.main;
        var glow = cam.GetComponent<MK.Glow.Legacy.MKGlow>();
        // World 0's camera position and field of view at start.
        AssertAt(new Vector3(50.6f, 90f, 96.8f), cam.transform.position);
        Assert.Equal(55f, cam.fieldOfView);
        var expected = new Dictionary<int, Vector3> { [1] = new(43.5f, 108.5f, 112.7f), [2] = new(47.1f, 129.2f, 105.5f), [5] = new(43.4f, 114.8f, 107.9f) };
        // Half a second after a world is chosen, the camera stands at that world's position. The
        // field of view is 60 only in world 1, and the glow is on only in world 5. The world's own
        // plane replaces Plane0, and the arrow is missing only in world 2.
        foreach (var (w, pos) in expected)
        {
            Singleton<WorldMgr>.Instance.worldInfoList[w].TryChoose();
            Host.RunFrames(0.5f);
            Assert.Equal(w, Singleton<WorldMgr>.Instance.WorldID);
            AssertAt(pos, cam.transform.position);
            Assert.Equal(w == 1 ? 60f : 55f, cam.fieldOfView);
            Assert.Equal(w == 5, glow.enabled);
            Assert.NotNull(Host.Find("Plane/Plane" + w));
            Assert.Null(Host.Find("Plane/Plane0"));
            Assert.Equal(w != 2, Host.Find("Arrow/arrow") != null);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact] public void DailyAndTimeAwayMessagesGoOutOnStartAndFocus() => Sandbox.Run(typeof(IdleLoopTests), nameof(TimeBody));
    static void TimeBody()
    {
        var sent = Listen(SendType.RefreshDaily, SendType.SkipDaily, SendType.CheckOffline, SendType.RefreshOfflineTime, SendType.SaveLastTime);
        Play.Start();
        // On a first start exactly these two messages go out, in this order. SkipDaily is not
        // sent.
        Assert.Equal(new[] { "RefreshDaily", "CheckOffline 0" }, sent);
        Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(LocalSave.GetString("LAST_DATE_TIME")));
        sent.Clear();
        // Losing focus saves QUIT_GAME_RECORD. The 1.6 s sleep is real time, not game frames, and
        // the time-away report below counts it.
        Host.Focus(false);
        long lostAt = long.Parse(LocalSave.GetString("QUIT_GAME_RECORD"));
        System.Threading.Thread.Sleep(1600);
        Host.Focus(true);
        Assert.Contains("SaveLastTime", sent);
        // Last_Save_Time is written within a second of the saved focus-loss time.
        Assert.InRange(long.Parse(LocalSave.GetString("Last_Save_Time")), lostAt, lostAt + 1);
        // The RefreshOfflineTime message carries the seconds away, which for a 1.6 s sleep fall
        // between 1 and 3.
        long seconds = long.Parse(sent.Single(s => s.StartsWith("RefreshOfflineTime")).Split(' ')[1]);
        Assert.InRange(seconds, 1, 3);
        Assert.Empty(Host.Errors);
    }

    /// <summary>The queue and the waiting room keep to their upgraded limits; spawns come every 15/Customers ±1 s, at least 0.8 s.</summary>
    [Fact] public void QueueAndWaitingRoomKeepTheirLimits() => Sandbox.Run(typeof(IdleLoopTests), nameof(LimitsBody));
    static void LimitsBody()
    {
        // These levels for world 0's queue, waiting capacity and customers give the limits of 6
        // walking in and 5 waiting checked below.
        LocalSave.SetInt("WaittingQueue0", 2);
        LocalSave.SetInt("WaittingCapacity0", 2);
        LocalSave.SetInt("WaittingCustomers0", 20);
        Play.Start();
        // Fifty seconds of half-second samples record the most visitors seen at once in each
        // state.
        int maxEnter = 0, maxWaiting = 0;
        for (int i = 0; i < 100; i++)
        {
            Host.RunFrames(0.5f);
            maxEnter = Math.Max(maxEnter, Humans(0).Count(h => h.State == HumanState.Enter));
            maxWaiting = Math.Max(maxWaiting, Humans(0).Count(h => h.State == HumanState.WaitDrive));
        }
        Assert.Equal(6, maxEnter);
        Assert.Equal(5, maxWaiting);
        var world = Singleton<WorldMgr>.Instance.worldInfoList[0];
        // Two hundred draws of the spawn time all fall between 0.8 and 1.5. At least one is
        // exactly 0.8, so the low end of the random range is raised to the 0.8 floor.
        var times = Enumerable.Range(0, 200).Select(_ => world.GetCreateTime()).ToList();
        Assert.All(times, t => Assert.InRange(t, 0.8f, 1.5f));
        Assert.Contains(times, t => t == 0.8f);
        Assert.Empty(Host.Errors);
    }

    /// <summary>A lap pays 45 × (1 + 12 × Price level) × 1000^world, in every unlocked world, and gives as much experience (×1.5 outside world 0).</summary>
    [Fact] public void LapPayFollowsPriceLevelAndWorld() => Sandbox.Run(typeof(IdleLoopTests), nameof(PayBody));
    static void PayBody()
    {
        // At price level 2 a lap in world 0 pays 45 × (1 + 12 × 2) = 1125. World 1 keeps level 0
        // and pays 45 × 1000 = 45,000.
        LocalSave.SetInt("BottomPriceData0", 2);
        LocalSave.SetBool("UnlockStationId1", true);
        var pays = new List<(int world, double gold)>();
        var exps = new List<double>();
        Send.RegisterMsg(SendType.AddEarn, o => pays.Add((((CarInfo)o[0]).WorldID, Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble())));
        Send.RegisterMsg(SendType.AddExp, o => exps.Add(((BigNumber)o[0]).TurnToDouble()));
        Play.Start();
        Host.RunFrames(25f);
        Assert.Contains(pays, p => p.world == 0);
        Assert.Contains(pays, p => p.world == 1);
        // the listener runs before EarnMgr's, so each entry is the gold before that lap's pay
        var gold = pays.Select(p => p.gold).Append(Singleton<CurrencyMgr>.Instance.CurrentGold.TurnToDouble()).ToList();
        // Each lap's pay is the gold after it minus the gold before it. Its experience is the same
        // number in world 0 and 1.5 times it in world 1, for example 67,500 for a 45,000 lap.
        for (int i = 0; i < pays.Count; i++)
        {
            double pay = pays[i].world == 0 ? 1125 : 45000;
            Assert.Equal(pay, gold[i + 1] - gold[i]);
            Assert.Equal(pays[i].world == 0 ? pay : pay * 1.5, exps[i]);
        }
        Assert.Empty(Host.Errors);
    }

    /// <summary>The camera also follows the road level (one a 10 grades), on start in the saved world and when a level-up opens a road.</summary>
    [Fact] public void CameraFollowsRoadLevelAndSavedWorld() => Sandbox.Run(typeof(IdleLoopTests), nameof(RoadCameraBody));
    static void RoadCameraBody()
    {
        // Level 19 with a large saved experience lets the GradeUpClick below raise the grade to
        // 20.
        LocalSave.SetInt("Grade_Level", 19);
        LocalSave.SetString("Grade_Exp", "1000000");
        LocalSave.SetBool("UnlockStationId3", true);
        LocalSave.SetInt("Station_Index", 3);
        Play.Start();
        var cam = Camera.main;
        Assert.Equal(3, Singleton<WorldMgr>.Instance.WorldID);
        // The saved Station_Index starts the game in world 3 at its own camera position.
        AssertAt(new Vector3(47.5f, 90f, 96.8f), cam.transform.position);
        Singleton<WorldMgr>.Instance.worldInfoList[0].TryChoose();
        Host.RunFrames(0.5f);
        // In world 0 at level 19 the camera stands at the road's position. After the level-up to
        // 20 it moves to a new position and the UnlockWindow appears.
        AssertAt(new Vector3(40f, 99f, 104f), cam.transform.position);
        Send.SendMsg(SendType.GradeUpClick, 1);
        Host.RunFrames(0.5f);
        Assert.Equal(20, Singleton<GradeMgr>.Instance.CurGrade);
        AssertAt(new Vector3(40f, 105f, 110f), cam.transform.position);
        Assert.Contains("Unlock a new road!", Play.Show("UnlockWindow"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>A restart on the same day skips the daily refresh and reports the time since the last focus loss.</summary>
    [Fact] public void SameDayRestartSkipsTheDailyRefreshAndCountsTheTimeAway()
    {
        // Both runs share one data path, so the second run reads what the first one saved when it
        // quit.
        var dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(IdleLoopTests), nameof(FirstDayBody), dir);
        Sandbox.Run(typeof(IdleLoopTests), nameof(SameDayBody), dir);
    }
    static void FirstDayBody()
    {
        Play.Start();
        Host.Quit();
    }
    static void SameDayBody()
    {
        long quit = long.Parse(LocalSave.GetString("QUIT_GAME_RECORD"));
        // Moving the quit record 600 s back makes the second start report 600 to 700 s away.
        LocalSave.SetString("QUIT_GAME_RECORD", (quit - 600).ToString());
        var sent = Listen(SendType.RefreshDaily, SendType.SkipDaily, SendType.CheckOffline);
        Play.Start();
        // On the same day SkipDaily comes first, followed by the CheckOffline seconds, and no
        // other of the listened messages is sent.
        Assert.Equal("SkipDaily", sent[0]);
        Assert.InRange(long.Parse(sent[1].Split(' ')[1]), 600, 700);
        Assert.Equal(2, sent.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact] public void EveryFifthTapOffersTheNewWorldRewardWithItsAd() => Sandbox.Run(typeof(IdleLoopTests), nameof(FifthTapBody));
    static void FifthTapBody()
    {
        // France chosen with its reward unused; back after 3 h with Ultra on, the welcome-back triple is free.
        LocalSave.SetBool("UnlockStationId1", true);
        LocalSave.SetInt("Station_Index", 1);
        // Last_Save_Time three hours back and a saved ULTRA_TIME of 100 make the CollectWindow
        // appear after start. It closes with its collect button.
        LocalSave.SetString("Last_Save_Time", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3 * 3600).ToString());
        LocalSave.SetFloat("ULTRA_TIME", 100f);
        Play.Start();
        Host.RunFrames(1f);
        Play.Click("CollectWindow/Root/btnCollect");
        Assert.Null(Host.Find("CollectWindow"));
        // Taps at a normal pace: four bring no packet, the fifth offers France's reward, through an ad.
        for (int i = 0; i < 4; i++)
        {
            Play.Click("imgCtrl");
            Host.RunFrames(0.6f);
        }
        // Four taps 0.6 s apart bring no HBRewardWindow. The fifth opens the CollectWindow with
        // the New World Reward title and the ad mark on its collect button.
        Assert.DoesNotContain("HBRewardWindow", Play.Show());
        Play.Click("imgCtrl");
        Host.RunFrames(1f);
        Assert.Contains("txtTitle: New World Reward", Play.Show("CollectWindow"));
        Assert.NotNull(Host.Find("CollectWindow/Root/btnCollect/imgAD"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>A busy world: visitors walking in keep a place each; only the front one walks to the end.</summary>
    [Fact] public void EnteringVisitorsKeepAPlaceEach() => Sandbox.Run(typeof(IdleLoopTests), nameof(EnteringBody));
    static void EnteringBody()
    {
        LocalSave.SetInt("BottomCarData0", 8);
        LocalSave.SetInt("WaittingCapacity0", 8);
        LocalSave.SetInt("WaittingCustomers0", 20);
        Play.Start(0.5f);
        // Each half second for 60 s, no two visitors in the Enter state share a TargetTime.
        for (int i = 0; i < 120; i++)
        {
            Host.RunFrames(0.5f);
            var targets = Humans(0).Where(h => h.State == HumanState.Enter).Select(h => h.TargetTime).ToList();
            Assert.Equal(targets.Count, targets.Distinct().Count());
        }
        Assert.Empty(Host.Errors);
    }
}
