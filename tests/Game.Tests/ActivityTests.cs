using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ActivityTests : EngineTest
{
    const string Activity = "UIManager/stateUIParent/ActivityMatch/";

    // a returning player with the Evo (the ladder allows the Evo and the Bumblebee), on this control, in the garage
    static ActivityMatchData ToGarageWithTheEvo(LocalDB.ControlMode mode)
    {
        LocalDB.updateCarUnlocked(-1, "Evo", true);
        ToGarage(mode);
        return XGlobal.instance.activityMatchData;
    }

    static void OpenActivity()
    {
        Assert.True(Commands.Show("Screen", "EventSelect"));
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/Activity"));
        Assert.Equal(UIScreen.ActivityMatch.ToString(), UIManager.Instance.GetTopScreenName());
    }

    static GameObject Find(string path) { return GameObject.Find(Activity + path); }

    static string[] Cars()
    {
        return System.Array.ConvertAll(Find("carItemContent").GetComponentsInChildren<CarRenderHelper>(),
            c => c.transform.Find("CarName").GetComponent<Text>().text + (c.transform.Find("Lock").gameObject.activeSelf ? " locked" : "")
                + (c.GetComponent<Button>().interactable ? "" : " repair"));
    }

    [Fact]
    public void LadderRaceWonMovesOnAndGivesItsRewardLostCountsAFail()
    {
        ActivityMatchData data = ToGarageWithTheEvo(LocalDB.ControlMode.AutoDrive);
        OpenActivity();
        Assert.Equal(new[] { "Evo", "Bumblebee locked" }, Cars());
        Assert.Equal(3, Find("rewardItemContent").GetComponentsInChildren<ActivityMatchRewardItem>().Length);
        Assert.Equal("0/3", Find("winCountProgressTxt").GetComponent<Text>().text);
        Assert.True(Commands.Click(Activity + "joinBtnContent/Btn_JoinFree"));
        Assert.True(Commands.Click(Activity + "playBtnContent/Button_play"));
        Assert.True(RunUntil(() => RaceScene.instance != null && GameUI.isReady, 30f));
        Assert.Equal("Evo", RaceScene.instance.playerCarEngine.carName);
        Assert.True(RunUntil(() => GameUI.instance.raceOverDlg.isShow, 120f));
        bool won = RaceScene.instance.playerCarEngine.rankIdx == 1;

        int gold = LocalDB.gold;
        Assert.True(Commands.Click("GameUI/RaceOverDlg/BtnBack"));
        Assert.True(RunUntil(() => UIManager.Instance != null && UIManager.Instance.GetTopUIName() == UIScreen.Garage.ToString(), 10f));
        OpenActivity();
        Assert.Equal(won ? "1/3" : "0/3", Find("winCountProgressTxt").GetComponent<Text>().text);
        Assert.Equal(won ? 0 : 1, data.GetFailedCount());
        if (won)
        {
            Assert.Equal(UITip.GetGood.ToString(), UIManager.Instance.GetTopUIName());
            Assert.Equal(gold + 1000, LocalDB.gold);
        }
        else
        {
            Assert.True(RunUntil(() => Find("failedFlagContent/Flag0/X") != null, 1f));
        }
    }

    [Fact]
    public void CarInRepairCantRaceUntilRepairedAndTooManyFailsAskDiamondsToReplay()
    {
        ActivityMatchData data = ToGarageWithTheEvo(LocalDB.ControlMode.AutoDrive);
        data.UpdateFreePlayState(false);
        LocalDB.updateCarReducedMaintainNum("Evo", 100f);
        OpenActivity();
        Assert.Equal(new[] { "Evo repair", "Bumblebee locked" }, Cars());
        // the Evo can't be chosen, the locked Bumblebee is: to unlock, not to race
        Assert.Null(Find("playBtnContent/Button_play"));
        Assert.NotNull(Find("Button_Unlock"));
        // the repair started long enough ago: done, the wear gone
        UIManager.Instance.OnBack();
        LocalDB.startMaintainCar("Evo");
        Server.clockOffset = 2000;
        try
        {
            LocalDB.requestTimeServer();
            Assert.True(RunUntil(() => LocalDB.serverTime >= LocalDB.getCarStartMaintainTime("Evo") + 1000, 5f));
        }
        finally { Server.clockOffset = 0; }
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/Activity"));
        Assert.Equal("Evo", Cars()[0]);
        Assert.Equal(0f, LocalDB.getCarReducedMaintainNum("Evo"));
        Assert.True(Find("playBtnContent/Button_play").GetComponent<Button>().interactable);

        // three races lost: replaying costs diamonds; without them the shop opens
        UIManager.Instance.OnBack();
        data.AddTotalCount(ActivityMatchData.failedEliminateCount);
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/Activity"));
        Assert.Null(Find("playBtnContent/Button_play"));
        Assert.True(Commands.Click(Activity + "joinBtnContent/Btn_JoinDiamond"));
        Assert.Equal(UIPopup.Shop.ToString(), UIManager.Instance.GetTopUIName());
        UIManager.Instance.OnBack();
        LocalDB.updateDiamond(data.replayDiamond + 5 - LocalDB.diamond);
        Assert.True(Commands.Click(Activity + "joinBtnContent/Btn_JoinDiamond"));
        Assert.Equal(5, LocalDB.diamond);
        Assert.Equal(0, data.GetFailedCount());
        Assert.NotNull(Find("playBtnContent/Button_play"));
    }
}
