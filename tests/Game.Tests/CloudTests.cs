using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CloudTests : EngineTest
{
    [Fact]
    public void StartTakesTheServersTimeForTheDailyCounters()
    {
        LocalDB.updateServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        LocalDB.updateLoginReward(false);
        LocalDB.eventSyncSuccess = false;
        Server.clockOffset = 86400;
        try
        {
            LoadFirstScene();
            Assert.True(RunUntil(() => LocalDB.eventSyncSuccess));
            Assert.InRange(LocalDB.serverTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 86390, 86410);
            Assert.True(LocalDB.hasLoginReward);
        }
        finally
        {
            Server.clockOffset = 0;
            LocalDB.updateServerTime(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }
    }

    [Fact]
    public void GarageFetchesMailNoticesAndActivitiesAndADeletedMailIsGone()
    {
        string folder = Path.Combine(dataPath, "server");
        Directory.CreateDirectory(folder);
        string first = Guid.NewGuid().ToString("N"), second = Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(folder, "mail.json"), "[{\"mailId\":\"" + first + "\",\"mailTitle\":\"Welcome\",\"goodsList\":[{\"goodType\":1,\"good_Value_Int\":500}]},"
            + "{\"mailId\":\"" + second + "\",\"mailTitle\":\"Sorry\"}]");
        File.WriteAllText(Path.Combine(folder, "notice.json"), "[{\"noticeId\":\"n1\",\"bigTitle\":\"Season 1\"}]");
        File.WriteAllText(Path.Combine(folder, "activity.json"), "[{\"activityId\":\"a1\",\"goodsList\":[{\"goodsType\":2,\"goodsNum\":1},{\"goodsType\":3,\"goodsNum\":1}]}]");
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", folder);
        try
        {
            LoadFirstScene();
            Commands.Run("load Garage", TextWriter.Null);
            XGlobal global = XGlobal.instance;
            Assert.True(RunUntil(() => global.mailDataList.Count == 2 && global.noticeDataList.Count == 1 && global.activityDataList.Count == 1));
            Assert.Equal(500, global.mailDataList[0].goodsList[0].good_Value_Int);
            Assert.Equal("Season 1", global.noticeDataList[0].bigTitle);
            Assert.Equal(XGlobal.GoodsType.Car, global.activityDataList[0].goodsList[0].goodsType);
            Assert.NotEqual(XGlobal.GoodsType.Wheel, global.activityDataList[0].goodsList[1].goodsType);

            Assert.True(global.checkHasUnreadMail());
            global.mailDataList[0].updateReadState(true);
            Assert.True(global.checkHasUnreadMail());
            global.mailDataList[1].updateReadState(true);
            Assert.False(global.checkHasUnreadMail());

            IvyCloudNew.Instance.DeleteMail(first, null);
            bool fetched = false;
            Engine.Run(0.5f);
            global.requestMailData(() => fetched = true);
            Assert.True(RunUntil(() => fetched));
            Assert.Equal(new[] { second }, global.mailDataList.Select(m => m.mailId));
            Assert.False(global.checkHasUnreadMail());
        }
        finally { Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null); }
    }

    [Fact]
    public void ARefreshedFacebookUidIsTheOneSent()
    {
        LocalDB.updateFacebookUid("yin.evvara");
        string uid = IvyCloud.Instance.GetUid(true);
        Assert.Equal(LocalDB.facebookUid, uid);
    }

    [Fact]
    public void WithoutNetworkTheRequestsFailAndTheGameGoesOnWithNone()
    {
        Environment.SetEnvironmentVariable("GAME_NETWORK", "none");
        try
        {
            LocalDB.eventSyncSuccess = false;
            LocalDB.updateInnerGameForceGuide(false);
            LoadFirstScene();
            var title = UIManager.Instance.GetUI(UIScreen.MainMenu.ToString());
            Assert.True(RunUntil(() => title.transform.Find("touristBtn").gameObject.activeSelf));
            bool fetched = false;
            XGlobal.instance.requestMailData(() => fetched = true);
            Assert.True(RunUntil(() => fetched));
            Assert.Empty(XGlobal.instance.mailDataList);
            Assert.False(XGlobal.instance.checkHasUnreadMail());
            Assert.False(LocalDB.eventSyncSuccess);
        }
        finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
    }

    static Transform Rank { get { return UIManager.Instance.GetUI("Rank").transform; } }

    static string Shown(string path)
    {
        return Rank.Find(path).GetComponent<Text>().text;
    }

    static string[] Rows()
    {
        return Rank.GetComponentsInChildren<RankItemScrollCallBack>()
            .Select(r => r.rankNumTxt.text + " " + r.playerNameTxt.text + " " + r.playerTimeTxt.text + " " + r.carNameTxt.text + " " + r.countryImg.sprite.name).ToArray();
    }

    // opens the board and waits for its answer
    static void OpenRank()
    {
        Assert.True(Commands.Show("Popup", "Rank"));
        Engine.Run(1f);
    }

    [Fact]
    public void LeaderboardListsTheEventsScoresWithThePlayersRowFirst()
    {
        LocalDB.updateInnerGameForceGuide(false);
        LoadFirstScene();
        Engine.Run(1f);
        string tag = "T" + Guid.NewGuid().ToString("N");
        string board = "E2689_" + tag;
        XGameConfigs.instance.battlePassEvent.eventInfo.eventTag = tag;
        LocalDB.updateDeviceCloudUid("me" + tag);
        LocalDB.updateDriverName("Me");

        OpenRank();
        Assert.True(Rank.Find("RankFailed").gameObject.activeSelf);
        Assert.Empty(Rows());
        Assert.True(Commands.Click("UIManager/popupUIParent/Rank/Close"));

        // other players' scores, then a board without the player
        Post("/Rank/submitScore", "uid", "ann" + tag, "rankTag", board, "score", "95000");
        Post("/Table/saveJsonData", "uid", "ann" + tag, "tableTag", "U2689_", "data", "{\"name\":\"Ann\",\"country\":\"DE\"}");
        Post("/Table/saveJsonData", "uid", "ann" + tag, "tableTag", board, "data", "{\"carName\":\"Car2\"}");
        Post("/Rank/submitScore", "uid", "bob" + tag, "rankTag", board, "score", "80000");
        Post("/Table/saveJsonData", "uid", "bob" + tag, "tableTag", "U2689_", "data", "{\"name\":\"Bob\",\"country\":\"JP\"}");
        OpenRank();
        Assert.False(Rank.Find("RankFailed").gameObject.activeSelf);
        Assert.Equal(new[] { "-1", "Me" }, new[] { Shown("BG/Player/RankNum"), Shown("BG/Player/Name") });
        Assert.Equal(new[] { "1 Ann 01:35:00 Car2 DE", "2 Bob 01:20:00  JP" }, Rows());
        Assert.True(Commands.Click("UIManager/popupUIParent/Rank/Close"));

        // the player's own, as an event race's end sends it
        var me = new ParsePlayer { name = "Me", countryCode = "US", carName = "Car1" };
        me.saveAllUserInfo();
        me.saveAllEventInfo(null, tag, 0);
        EvvaraCloud.Instance.SubmitScoreAES(null, LocalDB.serverTime, LocalDB.uniqueCloudUid, LocalDB.deviceCloudUid, board, 88000);
        Engine.Run(1f);
        OpenRank();
        Assert.Equal(new[] { "2", "Me", "01:28:00" }, new[] { Shown("BG/Player/RankNum"), Shown("BG/Player/Name"), Shown("BG/Player/Time") });
        Assert.Equal(new[] { "1 Ann 01:35:00 Car2 DE", "2 Me 01:28:00 Car1 US", "3 Bob 01:20:00  JP" }, Rows());
    }
}
