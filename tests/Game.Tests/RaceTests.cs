using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests : EngineTest
{
    const string MatchList = "UIManager/stateUIParent/SelectMatch/listRoot/";

    // the match picked on the match list, until its race is under way
    static XCarController Race(int match)
    {
        UIManager.Instance.ShowUI(UIType.Screen, UIScreen.SelectMatch.ToString());
        Assert.True(Commands.Click(MatchList + "Match" + match + "/toggle"));
        Assert.True(RunUntil(() => RaceScene.instance != null && GameUI.isReady, 30f));
        return RaceScene.instance.playerCarEngine;
    }

    static bool RunToResults()
    {
        return RunUntil(() => GameUI.instance.raceOverDlg.isShow, 120f);
    }

    static string Label(int row, string label)
    {
        return GameObject.Find("GameUI/RaceOverDlg/Ranks/Rank" + row + "/" + label).GetComponent<Text>().text;
    }

    [Fact]
    public void TutorialRaceGuidesThenGivesItsRewardAndTheGarage()
    {
        LoadFirstScene();
        var steps = new List<GuideItem.GuideType>();
        var texts = new List<string>();
        bool postShown = false;
        Assert.True(RunUntil(() =>
        {
            if (GameUI.instance != null && GameUI.instance.guideTxt.gameObject.activeSelf && !steps.Contains(GuideItem.curGuideType))
            {
                steps.Add(GuideItem.curGuideType);
                texts.Add(GameUI.instance.guideTxt.text);
            }
            postShown |= GameObject.Find("GameUI/InnerGameGuide/" + GuidePostType.Drift) != null;
            return GameUI.instance != null && GameUI.instance.raceOverDlg.isShow;
        }, 120f));
        Assert.Equal(XGlobal.XReadOnly.GUIDE_SCENE, SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { GuideItem.GuideType.Welcome, GuideItem.GuideType.TurnLeft, GuideItem.GuideType.Drift,
            GuideItem.GuideType.Nitro1, GuideItem.GuideType.Nitro2, GuideItem.GuideType.GuideEnd }, steps);
        Assert.Equal(steps.Select(step => I2.Loc.LocalizationManager.GetTranslation(step.ToString())), texts);
        Assert.DoesNotContain(null, texts);
        Assert.False(GuideItem.forceGuiding);
        Assert.True(postShown);
        Assert.Null(GameObject.Find("GameUI/InnerGameGuide/" + GuidePostType.Drift));
        XCarController player = RaceScene.instance.playerCarEngine;
        Assert.EndsWith(XUtils.Tools.convertToMinuteTime((int)(player.totalRunTime * 1000)), GameUI.instance.raceOverDlg.bestTimeTxt.text);
        Assert.Equal(player.rankIdx, int.Parse(GameUI.instance.raceOverDlg.rankTxt.text.Substring(0, 1)));
        Assert.True(LocalDB.getCarReducedMaintainNum(player.carName) > 0f);

        int gold = LocalDB.gold;
        Assert.True(Commands.Click("GameUI/RaceOverDlg/BtnNext"));
        Assert.Equal(gold + XGlobal.XReadOnly.GUIDE_RACE_REWARD, LocalDB.gold);
        Assert.False(LocalDB.hasInnerGameForceGuide);
        Assert.True(RunUntil(() => UIManager.Instance != null && UIManager.Instance.GetTopUIName() == UIScreen.Garage.ToString()));

        // started again, the same save goes to the garage's login, not to the tutorial
        Engine.Reset();
        PlayerPrefs.Load();
        LoadFirstScene();
        Assert.True(RunUntil(() => GameObject.Find("UIManager/stateUIParent/MainMenu/touristBtn") != null));
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MatchListRowsShowTheMatchTypeAndPlace()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        UIManager.Instance.ShowUI(UIType.Screen, UIScreen.SelectMatch.ToString());
        UIMatchListItem item = GameObject.Find(MatchList + "Match0").GetComponent<UIMatchListItem>();
        Assert.Equal("Classic", item.matchType.text);
        Assert.Equal("New York", item.fieldName.text);
    }

    class RaceNowCount : MsgMediator
    {
        public int count;
        public void handleMsg(MsgType msgId, object body, System.Action action1, System.Action action2)
        {
            if (msgId == MsgType.RaceNow) count++;
        }
    }

    [Fact]
    public void ASecondTapOnTheChosenMatchStartsNoSecondRace()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        var races = new RaceNowCount();
        MsgFacade.registorMediator(races);
        try
        {
            UIManager.Instance.ShowUI(UIType.Screen, UIScreen.SelectMatch.ToString());
            Assert.True(Commands.Click(MatchList + "Match0/toggle"));
            Assert.True(Commands.Click(MatchList + "Match0/toggle"));
            Assert.Equal(1, races.count);
        }
        finally { MsgFacade.removeMediator(races); }
    }

    [Fact]
    public void MatchRaceRanksTheRacersThenRatingPaysTheRankRewardInTheGarage()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        UIManager.Instance.ShowUI(UIType.Screen, UIScreen.SelectMatch.ToString());
        Assert.True(Commands.Click(MatchList + "Match2/toggle"));
        Engine.Run(0.5f);
        Assert.False(UILoading.GetInstance().gameObject.activeSelf);

        XCarController player = Race(0);
        Assert.Equal("NewYork", SceneManager.GetActiveScene().name);
        Assert.Equal("1/1", GameUI.instance.lapTxt.text);
        Assert.True(RunToResults());
        XCarController[] ranked = RaceScene.instance.getAllRankedRacers();
        Assert.Equal(4, ranked.Length);
        for (int i = 0; i < ranked.Length; i++)
        {
            Assert.Equal(ranked[i].isAI ? ranked[i].playerName : XGlobal.getPlayerName(), Label(i + 1, "Lab-Player"));
            Assert.Equal(ranked[i].carName, Label(i + 1, "Lab-Car"));
        }
        Assert.StartsWith(player.rankIdx.ToString(), GameUI.instance.raceOverDlg.rankTxt.text);
        Assert.Equal(player.rankIdx, LocalDB.getLevelBestRank(0, 0));
        Assert.Equal(player.totalRunTime, LocalDB.getLevelBestTime(0, 0));

        Assert.True(Commands.Click("GameUI/RaceOverDlg/BtnNext"));
        Assert.True(RunUntil(() => GameUI.instance.ratingDlg.isShow));
        XGameConfigs.Reward reward = XGlobal.instance.curCfgMatch.rankRewards[player.rankIdx - 1];
        int gold = LocalDB.gold, diamond = LocalDB.diamond;
        Assert.True(Commands.Click("GameUI/RatingDlg/BtnNext"));
        Assert.True(RunUntil(() => UIManager.Instance != null && UIManager.Instance.GetTopUIName() == UIScreen.Garage.ToString()));
        Assert.Equal(gold + reward.gold, LocalDB.gold);
        Assert.Equal(diamond + reward.diamond, LocalDB.diamond);

        UIManager.Instance.ShowUI(UIType.Screen, UIScreen.SelectMatch.ToString());
        Assert.Equal(4 - player.rankIdx, GameObject.Find(MatchList + "Match0").GetComponent<UIMatchListItem>().StarCount);
    }

    [Fact]
    public void RaceOverTableFollowsTheFinishAndAgreesWithTheRank()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        XCarController player = Race(0);
        Assert.True(Commands.Press("GameUI/AutoDriftBtn", true));
        Engine.Run(30f);
        Commands.Press("GameUI/AutoDriftBtn", false);
        Assert.True(RunToResults());
        Engine.Run(30f);
        Assert.StartsWith(player.rankIdx.ToString(), GameUI.instance.raceOverDlg.rankTxt.text);
        Assert.Equal(XGlobal.getPlayerName(), Label(player.rankIdx, "Lab-Player"));
        string[] times = Enumerable.Range(1, 4).Select(row => Label(row, "Lab-Time")).ToArray();
        Assert.Equal(times.OrderBy(t => t), times);
    }

    [Fact]
    public void DriftFillsTheNitroBarAndTheNitroButtonSpendsIt()
    {
        ToGarage(LocalDB.ControlMode.Touch);
        XCarController player = Race(0);
        float nitro = player.getTotalNitro();
        Assert.True(Commands.Press("GameUI/RightBtn", true));
        Assert.True(Commands.Press("GameUI/DriftBtn", true));
        Assert.Equal(XCarController.CarState.Drift, player.state);
        Engine.Run(1f);
        Assert.True(player.getTotalNitro() > nitro);
        Assert.Equal(player.getTotalNitro() / XGlobal.XReadOnly.MAX_NITRO, GameUI.instance.nitroBar.fillAmount, 2);
        Commands.Press("GameUI/DriftBtn", false);
        Commands.Press("GameUI/RightBtn", false);

        nitro = player.getTotalNitro();
        Assert.True(Commands.Click("GameUI/NitroBtn"));
        Assert.Equal(XCarController.NosState.Step1, player.nitroState);
        Engine.Run(1f);
        Assert.True(player.getTotalNitro() < nitro);
    }

    [Fact]
    public void SpeedUpPadGivesBackTheNitroConsumptionOfEachCarThatCrossedIt()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        Race(0);
        XRoadSystem road = XRoadSystem.instance;
        Vector3 start = road.pathNodes[0].position, forward = (road.pathNodes[road.GetNextIndex(0)].position - start).normalized;
        var pad = new GameObject("SpeedUp") { layer = LayerMask.NameToLayer("Item") };
        pad.transform.position = start + forward * 15f + Vector3.up * 2f;
        pad.transform.rotation = Quaternion.LookRotation(forward);
        BoxCollider box = pad.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(24f, 4f, 1f);
        pad.AddComponent<Item>().iType = Item.ItemType.SpeedUP;
        XCarController[] cars = RaceScene.instance.getAllRankedRacers();
        Assert.True(RunUntil(() => cars.All(car => Vector3.Dot(car.trans.position - pad.transform.position, forward) > 5f), 20f));
        Engine.Run(3f);
        Assert.All(cars, car => Assert.Equal(10f, car.nitro1Consume));
    }

    [Fact]
    public void AutoDriveSteersLeftTowardANextNodeOnTheLeft()
    {
        LocalDB.updateLevelBestRank(0, 0, 1);
        ToGarage(LocalDB.ControlMode.AutoDrive);
        XCar car = Race(1).car;
        Assert.False(XGlobal.instance.curCfgMatch.antiClockwise);
        Assert.True(RunUntil(() => Mathf.Abs(car.sinA) <= 0.1f && car.nextSinA < -0.1f, 30f));
        Assert.True(car.steerValue < 0f);
    }

    [Fact]
    public void AnAICarsLandingLeavesThePlayersFlyTime()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        XCarController player = Race(0);
        XCarController ai = RaceScene.instance.getAllRankedRacers().First(car => car.isAI);
        float flyTime = GameUI.instance.totalFlyTime;
        ai.trans.position += Vector3.up * 3f;
        Assert.True(RunUntil(() => ai.floating, 2f));
        Assert.True(RunUntil(() => !ai.floating, 5f));
        Assert.False(player.floating);
        Assert.Equal(flyTime, GameUI.instance.totalFlyTime);
    }

    [Fact]
    public void ControlsFollowTheSavedControlMode()
    {
        ToGarage(LocalDB.ControlMode.Tilt);
        XCarController player = Race(0);
        Assert.False(GameObject.Find("GameUI/LeftBtn") != null);
        Input.acceleration = new Vector3(0.5f, 0f, 0f);
        Engine.Step();
        Assert.True(player.inputSteerR.pressed);
        Assert.True(player.inputSteerR.inputValue > 0f);

        MsgFacade.sendMsg(MsgType.BackToGarage);
        Assert.True(RunUntil(() => UIManager.Instance != null && UIManager.Instance.GetTopUIName() == UIScreen.Garage.ToString()));
        LocalDB.updateControlMode(LocalDB.ControlMode.AutoDrive);
        player = Race(0);
        Assert.True(player.car.autoDrive);
        Assert.NotNull(GameObject.Find("GameUI/AutoDriftBtn"));
        Assert.Null(GameObject.Find("GameUI/DriftBtn"));
    }

    [Fact]
    public void TimeTrialRankComesFromItsTimeStars()
    {
        LocalDB.updateLevelBestRank(0, 0, 1);
        ToGarage(LocalDB.ControlMode.AutoDrive);
        XCarController player = Race(2);
        Assert.Equal(0, RaceScene.instance.getAICarsCount());
        Assert.True(RunToResults());
        float[] stars = XGlobal.instance.curCfgMatch.timeStar;
        int rank = player.totalRunTime <= stars[2] ? 1 : player.totalRunTime <= stars[1] ? 2 : player.totalRunTime <= stars[0] ? 3 : 4;
        Assert.Equal(rank, LocalDB.getLevelBestRank(0, 2));
        Assert.Equal(rank, GameUI.instance.raceRank);
    }

    [Fact]
    public void RestartRacesTheSameMatchAgain()
    {
        ToGarage(LocalDB.ControlMode.AutoDrive);
        Race(0);
        RaceScene first = RaceScene.instance;
        XGameConfigs.Match match = XGlobal.instance.curCfgMatch;
        MsgFacade.sendMsg(MsgType.RestartGame);
        Assert.True(RunUntil(() => RaceScene.instance != first && RaceScene.instance != null && GameUI.isReady, 30f));
        Assert.Same(match, XGlobal.instance.curCfgMatch);
        Assert.Equal(match.racers.Length, RaceScene.instance.getAICarsCount());
    }

    // a match of chapter 2, unlocked by the stars of chapter 1, raced on auto drive
    static void RaceInChapter2(int match, System.Action<XCarController> race)
    {
        for (int i = 0; i < 3; i++) LocalDB.updateLevelBestRank(0, i, 1);
        ToGarage(LocalDB.ControlMode.AutoDrive);
        XGlobal.curBigLv = 1;
        try { race(Race(match)); }
        finally { XGlobal.curBigLv = 0; }
    }

    [Fact]
    public void EliminationTakesOutTheLastRacerInTurnUntilThePlayerIsAlone()
    {
        RaceInChapter2(0, player =>
        {
            Assert.Equal(XGameConfigs.MatchType.Elimination, XGlobal.instance.curCfgMatch.type);
            Engine.Run(XGlobal.XReadOnly.ELIMINATION_TIME + 0.1f);
            XCarController[] eliminated = System.Array.FindAll(RaceScene.instance.getAllRankedRacers(), car => car.eliminated);
            Assert.Single(eliminated);
            Assert.False(eliminated[0].gameObject.activeSelf);
            Assert.True(RunToResults());
            Assert.True(player.eliminated);
        });
    }

    [Fact]
    public void ObstacleCarsOfTheMatchStartWhenTheLeaderComesNear()
    {
        RaceInChapter2(1, player =>
        {
            Transform[] points = XRoadSystem.instance.obstacleAiCarPoints.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("Point")).ToArray();
            Assert.Equal(XGlobal.instance.curCfgMatch.obstacleAiCars.Length, points.Length);
            Transform first = points.OrderBy(p => Vector3.Distance(p.position, RaceScene.instance.playerCarEngine.trans.position)).First();
            XCarController obstacle = Object.FindObjectsOfType<XAICar>().Select(c => c.GetComponent<XCarController>()).First(c => c.trans.position == first.position);
            Assert.True(RunUntil(() => obstacle.currentSpeedKPH > 1f, 60f));
            float leader = Vector3.Distance(RaceScene.instance.getAllRankedRacers()[0].trans.position, first.position);
            Assert.InRange(leader, 0f, obstacle.car.activeDis);
        });
    }
}
