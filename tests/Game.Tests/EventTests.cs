using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EventTests : EngineTest
{
    static readonly HttpClient http = new HttpClient();

    // another player's request, sent to the server stand-in as the game would
    static string Post(string path, params string[] fields)
    {
        var form = new Dictionary<string, string>();
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        return http.PostAsync(RiseSdk.Instance.GetConfig(2) + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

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

    static string[] Rows(BaseUI rank)
    {
        return rank.GetComponentsInChildren<UIEventBattleRankItem>().Where(r => r.gameObject.activeInHierarchy)
            .Select(r => r.rankNumTxt.text + " " + r.nameTxt.text + " " + r.likeNumTxt.text + (r.likeBtn.interactable ? " like" : "")).ToArray();
    }

    [Fact]
    public void RankListsTheEventsPlayersAndALikeIsSavedOncePerPlayer()
    {
        string tag = StartLoggedIn();
        AddPlayer(tag, "ann" + tag, "Ann", 40, "{\"carName\":\"Evo\",\"score\":\"40\",\"likeNum\":\"3\"}");
        Assert.True(Commands.Show("Screen", UIScreen.EventRank.ToString()));
        BaseUI rank = UI(UIScreen.EventRank.ToString());
        Assert.True(RunUntil(() => Rows(rank).Length == 2));
        Assert.Equal(new[] { "1 Ann 3 like", "2 Player 0" }, Rows(rank));

        Assert.True(Commands.Click("UIManager/stateUIParent/EventRank/verticalScroll/m_Content/EventRankItem/likeBtn"));
        Assert.True(RunUntil(() => Post("/Table/getAllJsonData", "uid", "ann" + tag, "tableTag", "E2689_" + tag).Contains("\"likeNum\":\"4\"")));
        UIManager.Instance.OnBack();
        Assert.True(Commands.Show("Screen", UIScreen.EventRank.ToString()));
        Assert.True(RunUntil(() => Rows(rank).Length == 2));
        Assert.Equal(new[] { "1 Ann 4", "2 Player 0" }, Rows(rank));
    }
}
