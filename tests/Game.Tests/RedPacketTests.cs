using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J3, J4, J34-J36: rewarded ads, red packets and their window, the balance, withdrawal, toast and the daily entry.</summary>
public class RedPacketTests
{
    const string Window = "HBRewardWindow/Root/";

    static NORTETECMgr Sdk => Singleton<NORTETECMgr>.Instance;

    /// <summary>Takes the open packet through `button` and checks that the window shut and the native balance
    /// and the game's count rose by the value it showed (a lap reward of 2 may land meanwhile).</summary>
    static void Take(string button, string valueText)
    {
        int value = int.Parse(Play.Show(Window + valueText).Split('+').Last());
        int beans = Sdk.GetBeansAmount(), count = Sdk.curHBCount;
        Play.Click(Window + button);
        Host.RunFrames(0.1f);
        Assert.DoesNotContain("HBRewardWindow", Play.Show());
        Assert.InRange(Sdk.GetBeansAmount() - beans, value, value + 2);
        Assert.InRange(Sdk.curHBCount - count, value, value + 2);
    }

    [Fact] public void EachPacketSourceOpensTheWindowAndTakingItRaisesTheBalance() => Sandbox.Run(typeof(RedPacketTests), nameof(SourcesBody));
    static void SourcesBody()
    {
        Play.Start();
        // Every fifth screen tap: a click reward flashes "+N" and a packet opens; open it plainly.
        for (int i = 0; i < 5; i++) Play.Click("imgCtrl");
        Assert.Matches(@"FxHB\(Clone\)/Text: \+[1-9]", Play.Show("ModalCanvas"));
        Take("btnOpen", "txtValue");
        // Luck entry, taken with the video for the video value.
        Play.Click("HBLuckEnter/Button");
        Take("btnVideo", "btnVideo/txtVideoValue");
        // An upgrade.
        Play.Click("btnBottom(Clone)");
        Take("btnOpen", "txtValue");
        // Closing a packet pays nothing.
        Play.Click("HBLuckEnter/Button");
        int beans = Sdk.GetBeansAmount();
        Play.Click(Window + "btnClose");
        Assert.DoesNotContain("HBRewardWindow", Play.Show());
        Assert.InRange(Sdk.GetBeansAmount() - beans, 0, 2);
        // The falling packet comes after the float cool-down (30 s), lands upright in the first slot and goes once taken.
        Host.RunFrames(32f);
        Assert.Equal(0f, Host.Find("slot0/HBDrop(Clone)").transform.localEulerAngles.z, 3);
        Play.Click("slot0/HBDrop(Clone)");
        Take("btnOpen", "txtValue");
        Assert.DoesNotContain("slot0/HBDrop(Clone)", Play.Show());
        // Laps in the last world pay at once natively; the coin flies to the main window, then the count follows.
        beans = Sdk.GetBeansAmount();
        int count = Sdk.curHBCount;
        Host.RunFrames(60f);
        Assert.True(Sdk.GetBeansAmount() > beans);
        Assert.True(Sdk.curHBCount > count && Sdk.curHBCount <= Sdk.GetBeansAmount());
        Assert.Empty(Host.Errors);
    }

