using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J25: new cars and skins through btnNewCar, SkinWindow and the showroom.</summary>
public class SkinTests
{
    const string NewCar = "SkinWindow/Root/btnRoot/btnNewCar";

    static SkinMgr Skins => Singleton<SkinMgr>.Instance;

    static CarInfo CarWith(SkinInfo skin) => Singleton<CarMgr>.Instance.carInfoDic[0].FirstOrDefault(c => c.NewSkinInfo == skin);

    /// <summary>Runs until the helicopter has set the car down and Back works again.</summary>
    static void AwaitDelivery() => Host.RunFrames(5f);

    [Fact] public void FreeNewCarRaisesASkinThatACarTakes() => Sandbox.Run(typeof(SkinTests), nameof(FreeNewCarBody));

    static void FreeNewCarBody()
    {
        // Cars level 6: the new-car step (teach 6) is reached.
        LocalSave.SetInt("BottomCarData0", 5);
        Play.Start(4f);
        Play.Click("TopPanel/btnNewCar");
        Assert.Null(Host.Find("MainWindow"));
        Assert.True(Host.Find("SkinRoot(Clone)").activeInHierarchy);
        Assert.Null(Host.Find("MainRoot(Clone)"));

        // The first new car is free and always skin 14; then the two-hour cool-down runs.
        Play.Click(NewCar);
        Assert.Equal(1, Skins.skinInfoList[14].Level);
        Assert.Equal(1, Skins.skinInfoList.Count(s => s.IsUnlock()));
        Assert.Equal(7200f, Skins.GetNewTime, 0);
        AwaitDelivery();
        Assert.Matches("Cold/txtTime: 01:59:5", Play.Show("SkinWindow"));

        Play.Click("SkinWindow/Root/btnBack/Button");
        Assert.Contains("txtDes: New car can get 10% more coin", Play.Show("NewCarWindow"));
        Assert.NotNull(Host.Find("MainRoot(Clone)"));
        Play.Click("NewCarWindow/Root/btnSure");
        Assert.Equal(1.1f, CarWith(Skins.skinInfoList[14]).GetNewSkinMul(), 3);
        Assert.Matches(@"btnNewCar/txtTime: 01:59:\d\d Get New Car", Play.Show("TopPanel"));
        Assert.Empty(Host.Errors);
    }

    [Fact] public void CoolDownAdsAndSkinLevels() => Sandbox.Run(typeof(SkinTests), nameof(CoolDownBody));

    static void CoolDownBody()
    {
        // A returning player with 6 cars and skins 0..5 (skin 0 at level 2), half an hour away
        // from a cool-down of two hours.
        LocalSave.SetInt("BottomCarData0", 5);
        for (int i = 0; i < 6; i++) LocalSave.SetInt("New_Skin_Level_" + i, i == 0 ? 2 : 1);
        LocalSave.SetBool("HAS_CLICK_SKIN", true);
        LocalSave.SetBool("First_Get_Skin", false);
        LocalSave.SetFloat("GET_NEW_SKIN_TIME", 7200f);
        LocalSave.SetString("QUIT_GAME_RECORD", (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1800).ToString());
        Play.Start(4f);

        // Each level of a skin adds 10 % to the income of the car that carries it.
        Assert.Equal(1.2f, CarWith(Skins.skinInfoList[0]).GetNewSkinMul(), 3);
        Assert.Equal(1.1f, CarWith(Skins.skinInfoList[5]).GetNewSkinMul(), 3);
        Assert.InRange(Skins.GetNewTime, 5390f, 5400f);

        // While it cools down, the button shows an ad and each ad takes an hour off, down to zero.
        Play.Click("TopPanel/btnNewCar");
        Play.Click(NewCar);
        Host.RunFrames(0.1f);
        Assert.InRange(Skins.GetNewTime, 1790f, 1800f);
        Assert.Equal(6, Skins.skinInfoList.Count(s => s.IsUnlock()));
        Play.Click(NewCar);
        Host.RunFrames(0.1f);
        Assert.Equal(0f, Skins.GetNewTime);
        Assert.True(Skins.IsNewSkinReady());
        Assert.Equal(2, Host.Records.Count(r => r == "Ad reward_video 101"));

        // Ready: the next one is free, from the first five's list, and starts the cool-down again.
        Play.Click(NewCar);
        var got = Skins.skinInfoList.Where(s => s.IsUnlock()).Select(s => s.SkinIndex).Except(Enumerable.Range(0, 6)).ToList();
        Assert.Single(got);
        Assert.Contains(got[0], new[] { 6, 7, 8, 9, 12, 14, 15, 16, 17 });
        Assert.Equal(7200f, Skins.GetNewTime, 0);

        // Seven skins for six cars: after the delivery the showroom tells so.
        AwaitDelivery();
        Assert.NotNull(Host.Find("SkinTipWindow"));
        Play.Click("SkinTipWindow/Root/btnSure");
        Assert.Null(Host.Find("SkinTipWindow"));
        Assert.Empty(Host.Errors);
    }
}
