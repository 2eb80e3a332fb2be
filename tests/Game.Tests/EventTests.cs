using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : EngineTest
{
    // a player of the event: his board score, user table and event table
    static void AddPlayer(string tag, string uid, string name, int score, string eventTable)
    {
        Post("/Rank/submitScore", "uid", uid, "rankTag", "E2689_" + tag, "score", score.ToString());
        Post("/Table/saveJsonData", "uid", uid, "tableTag", "U2689_", "data", "{\"name\":\"" + name + "\"}");
        Post("/Table/saveJsonData", "uid", uid, "tableTag", "E2689_" + tag, "data", eventTable);
    }

    // the start with the current event under a tag of this test's own, and the player logged into its cloud
    static string StartLoggedIn()
    {
        LoadFirstScene();
        string tag = "T" + Guid.NewGuid().ToString("N");
        XGameConfigs.instance.battlePassEvent.eventInfo.eventTag = tag;
        foreach (XGameConfigs.Match match in XGameConfigs.instance.battlePassEvent.eventMatches) match.newRankTag = tag;
        LocalDB.updateDeviceCloudUid("me" + tag);
        Assert.True(RunUntil(() => XGlobal.instance.myselfPlayer != null));
        return tag;
    }

    static BaseUI UI(string name) { return UIManager.Instance.GetUI(name); }

    static string Shown(BaseUI ui, string path) { return ui.transform.Find(path).GetComponent<Text>().text; }

    class RaceListener : MsgMediator
    {
        public string raced;
        public void handleMsg(MsgType msgId, object body, Action action1, Action action2)
        {
            if (msgId == MsgType.RaceNow)
                raced = XGlobal.instance.opponentPlayer.uid + " " + XGlobal.eventRacing + " " + XGlobal.eventType + " " + XGlobal.curEventMatchIdx
                    + " " + (XGlobal.instance.curCfgMatch == XGameConfigs.instance.battlePassEvent.eventMatches[XGlobal.curEventMatchIdx]);
        }
    }

    [Fact]
    public void TheStartLogsIntoTheEventAndEnteringOpensTheBattleOnlyInTheSeason()
    {
        string tag = StartLoggedIn();
        Assert.Contains("\"name\":\"Player\"", Post("/Table/getAllJsonData", "uid", "me" + tag, "tableTag", "U2689_"));
        Assert.Equal("{\"status\":1,\"data\":1}", Post("/Rank/getUserRank", "uid", "me" + tag, "rankTag", "E2689_" + tag));

        Assert.True(Commands.Show("Screen", "EventSelect"));
        Assert.False(UI("EventSelect").transform.Find("battlepassEventContent/Network").gameObject.activeSelf);
        // Back first closes the activity's info
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/Info"));
        Assert.True(UI("EventSelect").transform.Find("activityInfo").gameObject.activeSelf);
        UIManager.Instance.OnBack();
        Assert.False(UI("EventSelect").transform.Find("activityInfo").gameObject.activeSelf);
        Assert.Equal("EventSelect", UIManager.Instance.GetTopScreenName());
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/BattlepassEvent"));
        Assert.Equal(UIScreen.EventBattle.ToString(), UIManager.Instance.GetTopScreenName());

        // the season over: no battle
        UIManager.Instance.OnBack();
        XGameConfigs.instance.battlePassEvent.eventInfo.finishTime = "2020-01-01-0-0-0";
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/BattlepassEvent"));
        Assert.Equal("EventSelect", UIManager.Instance.GetTopScreenName());

        // not synced: the event is closed
        LocalDB.eventSyncSuccess = false;
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/BattlepassEvent"));
        Assert.Equal(UITip.EventClose.ToString(), UIManager.Instance.GetTopUIName());
        Assert.True(Commands.Click("UIManager/tipUIParent/EventClose/BtnClose"));

        // not logged in: the server crash tip, and the player logs in again
        XGlobal.instance.myselfPlayer = null;
        Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/BattlepassEvent"));
        Assert.Equal(UITip.ServerCrash.ToString(), UIManager.Instance.GetTopUIName());
        Assert.True(RunUntil(() => XGlobal.instance.myselfPlayer != null));
    }

    [Fact]
    public void BattleListsTheOpponentsWithTracksAndRacesTheChosenOne()
    {
        string tag = StartLoggedIn();
        AddPlayer(tag, "ann" + tag, "Ann", 40, "{\"carName\":\"Evo\",\"score\":\"40\",\"curEvtMchIdx\":\"1\",\"trackFile1\":\"http://127.0.0.1/Track/file/a\"}");
        AddPlayer(tag, "bob" + tag, "Bob", 25, "{\"carName\":\"Golf\",\"score\":\"25\",\"curEvtMchIdx\":\"2\",\"trackFile2\":\"http://127.0.0.1/Track/file/b\"}");
        AddPlayer(tag, "cid" + tag, "Cid", 30, "{\"carName\":\"Golf\",\"score\":\"30\"}");
        var listener = new RaceListener();
        MsgFacade.registorMediator(listener);
        try
        {
            Assert.True(Commands.Show("Screen", "EventSelect"));
            Assert.True(Commands.Click("UIManager/stateUIParent/EventSelect/BattlepassEvent"));
            BaseUI battle = UI(UIScreen.EventBattle.ToString());
            Assert.True(RunUntil(() => battle.transform.Find("PlayerItem1").gameObject.activeSelf));
            Assert.False(battle.transform.Find("PlayerItem2").gameObject.activeSelf);
            Assert.Equal(XGlobal.instance.calcCarPerformance(1, 0, 0, 0, 0, false).ToString(), Shown(battle, "PlayerItem0/scoreTxt"));
            Assert.Equal(new[] { "Ann", "40", "Evo" }, new[] { Shown(battle, "opponentInfo/playerNameTxt"), Shown(battle, "opponentInfo/scoreTxt"), Shown(battle, "opponentInfo/carNameTxt") });

            Assert.True(Commands.Click("UIManager/stateUIParent/EventBattle/PlayerItem1/toggleBtn"));
            Assert.False(battle.transform.Find("PlayerItem0/toggleBtn").GetComponent<Toggle>().isOn);
            Assert.Equal(new[] { "Bob", "25", "Golf" }, new[] { Shown(battle, "opponentInfo/playerNameTxt"), Shown(battle, "opponentInfo/scoreTxt"), Shown(battle, "opponentInfo/carNameTxt") });
            Assert.True(Commands.Click("UIManager/stateUIParent/EventBattle/RaceBtn"));
            Assert.Equal("bob" + tag + " True BattlePassEvent 2 True", listener.raced);
        }
        finally
        {
            MsgFacade.removeMediator(listener);
            XGlobal.eventRacing = false;
            XGlobal.eventType = XGlobal.EventType.None;
            XGlobal.curEventMatchIdx = 0;
        }
    }

    [Fact]
    public void AnEventTableReadsBackItsNitroEffectAndLikesByUid()
    {
        string tag = StartLoggedIn();
        new ParsePlayer { carName = "Golf", nitroFxIdx = 2 }.saveAllEventInfo(null, tag, 0);
        var other = new ParsePlayer { uid = "me" + tag };
        bool fetched = false;
        Engine.Run(0.5f);
        other.fetchCurEventParseObj(() => fetched = true, true);
        Assert.True(RunUntil(() => fetched));
        Assert.Equal(2, other.nitroFxIdx);

        var tables = new List<EvvaraEventTable> { EvvaraEventTable.createEventTableByUid("ann", tag), EvvaraEventTable.createEventTableByUid("bob", tag) };
        EvvaraEventTable.updateEventTableListLikeNum(tables, "{\"status\":1,\"data\":{\"bob\":\"4\",\"ann\":\"7\",\"cid\":\"1\"}}");
        Assert.Equal(new[] { 7, 4 }, tables.Select(t => t.likeNum));
    }

    static string[] Rows(BaseUI rank)
    {
        return rank.GetComponentsInChildren<UIEventBattleRankItem>().Where(r => r.gameObject.activeInHierarchy)
            .Select(r => r.rankNumTxt.text + " " + r.nameTxt.text + " " + r.likeNumTxt.text + (r.likeBtn.interactable ? " like" : "")).ToArray();
    }

    [Fact]
    public void RankListsTheEventsPlayersAndALikeIsSavedOncePerPlayer()
    {
        LocalDB.updateInnerGameForceGuide(false);
        string tag = StartLoggedIn();
        AddPlayer(tag, "ann" + tag, "Ann", 40, "{\"carName\":\"Evo\",\"score\":\"40\",\"likeNum\":\"3\"}");
        Assert.True(Commands.Show("Screen", UIScreen.EventRank.ToString()));
        BaseUI rank = UI(UIScreen.EventRank.ToString());
        Assert.True(RunUntil(() => Rows(rank).Length == 2));
        Assert.Equal(new[] { "1 Ann 3 like", "2 Player 0" }, Rows(rank));

        Assert.True(Commands.Click("UIManager/stateUIParent/EventRank/verticalScroll/m_Content/EventRankItem/likeBtn"));
        Assert.True(RunUntil(() => Post("/Table/getAllJsonData", "uid", "ann" + tag, "tableTag", "E2689_" + tag).Contains("\"likeNum\":\"4\"")));
        // shown again before its board came: the replies to the earlier showing add no rows
        UIManager.Instance.OnBack();
        Assert.True(Commands.Show("Screen", UIScreen.EventRank.ToString()));
        Assert.True(Commands.Show("Screen", "EventSelect"));
        Assert.True(Commands.Show("Screen", UIScreen.EventRank.ToString()));
        Assert.True(RunUntil(() => Rows(rank).Length == 2));
        Engine.Run(0.5f);
        Assert.Equal(new[] { "1 Ann 4", "2 Player 0" }, Rows(rank));
    }

    // a returning player on auto drive, logged into the event's cloud, in the garage
    static string ToGarageLoggedIn()
    {
        LocalDB.updateControlMode(LocalDB.ControlMode.AutoDrive);
        LocalDB.updateInnerGameForceGuide(false);
        string tag = StartLoggedIn();
        TouristLogin();
        return tag;
    }

    // the event battle's race against the listed opponent, to its results, claimed, and back to the garage
    static XCarController RaceTheOpponent(Action duringRace, string open = "UIManager/stateUIParent/EventSelect/BattlepassEvent", Action atBoard = null, Action afterNext = null)
    {
        try
        {
            Assert.True(Commands.Show("Screen", "EventSelect"));
            Assert.True(Commands.Click(open));
            Assert.True(RunUntil(() => UI(UIScreen.EventBattle.ToString()).transform.Find("PlayerItem0").gameObject.activeSelf));
            Assert.True(Commands.Click("UIManager/stateUIParent/EventBattle/RaceBtn"));
            Assert.True(RunUntil(() => RaceScene.instance != null && GameUI.isReady, 30f));
            duringRace();
            Assert.True(RunUntil(() => GameUI.instance.eventRatingDlg.isShow, 90f));
            XCarController player = RaceScene.instance.playerCarEngine;
            Assert.Equal(player.rankIdx < 2 ? "1st" : "2nd", GameUI.instance.eventRatingDlg.raceRankIdxTxt.text);
            Engine.Run(3f);
            int gold = LocalDB.gold;
            Assert.True(Commands.Click("GameUI/EventRatingDlg/variantB/BtnNext"));
            Assert.True(LocalDB.gold > gold);
            Engine.Run(2f);
            atBoard?.Invoke();
            Assert.True(Commands.Click("GameUI/EventRatingDlg/BtnNext"));
            afterNext?.Invoke();
            Assert.True(RunUntil(() => UIManager.Instance != null && UIManager.Instance.GetTopScreenName() == UIScreen.Garage.ToString()));
            return player;
        }
        finally
        {
            XGlobal.eventRacing = false;
            XGlobal.eventType = XGlobal.EventType.None;
        }
    }

    // on a device whose culture writes decimal commas too, the track is recorded as on any other and replayed from it
    [Theory]
    [InlineData("")]
    [InlineData("de-DE")]
    public void EventRaceAgainstTheAIUploadsTheTrackThatTheNextPlayerRacesAsTheGhost(string culture)
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try { RaceTheAIThenTheGhostOfThatRace(); }
        finally { CultureInfo.CurrentCulture = before; }
    }

    static void RaceTheAIThenTheGhostOfThatRace()
    {
        string tag = ToGarageLoggedIn();
        // nobody with a track: the AI dummy, raced by an AI car
        XCarController player = RaceTheOpponent(() =>
        {
            Assert.True(XGlobal.instance.IsAIPlayer(XGlobal.instance.opponentPlayer));
            Assert.Equal(1, RaceScene.instance.getAICarsCount());
            Assert.Null(PlayerRecord.Instance.getOpponentCarTrans());
        }, atBoard: () =>
        {
            // a first win is a new best time: its reward holds the new-record bonus
            EventRatingDlg dlg = GameUI.instance.eventRatingDlg;
            Assert.True(RaceScene.instance.playerCarEngine.rankIdx < 2);
            Assert.Equal(typeof(EventRatingDlg).GetMethod("getEventReward", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { true, true }).ToString(), dlg.rewardNumTxt.text);
        });
        Assert.Equal(player.rankIdx < 2 ? 1 : 0, LocalDB.get1stCount);
        string table = Post("/Table/getAllJsonData", "uid", "me" + tag, "tableTag", "E2689_" + tag);
        Assert.Contains("\"trackFile0\":\"http", table);
        Assert.Equal("{\"status\":1,\"data\":1}", Post("/Rank/getUserRank", "uid", "me" + tag, "rankTag", "E2689_" + tag));
        // its records, time:x,y,z,angles,brake,nitro,node count,node distance:, read the same everywhere
        string[] track = System.Text.Encoding.UTF8.GetString(PlayerRecord.Instance.getTrackRecordByteData()).Split(':');
        Assert.All(track.Where((field, i) => i % 2 == 1), record => Assert.Equal(10, record.Split(',').Length));

        // another player: the first one is his opponent, his recorded track the ghost
        LocalDB.updateDeviceCloudUid("other" + tag);
        XGlobal.instance.loginEvvaraCloud();
        Assert.True(RunUntil(() => XGlobal.instance.myselfPlayer.uid == "other" + tag));
        RaceTheOpponent(() =>
        {
            Assert.Equal("me" + tag, XGlobal.instance.opponentPlayer.uid);
            Assert.Equal(0, RaceScene.instance.getAICarsCount());
            Transform ghost = PlayerRecord.Instance.getOpponentCarTrans();
            Vector3 start = ghost.position;
            Assert.True(Vector3.Distance(start, RaceScene.instance.playerCarEngine.trans.position) < 10f);
            Engine.Run(5f);
            Assert.True(Vector3.Distance(start, ghost.position) > 20f);
        });
        Assert.Contains("\"other" + tag + "\"", Post("/Table/getAllJsonData", "uid", "other" + tag, "tableTag", "E2689_" + tag));
    }

    [Fact]
    public void EventResultsBoardListsThePlayersAroundThePlayer()
    {
        string tag = ToGarageLoggedIn();
        // five players above and four below: on a board of 7 rows or more the player's new rank moves into place
        for (int i = 1; i <= 9; i++) AddPlayer(tag, "p" + i + tag, "P" + i, i <= 5 ? 40 + i : 2, "{\"carName\":\"Evo\"}");
        RaceTheOpponent(() => { }, atBoard: () =>
        {
            EventRatingDlg dlg = GameUI.instance.eventRatingDlg;
            Assert.Contains("6 Player", dlg.verticalScroll.content.GetComponentsInChildren<RatePosItem>().Select(r => r.rankNumTxt.text + " " + r.playerNameTxt.text));
            Assert.True(RunUntil(() => dlg.myselfItem.transform.localScale == Vector3.one, 5f));
            Assert.Equal(1f, dlg.rankListCanvasGroup.alpha);
            Assert.Empty(Engine.errors);
        });
    }

    [Fact]
    public void AWornCarAfterAnEventRaceGoesThroughTheMaintainPopupToTheGarage()
    {
        ToGarageLoggedIn();
        LocalDB.updateCarReducedMaintainNum(XGlobal.instance.getCarNameByIdx(LocalDB.curCarIdx), 80f);
        RaceTheOpponent(() => { }, afterNext: () =>
        {
            Assert.True(RunUntil(() => GameObject.Find("UIManager/popupUIParent/Maintain") != null));
            Assert.True(Commands.Click("UIManager/popupUIParent/Maintain/BtnNot"));
        });
    }

    [Fact]
    public void BackFromARaceTheHubStartedTheHubShowsTheLevelUpOfAWinThatPassedALevel()
    {
        string tag = ToGarageLoggedIn();
        int score = 18;
        LocalDB.updateEventScore("E2689_" + tag, score);
        Assert.True(Commands.Show("Popup", "EventRacing"));
        try
        {
            XCarController player = RaceTheOpponent(() => { }, "UIManager/popupUIParent/EventRacing/Event01");
            bool passed = XGlobal.instance.getEventTotalLevel(LocalDB.getEventScore("E2689_" + tag), true) > XGlobal.instance.getEventTotalLevel(score, true);
            Assert.Equal(player.rankIdx < 2, passed);
            Assert.Equal("EventRacing", UIManager.Instance.GetTopUIName());
            Assert.Equal(passed, GameObject.Find("UIManager/popupUIParent/EventRacing/battlePassLevelDlg") != null);
        }
        finally
        {
            GarageScene.enterEventFlag = false;
        }
    }
}
