using UnityEngine;
using Xunit;

public class SaveTests : EngineTest
{
    [Fact]
    public void ProgressReadsBackAfterARestart()
    {
        LoadFirstScene();
        int startGold = LocalDB.gold, startDiamond = LocalDB.diamond;
        LocalDB.updateGold(5000f);
        LocalDB.updateGold(-1200f);
        LocalDB.updateDiamond(30f);
        LocalDB.updateDiamond(-5f);
        LocalDB.updateCarUnlocked(1, "Evo", true);
        LocalDB.updateCurCarIdx(1);
        LocalDB.updateCarCurSTATE("Evo", 2, LocalDB.UpStateCar.WHEEL);
        LocalDB.updateControlMode(LocalDB.ControlMode.Tilt);
        LocalDB.updateMusicVol(0.25f);
        Engine.Step();

        PlayerPrefs.Load();
        Assert.Equal(startGold + 3800, LocalDB.gold);
        Assert.Equal(startDiamond + 25, LocalDB.diamond);
        Assert.True(LocalDB.isCarUnlocked(1, "Evo"));
        Assert.False(LocalDB.isCarUnlocked(2, "Bumblebee"));
        Assert.Equal(1, LocalDB.curCarIdx);
        Assert.Equal(2, LocalDB.getCarCurState("Evo", LocalDB.UpStateCar.WHEEL));
        Assert.Equal(LocalDB.ControlMode.Tilt, LocalDB.controlMode);
        Assert.Equal(0.25f, LocalDB.musicVolume);
    }

    [Fact]
    public void CarStatsFollowUpgradeLevelsLessWear()
    {
        LoadFirstScene();
        XGameConfigs cfg = XGameConfigs.instance;
        XGameConfigs.Car golf = cfg.cars[0];
        int maxLevel = golf.upgradePrices.Length;
        LocalDB.updateCarTopSpeedLevel(golf.name, maxLevel);
        LocalDB.updateCarHandleLevel(golf.name, 2);

        XUser.CarData fresh = new XUser.CarData(golf);
        Assert.Equal(golf.topSpeed + maxLevel * cfg.topSpeedPerLevel, fresh.RealTopSpeed);
        Assert.Equal(fresh.MaxTopSpeed, fresh.RealTopSpeed);
        Assert.Equal(golf.handle + 2 * cfg.handlePerLevel, fresh.RealHandle);
        Assert.Equal(golf.nosSpeed, fresh.RealNosSpeed);

        LocalDB.updateCarReducedMaintainNum(golf.name, XGlobal.XReadOnly.MAX_MAINTAIN_NUM / 2f);
        XUser.CarData worn = new XUser.CarData(golf);
        int lost = maxLevel / 2;
        Assert.Equal(maxLevel - lost, worn.realTopSpeedLevel);
        Assert.True(worn.RealTopSpeed < fresh.RealTopSpeed);
        Assert.Equal(2, worn.normalHandleLevel);
    }

    [Fact]
    public void ConfigsLoadAtAwakeWithSaltedPrices()
    {
        LoadFirstScene();
        XGameConfigs.Car evo = XGameConfigs.instance.cars[1];
        Assert.Equal("Evo", evo.name);
        Assert.True(evo.unlockPrice.price < 0);
        Assert.Equal(8000, evo.unlockPrice.price - -928746);
        Assert.NotEmpty(XGameConfigs.instance.matchLevels);
        Assert.NotNull(XGameConfigs.instance.battlePassEvent);
    }

    [Fact]
    public void PlayerModReadsTheCarsSavedMods()
    {
        LoadFirstScene();
        new XUser();
        LocalDB.updateCarCurSTATE("Golf", 1, LocalDB.UpStateCar.Hood);
        LocalDB.updateCarCurSTATE("Golf", 2, LocalDB.UpStateCar.NitroFx);
        var mod = new ModParameter();
        mod.initPlayerMod("Golf");
        Assert.Equal(1, mod.hoodIdx);
        Assert.Equal(2, mod.nitroFxIdx);
        Assert.Equal(0, mod.wheelIdx);
        Assert.Equal(XGlobal.getPlayerName(), mod.licenseStr);
    }

    [Fact]
    public void AGrantedAvatarOrBrandIsOwned()
    {
        LoadFirstScene();
        foreach (XGlobal.GoodType type in new[] { XGlobal.GoodType.Avatar, XGlobal.GoodType.Brand })
        {
            var good = new XGlobal.GoodData { goodType = type, good_Value_Int = 3 };
            Assert.False(XGlobal.instance.checkHasGoodAlready(good));
            XGlobal.getGood(good, XGlobal.GoodSource.Unkonw);
            PlayerPrefs.Load();
            Assert.True(XGlobal.instance.checkHasGoodAlready(good), type.ToString());
        }
    }

    [Fact]
    public void ActivityMatchBuildsItsRaceAndCountsResults()
    {
        LoadFirstScene();
        ActivityMatchData activity = XGlobal.instance.activityMatchData;
        XGameConfigs.Match first = activity.GetCurMatch();
        Assert.Equal(activity.activityLevels[0].scene, first.scene);
        Assert.Equal(activity.tag, first.newRankTag);

        activity.AddTotalCount(1);
        activity.AddWinCount(1);
        Assert.Equal(activity.activityLevels[1].scene, activity.GetCurMatch().scene);
        for (int i = 0; i < ActivityMatchData.failedEliminateCount; i++) activity.AddTotalCount(1);
        Assert.True(activity.CheckNeedBuyReplay());
        activity.ResetFailedCount();
        Assert.False(activity.CheckNeedBuyReplay());
        Assert.Equal(1, activity.GetWinCount());
    }

    [Fact]
    public void ActivityUnlocksAtBattlePassLevelThreeAndStaysUnlocked()
    {
        LoadFirstScene();
        ActivityMatchData activity = XGlobal.instance.activityMatchData;
        string eventId = "E2689_" + XGameConfigs.instance.battlePassEvent.eventInfo.eventTag;
        LocalDB.updateEventScore(eventId, 39);
        Assert.False(activity.CheckActivityUnLock());
        LocalDB.updateEventScore(eventId, 40);
        Assert.True(activity.CheckActivityUnLock());
        LocalDB.updateEventScore(eventId, 0);
        Assert.True(activity.CheckActivityUnLock());
    }
}
