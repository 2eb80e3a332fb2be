using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CasinoTests : EngineTest
{
    const string Casino = "UIManager/stateUIParent/EventCasino/";
    const string Hub = "UIManager/popupUIParent/EventRacing/";
    class RaceListener : MsgMediator
    {
        public bool raced;
        public void handleMsg(MsgType msgId, object body, Action action1, Action action2) { raced |= msgId == MsgType.RaceNow; }
    }

    // a returning player with this gold and casino record, his cloud login done, the garage's UI up
    static void ToGarage(int gold, int wins, int fails)
    {
        LocalDB.updateInnerGameForceGuide(false);
        PlayerPrefs.SetInt("FirstPlayCasino", 0);
        PlayerPrefs.SetInt("CasinoWinCount", wins);
        PlayerPrefs.SetInt("CasinoFailCount", fails);
        LoadFirstScene();
        LocalDB.updateGold(gold - LocalDB.gold);
        Assert.True(RunUntil(() => XGlobal.instance.myselfPlayer != null));
        TouristLogin();
        XGlobal.instance.casinoMatchList[0].newRankTag = "C" + Guid.NewGuid().ToString("N");
    }

    static void OpenCasino()
    {
        Assert.True(Commands.Show("Popup", "EventRacing"));
        Assert.True(Commands.Click(Hub + "racingCasino"));
        Assert.Equal(UIScreen.EventCasino.ToString(), UIManager.Instance.GetTopScreenName());
    }

    static bool Active(string path) { return GameObject.Find(Casino + path) != null; }
    static string Shown(string path) { return GameObject.Find(Casino + path).GetComponent<Text>().text; }
    static bool PlayersTurn() { return Active("betTipsPanel/Bg/PlayerBetting") && Active("countDownPanel"); }

    [Fact]
    public void CasinoTakesTheBetFindsAnOpponentRaisesInTurnAndRacesHim()
    {
        // a good record: the AI opponent is stronger, so the player bets first
        ToGarage(5000, 4, 1);
        var listener = new RaceListener();
        MsgFacade.registorMediator(listener);
        try
        {
            OpenCasino();
            Assert.True(RunUntil(PlayersTurn, 30f));
            Assert.Equal(4900, LocalDB.gold);
            Assert.Equal("200", Shown("showDetail/Coins/Num"));
            Assert.True(XGlobal.eventCasinoRacerIsAI);
            Assert.Equal(XGlobal.instance.dummyAICasinoRacer.name, Shown("opponentInfo/playerNameTxt"));
            Assert.True(RunUntil(() => Shown("countdownText") == "14", 2f));

            Assert.True(Commands.Click(Casino + "betPanel/BetBtn"));
            Assert.Equal(4800, LocalDB.gold);
            Assert.Equal("300", Shown("showDetail/Coins/Num"));
            // the opponent may raise no more (the config's max bets): he calls, and the race starts
            Assert.True(RunUntil(() => listener.raced, 20f));
            Assert.StartsWith("AI_", XGlobal.instance.opponentPlayer.uid);
            Assert.True(XGlobal.eventRacing);
            Assert.Equal(XGlobal.EventType.Casino, XGlobal.eventType);
            Assert.Equal(new[] { 400, 200 }, new[] { XGlobal.casinoInfo.allBetMoney, XGlobal.casinoInfo.playerBetMoney });
            Assert.Same(XGlobal.instance.casinoMatchList[XGlobal.curCasinoIdx], XGlobal.instance.curCfgMatch);

            // the race against his AI car, then the winner takes the jackpot
            Assert.True(RunUntil(() => RaceScene.instance != null && GameUI.isReady, 30f));
            Assert.Equal(1, RaceScene.instance.getAICarsCount());
            // a best time on the casino's board that this race can't beat: it stays, and shows no new record
            string best = "E2689_" + XGlobal.instance.curCfgMatch.newRankTag;
            LocalDB.updateEventBestMillisecond(1000, best);
            Assert.True(RunUntil(() => GameUI.instance.eventRatingDlg.isShow, 120f));
            Engine.Run(3f);
            Assert.Equal(1000, PlayerPrefs.GetInt("EventBestMs_" + best, 0));
            Assert.Null(GameObject.Find("GameUI/EventRatingDlg/bestTimeTxt/New"));
            bool won = RaceScene.instance.playerCarEngine.rankIdx < 2;
            Assert.Equal(4800 + (won ? 400 : 0), LocalDB.gold);
            Assert.Equal(won, GameObject.Find("GameUI/EventRatingDlg/rankPanel/CasinoReward/Win") != null);
            Assert.True(RunUntil(() => GameObject.Find("GameUI/EventRatingDlg/BtnNext") != null, 5f));
            Assert.True(Commands.Click("GameUI/EventRatingDlg/BtnNext"));
            // back in the garage, at the event hub that the race was started from
            Assert.True(RunUntil(() => UIManager.Instance != null && UIManager.Instance.GetTopUIName() == "EventRacing"));
        }
        finally
        {
            MsgFacade.removeMediator(listener);
            GarageScene.enterEventFlag = false;
            XGlobal.eventRacing = false;
            XGlobal.eventType = XGlobal.EventType.None;
        }
    }

    [Fact]
    public void TooLittleMoneyCantRaiseAndLeavingAsksToConfirm()
    {
        // a player whose country isn't known yet: the opponent is found all the same
        ToGarage(150, 4, 1);
        XGlobal.instance.myselfPlayer.countryCode = null;
        OpenCasino();
        Assert.True(RunUntil(PlayersTurn, 30f));
        Assert.Equal(50, LocalDB.gold);
        Assert.True(Active("betPanel/BetBtn/Nomoney"));
        Assert.False(GameObject.Find(Casino + "betPanel/BetBtn").GetComponent<Button>().interactable);

        Assert.True(Commands.Click(Casino + "ExitBtn"));
        Assert.Equal("100", Shown("tipsPanel/Bg/Content/ExitConfirm/CasinoNum/Coins/Num"));
        Assert.True(Commands.Click(Casino + "tipsPanel/Bg/Content/ExitConfirm/ExitConfirmStayBtn"));
        Assert.False(Active("tipsPanel"));
        Assert.Equal(UIScreen.EventCasino.ToString(), UIManager.Instance.GetTopScreenName());
        Assert.True(Commands.Click(Casino + "ExitBtn"));
        Assert.True(Commands.Click(Casino + "tipsPanel/Bg/Content/ExitConfirm/ExitConfirmExitBtn"));
        Assert.NotEqual(UIScreen.EventCasino.ToString(), UIManager.Instance.GetTopScreenName());
        Assert.Equal(50, LocalDB.gold);
    }

    [Fact]
    public void TheDiamondCasinoTakesItsBetAndRaiseInDiamonds()
    {
        ToGarage(5000, 4, 1);
        LocalDB.updateDiamond(10 - LocalDB.diamond);
        OpenCasino();
        ((UIEventCasino) UIManager.Instance.GetUI(UIScreen.EventCasino.ToString())).casinoType = XGlobal.GoodsId.Diamond;
        Assert.True(RunUntil(PlayersTurn, 30f));
        Assert.True(Commands.Click(Casino + "betPanel/BetBtn"));
        Assert.Equal(new[] { 5000, 8 }, new[] { LocalDB.gold, LocalDB.diamond });
    }

    [Fact]
    public void LessGoldThanTheBaseBetOpensTheShopInsteadOfTheCasino()
    {
        ToGarage(50, 0, 0);
        Assert.True(Commands.Show("Popup", "EventRacing"));
        Assert.True(Commands.Click(Hub + "racingCasino"));
        Assert.Equal(UIPopup.Shop.ToString(), UIManager.Instance.GetTopUIName());
        Assert.Equal(50, LocalDB.gold);
    }

    [Fact]
    public void APlayerOfTheCasinosBoardIsTheOpponentAndABetThatCantReachHisRaceIsGivenBack()
    {
        // a good record: the opponents are sought 11..32 above the car's performance (442)
        ToGarage(5000, 4, 1);
        string tag = XGlobal.instance.casinoMatchList[0].newRankTag;
        Post("/Rank/submitScore", "uid", "ann" + tag, "rankTag", "E2689_" + tag, "score", "462");
        Post("/Table/saveJsonData", "uid", "ann" + tag, "tableTag", "U2689_", "data", "{\"name\":\"Ann\"}");
        Post("/Table/saveJsonData", "uid", "ann" + tag, "tableTag", "E2689_" + tag, "data",
            "{\"carName\":\"Evo\",\"curEvtMchIdx\":\"0\",\"trackFile0\":\"" + RiseSdk.Instance.GetConfig(2) + "/Track/file/none\"}");
        OpenCasino();
        Assert.True(RunUntil(PlayersTurn, 30f));
        Assert.Equal("Ann", Shown("opponentInfo/playerNameTxt"));
        Assert.False(XGlobal.eventCasinoRacerIsAI);
        Assert.Equal(4900, LocalDB.gold);

        // the countdown runs out: the player calls, his recorded track can't be had, the garage gives the bet back
        Assert.True(RunUntil(() => XGlobal.eventRacing, 20f));
        Assert.Equal("ann" + tag, XGlobal.instance.opponentPlayer.uid);
        Assert.True(RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Garage", 60f));
        Assert.Equal(5000, LocalDB.gold);
        XGlobal.eventRacing = false;
        XGlobal.eventType = XGlobal.EventType.None;
    }

    [Fact]
    public void HubShowsTheMailFlagAndTheSeasonsRankRewardOnceAndOpensTheEventScreens()
    {
        ToGarage(1000, 0, 0);
        XGlobal.instance.mailDataList.Add(new XGlobal.MailData { mailId = "m1" });
        Assert.True(Commands.Show("Popup", "EventRacing"));
        Assert.True(GameObject.Find(Hub + "mailBtn/Unread") != null);
        Assert.Null(GameObject.Find(Hub + "uiBattleReward"));

        // the season over, the player ranked 7th on its board: his rank reward, claimed once
        UIManager.Instance.HideUI(UIType.Popup, "EventRacing");
        XGameConfigs.BattlePassEvent season = XGameConfigs.instance.battlePassEvent;
        season.eventInfo.finishTime = "2020-01-01-0-0-0";
        LocalDB.updateEventRank("E2689_" + season.eventInfo.eventTag, 7);
        Assert.True(Commands.Show("Popup", "EventRacing"));
        UIEventBattleReward reward = GameObject.Find(Hub + "uiBattleReward").GetComponent<UIEventBattleReward>();
        Assert.Equal(new[] { "7", "3000", "30" }, new[] { reward.eventRankTxt.text, reward.rewardGoldTxt.text, reward.rewardDiamondTxt.text });
        int diamond = LocalDB.diamond;
        Assert.True(Commands.Click(Hub + "uiBattleReward/claimBtn"));
        Assert.Equal(new[] { 4000, diamond + 30 }, new[] { LocalDB.gold, LocalDB.diamond });
        Assert.True(RunUntil(() => !reward.gameObject.activeSelf, 1f));
        UIManager.Instance.HideUI(UIType.Popup, "EventRacing");
        Assert.True(Commands.Show("Popup", "EventRacing"));
        Assert.False(reward.gameObject.activeSelf);
        Assert.Equal(4000, LocalDB.gold);

        // its panels: the event battle, the rank, the casino
        Assert.True(Commands.Click(Hub + "Event01"));
        Assert.Equal(UIScreen.EventBattle.ToString(), UIManager.Instance.GetTopScreenName());
        Assert.True(Commands.Click(Hub + "RankBtn"));
        Assert.True(UIManager.Instance.GetUI(UIScreen.EventRank.ToString()).isShow);
        Assert.True(Commands.Click(Hub + "racingCasino"));
        Assert.Equal(UIScreen.EventCasino.ToString(), UIManager.Instance.GetTopScreenName());
    }
}
