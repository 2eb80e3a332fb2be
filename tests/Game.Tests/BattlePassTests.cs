using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattlePassTests : EngineTest
{
    const string Pass = "UIManager/stateUIParent/EventBattlePass/";
    const string Item0 = Pass + "battlePassItemContent/battlePassItem(Clone)/";
    const string End = "UIManager/popupUIParent/BattlePassEnd/";

    static string Tag { get { return XGameConfigs.instance.battlePassEvent.eventInfo.eventTag; } }

    // the start of a save past the tutorial, with the player's score in the current battle pass
    static void Start(int score)
    {
        LocalDB.updateInnerGameForceGuide(false);
        LoadFirstScene();
        LocalDB.updateEventScore("E2689_" + Tag, score);
    }

    // the battle pass opened, its bar run to the player's score
    static UIBattlePass OpenPass()
    {
        Assert.True(Commands.Show("Screen", UIScreen.EventBattlePass.ToString()));
        Engine.Run(2f);
        return (UIBattlePass)UIManager.Instance.GetUI(UIScreen.EventBattlePass.ToString());
    }

    static string Top() { return UIManager.Instance.GetTopUIName(); }

    [Fact]
    public void TheLevelsShowThoseReachedAndAReachedFreeRewardIsClaimedOnceTheVipOneOnlyBought()
    {
        Start(45);
        UIBattlePass pass = OpenPass();
        Assert.Equal(new[] { "0", "20", "40", "60", "90", "120", "150", "190", "230", "280" }, pass.battlePassItems.Select(i => i.scoreTxt.text));
        Assert.False(pass.battlePassItems[9].gameObject.activeSelf);
        Assert.Equal("280", pass.championItem.scoreTxt.text);
        Assert.Equal(new[] { true, true, true, false, false, false, false, false, false, false }, pass.battlePassItems.Select(i => i.checkPoint.activeSelf));

        Assert.True(Commands.Click(Item0 + "FreeReward"));
        Assert.Equal(UITip.GetGood.ToString(), Top());
        Assert.Equal(200, LocalDB.gold);
        Assert.True(pass.battlePassItems[0].freeGot.activeSelf);
        Assert.True(Commands.Click("UIManager/tipUIParent/GetGood/normalPanel/OkNor"));
        // claimed, or not reached (the champion's): the reward's intro, nothing granted; Back closes the levels' intros
        // first, then the champion's
        Assert.True(Commands.Click(Item0 + "FreeReward"));
        Assert.True(Commands.Click(Pass + "championItem/FreeReward"));
        Assert.Equal(200, LocalDB.gold);
        Assert.True(pass.battlePassItems[0].freeItemIntro.active && pass.championItem.freeItemIntro.active);
        UIManager.Instance.OnBack();
        Assert.True(!pass.battlePassItems[0].freeItemIntro.active && pass.championItem.freeItemIntro.active);
        UIManager.Instance.OnBack();
        Assert.False(pass.championItem.freeItemIntro.active);
        Assert.Equal(UIScreen.EventBattlePass.ToString(), Top());

        // the VIP reward without the battle pass bought: its purchase, which billing leaves unpaid
        Assert.True(Commands.Click(Item0 + "VipReward"));
        Assert.Equal(UIPopup.BattlePassBilling.ToString(), Top());
        Assert.Equal(0, LocalDB.diamond);
        Assert.False(pass.battlePassItems[0].vipGot.activeSelf);
    }

    [Fact]
    public void AChestOpenedInTheTipMarksItsLevelAsTheItemReadsItAndTheRedDotCountsVipRewardsOnlyBought()
    {
        Start(25);
        var pack = new GetGoodTip.GetGoodTipDataPack
        {
            goodSource = XGlobal.GoodSource.BattlePass,
            goods = new List<XGlobal.GoodData> { new XGlobal.GoodData { chestType = XGameConfigs.ChestType.D_Chest } },
            body = new BattlePassItem.BattlePassItemData { level = 0, score = 20, isVip = false }
        };
        UIManager.Instance.ShowUI(UIType.Tip, UITip.GetGood.ToString(), pack);
        Engine.Run(3f);
        Assert.True(Commands.Click("UIManager/tipUIParent/GetGood/chestPanel/OkChest"));
        UIBattlePass pass = OpenPass();
        Assert.Equal(new[] { false, true, false }, pass.battlePassItems.Take(3).Select(i => i.freeGot.activeSelf));

        // leaving: the first level's free reward is still to claim; once claimed, nothing is (the VIP ones not bought)
        UIManager.Instance.OnBack();
        Assert.True(XGlobal.hasCanReceiveBattlePassReward);
        OpenPass();
        Assert.True(Commands.Click(Item0 + "FreeReward"));
        Assert.True(Commands.Click("UIManager/tipUIParent/GetGood/normalPanel/OkNor"));
        UIManager.Instance.OnBack();
        Assert.False(XGlobal.hasCanReceiveBattlePassReward);

        // bought: the VIP rewards count and are granted
        LocalDB.battlePassVipState = true;
        OpenPass();
        Assert.False(pass.battlePassItems[0].vipLock.activeSelf);
        Assert.True(Commands.Click(Item0 + "VipReward"));
        Assert.Equal(2, LocalDB.diamond);
        Assert.True(pass.battlePassItems[0].vipGot.activeSelf);
    }

    [Fact]
    public void TheSeasonsEndShowsThePlayersLevelAndOpensTheRankAndTheBattlePass()
    {
        Start(95);
        Assert.True(RunUntil(() => XGlobal.instance.myselfPlayer != null));
        XGameConfigs.instance.battlePassEvent.eventInfo.finishTime = "2020-01-01-0-0-0";
        Assert.True(Commands.Show("Screen", "EventSelect"));
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/BattlepassEvent"));
        Assert.Equal(UIPopup.BattlePassEnd.ToString(), Top());
        Assert.Equal(new[] { "05", "Silver" }, new[] { Shown(End + "eventLevelImg/Text"), Shown(End + "finalEventLevelTxt") });
        Assert.True(GameObject.Find(End + "waitEventTip") != null && GameObject.Find(End + "BtnUpdate") == null);

        Assert.True(Commands.Click(End + "Btn-Leaderboard"));
        Assert.Equal(UIScreen.EventRank.ToString(), UIManager.Instance.GetTopScreenName());
        Assert.True(Commands.Click(End + "Btn-BattlePass"));
        Assert.Equal(UIScreen.EventBattlePass.ToString(), UIManager.Instance.GetTopScreenName());
    }

    static string Shown(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void TheSeasonsEndCountsLevelsPastTheLastAndOffersAGameWithTheNewSeason()
    {
        Start(280 + 2 * 50 + 10);
        Assert.True(RunUntil(() => XGlobal.instance.myselfPlayer != null));
        XGlobal.hasNewVersionEvent = true;
        try
        {
            Assert.True(Commands.Show("Popup", UIPopup.BattlePassEnd.ToString()));
            Assert.Equal(new[] { "12", "GrandChampion" }, new[] { Shown(End + "eventLevelImg/Text"), Shown(End + "finalEventLevelTxt") });
            Assert.Null(GameObject.Find(End + "waitEventTip"));
            Assert.True(Commands.Click(End + "BtnUpdate"));
            Assert.Equal(UITip.UpdateApk.ToString(), Top());
        }
        finally { XGlobal.hasNewVersionEvent = false; }
    }
}
