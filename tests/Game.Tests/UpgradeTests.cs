using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J12-J14: bottom tiles and the super upgrade, the facilities window, refits.</summary>
public class UpgradeTests
{
    static BottomDatas Datas => Singleton<BottomDataMgr>.Instance.GetDatas(0);
    static BigNumber Gold => Singleton<CurrencyMgr>.Instance.CurrentGold;

    /// <summary>The shown row of the list at `list` whose txtDes reads `des` (cloned rows share one path).</summary>
    internal static GameObject Row(string list, string des, string label = "txtDes")
    {
        Transform content = Host.Find(list).transform;
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).gameObject)
            .First(go => go.activeSelf && go.transform.Find(label).GetComponent<Text>().text == des);
    }

    internal static string Text(GameObject row, string child) => row.transform.Find(child).GetComponent<Text>().text;

    /// <summary>Clicks the button at `child` of the row ("" = the row itself), as Host.Click does.</summary>
    internal static bool Tap(GameObject row, string child = "")
    {
        var button = (child == "" ? row.transform : row.transform.Find(child)).GetComponent<Button>();
        if (!button.enabled || !button.gameObject.activeInHierarchy) return false;
        button.onClick.Invoke();
        Host.RunFrames(Host.FrameLength);
        return true;
    }

    static GameObject Tile(string des) => Row("BottomPanel/content", des);
    static string TileText(string des, string child) => Text(Tile(des), child);
    static bool TapTile(string des) => Tap(Tile(des));

    [Fact] public void BottomTilesUpgrade() => Sandbox.Run(typeof(UpgradeTests), nameof(BottomTilesUpgradeBody));
    static void BottomTilesUpgradeBody()
    {
        Play.Start();
        // A new player sees the Cars tile alone; a tap pays 90 and shows the next level and cost.
        double before = Gold.TurnToDouble();
        Play.Click("btnBottom(Clone)");
        Assert.Equal(1, Datas.carData.DataLevel);
        Assert.Equal("x2", TileText("Cars", "txtValue"));
        Assert.Equal("$720", TileText("Cars", "txtUpgrade/txtCost"));
        Assert.True(before - Gold.TurnToDouble() >= 90);

        // The tutorial then shows Speed and Price.
        Host.RunFrames(3f);
        Assert.True(TapTile("Speed"));
        Assert.True(TapTile("Price"));
        Assert.Equal((1, 1), (Datas.speedData.DataLevel, Datas.priceData.DataLevel));
        Assert.Equal("$880", TileText("Speed", "txtUpgrade/txtCost"));
        Assert.Equal("$960", TileText("Price", "txtUpgrade/txtCost"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void SuperUpgradeOffer() => Sandbox.Run(typeof(UpgradeTests), nameof(SuperUpgradeBody));
    static void SuperUpgradeBody()
    {
        LocalSave.SetInt("BottomCarData0", 8);
        LocalSave.SetBool("Teach_Bottom", true);
        LocalSave.SetInt("BottomSpeedData_SUPER_UPGRADE_LEVEL_0", 5);
        Play.Start();
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(1e9));
        // After five upgrades every manual tap may, at even odds, offer +3 levels for an ad instead.
        for (int i = 0; i < 40 && Host.Find("SuperUpgradeWindow") == null; i++) TapTile("Speed");
        Host.RunFrames(1f);
        Assert.Contains("txtName: Speed", Play.Show("SuperUpgradeWindow"));
        int level = Datas.speedData.DataLevel;
        Play.Click("SuperUpgradeWindow/Root/btnAD");
        Host.RunFrames(1f);
        Assert.Null(Host.Find("SuperUpgradeWindow"));
        Assert.Equal(level + 3, Datas.speedData.DataLevel);
        Assert.Equal(0, Datas.speedData.SuperLevel);
        Assert.Contains("Ad reward_video 5", Host.Records);

        // "No thanks" buys the normal level instead.
        for (int i = 0; i < 60 && Host.Find("SuperUpgradeWindow") == null; i++) TapTile("Speed");
        Host.RunFrames(1f);
        level = Datas.speedData.DataLevel;
        double gold = Gold.TurnToDouble();
        BigNumber cost = Datas.speedData.GetCost();
        Play.Click("SuperUpgradeWindow/Root/btnNoThank");
        Assert.Equal(level + 1, Datas.speedData.DataLevel);
        Assert.True(gold - Gold.TurnToDouble() >= cost.TurnToDouble() * 0.999);
        Assert.Empty(Host.Errors);
    }

    [Fact] public void FacilitiesWindowPages() => Sandbox.Run(typeof(UpgradeTests), nameof(FacilitiesBody));
    static void FacilitiesBody()
    {
        // Cars level 7 reaches the facilities and refit steps: btnWait slides in, and the Refit tab,
        // new, is revealed once and chosen, beside the Station tab.
        LocalSave.SetInt("BottomCarData0", 7);
        Play.Start(3f);
        Play.Click("btnWait");
        Assert.NotNull(Host.Find("FacilitiesWindow/Root/part/refitRoot"));
        Assert.NotNull(Host.Find("FacilitiesWindow/Root/mulBG"));
        Assert.False(LocalSave.GetBool("Facility_Show_Refit", true));
        Assert.Equal(2, Host.Texts("FacilitiesWindow/Root/mulBG/pageRoot").Count(l => l.Contains("txtTitle: ")));

        // The Station tab shows the station page; each row pays and rises, and the station sign follows.
        Assert.True(Tap(Row("FacilitiesWindow/Root/mulBG/pageRoot", "Station", "txtTitle")));
        Assert.Null(Host.Find("FacilitiesWindow/Root/part/refitRoot"));
        const string rows = "FacilitiesWindow/Root/part/stationRoot/content";
        Assert.Equal("Capacity x3", Text(Row(rows, "Station"), "txtValue"));
        Assert.Equal("$2K", Text(Row(rows, "Station"), "btnUpgrade/txtCost"));
        double gold = Gold.TurnToDouble();
        Assert.True(Tap(Row(rows, "Station"), "btnUpgrade"));
        Assert.True(Tap(Row(rows, "Queue"), "btnUpgrade"));
        Assert.True(Tap(Row(rows, "Customers"), "btnUpgrade"));
        Assert.InRange(gold - Gold.TurnToDouble(), 2000 + 2240 + 2560, 2000 + 2240 + 2560 + 100);
        var wait = Singleton<WaitingMgr>.Instance.GetWaitData(0);
        Assert.Equal((1, 1, 1), (wait.capacityInfo.DataLevel, wait.QueueInfo.DataLevel, wait.customersInfo.DataLevel));
        Assert.Equal("Capacity x4", Text(Row(rows, "Station"), "txtValue"));
        Assert.Equal("$6.75K", Text(Row(rows, "Station"), "btnUpgrade/txtCost"));
        Assert.EndsWith("/4", Play.Show("SceneItemView(Clone)/txtHuman"));

        // A tap on the station opens the window again; nothing is revealed twice.
        Play.Click("FacilitiesWindow/Root/closeRoot/btnClose");
        Assert.Null(Host.Find("FacilitiesWindow"));
        Assert.True(Host.Tap("SceneItemView(Clone)/Station"));
        Host.RunFrames(0.1f);
        Assert.NotNull(Host.Find("FacilitiesWindow/Root/part/stationRoot"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void RefitsBuySuperAndSpeedUp() => Sandbox.Run(typeof(UpgradeTests), nameof(RefitsBody));
    static void RefitsBody()
    {
        LocalSave.SetInt("Grade_Level", 20);
        LocalSave.SetInt("BottomCarData0", 7);
        LocalSave.SetInt("RefitSpeed Up0", 2);
        Play.Start(3f);
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(1e7));
        var refits = Singleton<RefitMgr>.Instance.GetRefitInfoList(0);
        RefitInfo balloon = refits.First(r => r.refRefit.Des == "Balloon"), speedUp = refits.First(r => r.refRefit.Des == "Speed Up");
        const string rows = "FacilitiesWindow/Root/part/refitRoot/content";

        // The Refit page (new at this step) sells the balloon for the price it shows.
        Play.Click("btnWait");
        Assert.Equal("$2K", Text(Row(rows, "Balloon"), "btnUpgrade/txtCost"));
        double gold = Gold.TurnToDouble();
        Assert.True(Tap(Row(rows, "Balloon"), "btnUpgrade"));
        Assert.Equal(1, balloon.CurLevel);
        Assert.InRange(gold - Gold.TurnToDouble(), 2000, 2100);
        Assert.Null(Host.Find("FacilitiesWindow"));
        Host.RunFrames(0.5f);
        Assert.Contains("txtDes: Unlock a new refit!", Play.Show("UnlockWindow"));
        Assert.Null(Host.Find("World0/1002/view0"));
        Play.Click("UnlockWindow/Root/btnSure");
        Assert.NotNull(Host.Find("World0/1002/view0/balloon"));
        Assert.Null(Host.Find("World0/1002/view1"));

        // Its ad makes it super: +5 shown levels and the super model.
        Play.Click("btnWait");
        Assert.True(Tap(Row(rows, "Balloon"), "btnAD"));
        Host.RunFrames(0.5f);
        Assert.Contains("txtResult: Lv6", Play.Show("RefitUpgradeWindow"));
        Play.Click("RefitUpgradeWindow/Root/btnCollect");
        Host.RunFrames(0.5f);
        Assert.True(balloon.IsSuperRefit);
        Assert.Contains("Ad reward_video OtherAD", Host.Records);
        Assert.Contains("txtDes: Upgrade a refit!", Play.Show("UnlockWindow"));
        Play.Click("UnlockWindow/Root/btnSure");
        Assert.NotNull(Host.Find("World0/1002/view0/balloonSuper"));
        Assert.Null(Host.Find("World0/1002/view0/balloon"));
        Play.Click("btnWait");
        Assert.Equal("Gold Lv6", Text(Row(rows, "Balloon"), "txtValue"));

        // Speed Up level 3 opens the speed-up lap (car1) of the road; every car on the road moves to it.
        var cars = Singleton<CarMgr>.Instance.GetCarInfoList(0).Where(c => c.CurCarState != CarState.None).ToList();
        Assert.NotEmpty(cars);
        Assert.All(cars, c => Assert.Equal("Road3/car0", c.CurPathCreator.transform.parent.name + "/" + c.CurPathCreator.name));
        Assert.True(Tap(Row(rows, "Speed Up"), "btnUpgradeMini"));
        Assert.Equal(3, speedUp.CurLevel);
        Assert.All(cars, c => Assert.Equal("Road3/car1", c.CurPathCreator.transform.parent.name + "/" + c.CurPathCreator.name));
        Assert.Empty(Host.Errors);
    }

    static void Near(double expected, BigNumber actual) => Assert.InRange(actual.TurnToDouble(), expected * 0.99999, expected * 1.00001);

    static void SetGold(double gold)
    {
        Singleton<CurrencyMgr>.Instance.MinusGold(new BigNumber(Gold));
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(gold));
    }

    [Fact] public void CostFormulasAndMaxLevels() => Sandbox.Run(typeof(UpgradeTests), nameof(CostFormulasBody));
    static void CostFormulasBody()
    {
        LocalSave.SetInt("BottomSpeedData1", 4);
        LocalSave.SetInt("BottomPriceData0", 30);
        LocalSave.SetInt("BottomCarData0", 22);
        LocalSave.SetInt("WaittingCapacity0", 21);
        LocalSave.SetInt("WaittingQueue1", 1);
        LocalSave.SetInt("WaittingCustomers0", 3);
        LocalSave.SetInt("RefitTrees0", 10);
        LocalSave.SetInt("RefitSpeed Up1", 2);
        LocalSave.SetInt("RefitSpeed Up0", 5);
        Play.Start();
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(1e12));
        var bottom = Singleton<BottomDataMgr>.Instance;
        var wait = Singleton<WaitingMgr>.Instance;
        RefitInfo Refit(int w, string des) => Singleton<RefitMgr>.Instance.GetRefitInfoList(w).First(r => r.refRefit.Des == des);

        // Bottom: base x (L+1)^3 x 1000^w x (1 + 0.1 w); Speed 110, Price 120, Cars 90.
        Near(110 * 125 * 1000 * 1.1, bottom.GetDatas(1).speedData.GetCost());
        Near(120 * 1e6 * 1.2, bottom.GetDatas(2).priceData.GetCost());
        Near(90 * 23 * 23 * 23, bottom.GetDatas(0).carData.GetCost());
        Assert.Equal((1.2f, 1f + 12 * 30, 23f), (bottom.GetDatas(1).speedData.GetAttribute(), bottom.GetDatas(0).priceData.GetAttribute(), bottom.GetDatas(0).carData.GetAttribute()));
        // Waiting area: base x (L+2)^3 x 1000^w x (1 + 0.1 w); Capacity 250, Queue 280, Customers 320.
        Near(280 * 27 * 1000 * 1.1, wait.GetWaitData(1).QueueInfo.GetCost());
        Near(320 * 125, wait.GetWaitData(0).customersInfo.GetCost());
        Assert.Equal((24f, 5f, 13f), (wait.GetWaitData(0).capacityInfo.GetAttribute(), wait.GetWaitData(1).QueueInfo.GetAttribute(), wait.GetWaitData(0).customersInfo.GetAttribute()));
        // Refits: BasePrice x (L+2)^CostMul x 1000^w x (1 + 0.1 w).
        Near(800 * 16 * 1000 * 1.1, Refit(1, "Speed Up").GetCost());
        Near(500 * 4, Refit(0, "Balloon").GetCost());

        // Max levels: Price 30, Capacity 21, Trees 10 and Speed Up 5 show "Max" and refuse even with gold;
        // Cars 22 of 23 buys once more, then its tile shows "Max" and refuses.
        Assert.True(bottom.GetDatas(0).priceData.IsMax());
        Assert.False(bottom.GetDatas(0).priceData.TryUpgrade(false));
        Assert.Equal("Max", bottom.GetDatas(0).priceData.GetCostDes());
        Assert.True(TapTile("Cars"));
        Assert.Equal(("x24", "Max"), (TileText("Cars", "txtValue"), TileText("Cars", "txtUpgrade/txtCost")));
        Assert.False(TapTile("Cars"));
        Assert.Equal("Max", wait.GetWaitData(0).capacityInfo.GetCostDes());
        Assert.False(wait.GetWaitData(0).capacityInfo.CanUpgrade());
        // A world with upgrades still below their maximum reports so, whether some are maxed (0) or none (1).
        Assert.True(wait.IsNotMaxUpgrade(0) && wait.IsNotMaxUpgrade(1) && bottom.IsNotMaxUpgrade(0) && bottom.IsNotMaxUpgrade(1));
        Assert.True(Refit(0, "Trees").IsMax() && Refit(0, "Speed Up").IsMax());
        Assert.False(Refit(0, "Trees").CanBuy());
        Assert.Equal((2.5f, 24f, 24f, 30f), (bottom.GetDatas(2).speedData.GetMaxValue(), bottom.GetDatas(2).carData.GetMaxValue(),
            wait.GetWaitData(2).QueueInfo.GetMaxValue(), wait.GetWaitData(2).customersInfo.GetMaxValue()));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void GoldMustExceedTheCost() => Sandbox.Run(typeof(UpgradeTests), nameof(GoldMustExceedBody));
    static void GoldMustExceedBody()
    {
        LocalSave.SetInt("Grade_Level", 50);
        LocalSave.SetInt("BottomCarData0", 1);
        LocalSave.SetBool("Teach_Bottom", true);
        Play.Start();
        var capacity = Singleton<WaitingMgr>.Instance.GetWaitData(0).capacityInfo;
        var trees = Singleton<RefitMgr>.Instance.GetRefitInfoList(0).First(r => r.refRefit.Des == "Trees");
        var france = Singleton<WorldMgr>.Instance.worldInfoList[1];

        // Gold equal to the cost is not enough anywhere: Speed 110, Capacity 2000, Trees 800, France 10000.
        SetGold(110);
        Assert.False(TapTile("Speed"));
        Assert.False(Datas.speedData.TryUpgrade(false));
        SetGold(2000);
        Assert.False(capacity.TryUpgrade(false));
        SetGold(800);
        trees.TryUpgrade(false);
        Assert.Equal(0, trees.CurLevel);
        SetGold(10000);
        Assert.False(france.CanUnlock());

        // One more and each buys, leaving 1.
        SetGold(111);
        Assert.True(TapTile("Speed"));
        Assert.Equal(1, Datas.speedData.DataLevel);
        SetGold(2001);
        Assert.True(capacity.TryUpgrade(false));
        Assert.Equal(1, Gold.TurnToDouble(), 0);
        SetGold(801);
        trees.TryUpgrade(false);
        Assert.Equal(1, trees.CurLevel);
        Assert.Equal(1, Gold.TurnToDouble(), 0);
        SetGold(10001);
        Assert.True(france.CanUnlock());

        // Another world's tiles refuse while it is not on screen.
        SetGold(1e12);
        Assert.False(Singleton<BottomDataMgr>.Instance.GetDatas(1).speedData.TryUpgrade(false));
        Assert.Empty(Host.Errors);
    }
}