    [Fact] public void ThePermanentPacketOpensAndHides() => Sandbox.Run(typeof(RedPacketTests), nameof(PermanentBody));
    static void PermanentBody()
    {
        Play.Start();
        Host.RunFrames(Singleton<NORTETECMgr>.Instance.GetHBCD(HBCDType.UpLeft));
        Play.Click("PermanentHB/Button");
        Take("btnOpen", "txtValue");
        Host.RunFrames(1f);
        Assert.Null(Host.Find("PermanentHB/Button"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void BonusOfferAdPaysThroughAdOverAndHandsOnAPacket() => Sandbox.Run(typeof(RedPacketTests), nameof(BonusOfferBody));
    static void BonusOfferBody()
    {
        // A returning player at car level 6 who has used the free x2 offer: the next offer needs an ad.
        LocalSave.SetInt("BottomCarData0", 5);
        LocalSave.SetFloat("Teach_Cut_Down_7", 2f);
        LocalSave.SetBool("Free_Bonus_Key", true);
        Play.Start();
        for (int i = 0; i < 70 && !Play.Show("Bonus/itemView").Contains(" x2"); i++) Host.RunFrames(1f);
        Host.RunFrames(1f);   // the offer pops in, then takes taps
        var bonus = Singleton<BonusMgr>.Instance;
        Func<int> up = () => new[] { BonusType.DoubleSpeed, BonusType.DoubleGold, BonusType.DoubleExp }.Count(t => bonus.GetBonusInfo(t).IsBonusUp());
        Assert.Equal(0, up());
        Play.Click("Bonus/itemView");
        // ad_over pays the x2, then a red packet pops out to be tapped.
        Assert.Contains("Ad reward_video 2", Host.Records);
        Assert.Equal(1, up());
        Host.RunFrames(0.5f);
        Play.Click("HBTouch(Clone)/et");
        Take("btnOpen", "txtValue");

        // No game call makes the ad SDK fail; a malformed ad request (an id with a quote) does: ad_error runs the fail path only.
        int paid = 0, failed = 0;
        Sdk.ShowAd("it's", () => paid++, () => failed++);
        Host.RunFrames(0.1f);
        Assert.Equal((0, 1), (paid, failed));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheBalanceShowsOnTheDailyEntryAfterARestart()
    {
        string dir = Sandbox.NewDataPath();
        Sandbox.Run(typeof(RedPacketTests), nameof(EarnBody), dir);
        Sandbox.Run(typeof(RedPacketTests), nameof(RestartBody), dir);
    }
    static void EarnBody()
    {
        Play.Start();
        Play.Click("HBLuckEnter/Button");
        Take("btnVideo", "btnVideo/txtVideoValue");
        Environment.SetEnvironmentVariable("TEST_BEANS", Sdk.GetBonusAmount());
        Host.Quit();
    }
    static void RestartBody()
    {
        Play.Start(0.1f);
        Assert.NotEqual("0.00", Environment.GetEnvironmentVariable("TEST_BEANS"));
        Assert.Contains("HBDailyEnter/button/txtCount: " + Environment.GetEnvironmentVariable("TEST_BEANS"), Play.Show("HBDailyEnter"));
    }

    [Fact] public void WithdrawalIsPaidOrRefusedByTheBalanceWithAToast() => Sandbox.Run(typeof(RedPacketTests), nameof(WithdrawBody));
    static void WithdrawBody()
    {
        Play.Start();
        Play.Click("HBLuckEnter/Button");
        Take("btnVideo", "btnVideo/txtVideoValue");
        // The balance now covers a withdrawal: the native side raised the red dot.
        Assert.True(SingletonMonoBehavior<HBMgr>.Instance.HBDotTip);
        // Paid: the smallest option; the balance drops, the option is used up, a record arrives, the count follows the balance.
        int beans = Sdk.GetBeansAmount();
        var first = Sdk.withDrawList[0];
        Sdk.WithDraw(first.id);
        Host.RunFrames(0.1f);
        Assert.True(Sdk.GetBeansAmount() < beans);
        Assert.Single(Sdk.recordList);
        Assert.Equal(first.residue - 1, Sdk.withDrawList[0].residue);
        Assert.Equal(Sdk.GetBeansAmount(), Sdk.curHBCount);
        Assert.False(SingletonMonoBehavior<HBMgr>.Instance.HBDotTip);
        // Refused: the largest option is beyond the balance; nothing is paid and the native message shows in MsgTipWindow.
        beans = Sdk.GetBeansAmount();
        Sdk.WithDraw(Sdk.withDrawList.Last().id);
        Host.RunFrames(0.1f);
        Assert.InRange(Sdk.GetBeansAmount() - beans, 0, 2);
        Assert.Single(Sdk.recordList);
        Assert.Contains("MsgTipWindow/imgBG/txtTitle: Not enough beans", Play.Show());
        Host.RunFrames(1.5f);
        Assert.DoesNotContain("MsgTipWindow", Play.Show());
        Assert.Empty(Host.Errors);
    }

    [Fact] public void DailyEntryShowsTheBonusAmountAndOpensTheDailyPage() => Sandbox.Run(typeof(RedPacketTests), nameof(DailyBody));
    static void DailyBody()
    {
        Play.Start();
        Assert.Contains("HBDailyEnter/button/txtCount: " + Sdk.GetBonusAmount(), Play.Show());
        Play.Click("HBDailyEnter/button");
        Assert.Contains("startLocalPage " + NORTETECMgr.hbDailyPage, Host.Records);
        Assert.True(SingletonMonoBehavior<HBMgr>.Instance.canRefreshRecord);
        Assert.Empty(Host.Errors);
    }
}
