using Host;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    // a returning player: the forced in-race tutorial is done
    static UIMainMenu StartToTitle()
    {
        LocalDB.updateInnerGameForceGuide(false);
        LoadFirstScene();
        var title = (UIMainMenu)UIManager.Instance.GetUI(UIScreen.MainMenu.ToString());
        Assert.True(RunUntil(() => title.transform.Find("touristBtn").gameObject.activeSelf));
        return title;
    }

    [Fact]
    public void TitleLoadsTheCarBundlesThenOffersLogin()
    {
        UIMainMenu title = StartToTitle();
        Assert.Equal("100%", title.transform.Find("progressTxt").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(title.transform.Find("facebookBtn").gameObject.activeSelf);
        Assert.False(title.transform.Find("progressPanel").gameObject.activeSelf);
        foreach (XGameConfigs.Car car in XGameConfigs.instance.cars)
            Assert.True(car.standard != null && car.lowpoly != null, car.name);
        Assert.Equal(UIScreen.MainMenu.ToString(), UIManager.Instance.GetTopUIName());
    }

    [Fact]
    public void TitleStillOffersLoginWhenTheCdnIsDown()
    {
        string cdn = System.Environment.GetEnvironmentVariable("GAME_CDN_URL");
        System.Environment.SetEnvironmentVariable("GAME_CDN_URL", "http://127.0.0.1:9/cdn/");
        try
        {
            StartToTitle();
            Assert.NotNull(XGameConfigs.instance.cars[0].standard);
            Assert.Null(XGameConfigs.instance.cars[2].standard);
        }
        finally { System.Environment.SetEnvironmentVariable("GAME_CDN_URL", cdn); }
    }

    [Fact]
    public void DownloadPopupGetsItsSizeAfterTheMainBundleFailedAtTheTitle()
    {
        // the SDK names a bundle version that the CDN doesn't hold
        AssetBundleTool.Instance.parseABData("{\"ABVersion\":{\"v9\":\"1\"}}");
        StartToTitle();
        Assert.Null(XGameConfigs.instance.cars[0].standard);
        Engine.Run(1f);

        UIManager.Instance.ShowUI(UIType.Tip, UITip.AssetBundleTip.ToString(),
            new DownloadABDlg.DownloadData { carConfigData = XGameConfigs.instance.matchLevels[0].matches[0], rangeCarABNamesArray = new[] { "scene_newyork" } });
        var download = GameObject.Find("UIManager/tipUIParent/AssetBundleTip/downloadBtn").GetComponent<UnityEngine.UI.Button>();
        Assert.True(RunUntil(() => download.interactable));
    }

    [Fact]
    public void BundleGroupIsNewestOnlyWhenAllItsBundlesAreSaved()
    {
        StartToTitle();
        AssetBundleTool tool = AssetBundleTool.Instance;
        Assert.Equal(AbGroupWillDownState.newest, tool.GetABDownloadGroupIsUpdate(new[] { "car_a", "car_b" }));
        Assert.Equal(AbGroupWillDownState.willdownload, tool.GetABDownloadGroupIsUpdate(new[] { "scene_tokyo", "car_a" }));
        Assert.Equal(AbGroupWillDownState.willdownload, tool.GetABDownloadGroupIsUpdate(new[] { "car_x", "car_a" }));
    }

    class GuideListener : MsgMediator
    {
        public bool guideAsked;
        public void handleMsg(MsgType msgId, object body, System.Action action1, System.Action action2) { guideAsked |= msgId == MsgType.ShowGuideScene; }
    }

    [Fact]
    public void NewPlayerIsSentToTheTutorialRace()
    {
        var listener = new GuideListener();
        MsgFacade.registorMediator(listener);
        try
        {
            LoadFirstScene();
            var title = UIManager.Instance.GetUI(UIScreen.MainMenu.ToString());
            Assert.True(RunUntil(() => !title.isShow));
            Assert.True(listener.guideAsked);
            Assert.NotEqual(UIScreen.Garage.ToString(), UIManager.Instance.GetTopScreenName());
        }
        finally { MsgFacade.removeMediator(listener); }
    }

    [Fact]
    public void TouristEntersTheGarageAndFacebookIsRefused()
    {
        UIMainMenu title = StartToTitle();
        Assert.True(Commands.Click("UIManager/stateUIParent/MainMenu/facebookBtn"));
        Engine.Run(0.5f);
        Assert.True(title.isShow);
        Assert.Equal(UIScreen.MainMenu.ToString(), UIManager.Instance.GetTopUIName());

        Assert.True(Commands.Click("UIManager/stateUIParent/MainMenu/touristBtn"));
        Assert.Equal(UIScreen.Garage.ToString(), UIManager.Instance.GetTopUIName());
        Assert.False(title.gameObject.activeSelf);
    }

    [Fact]
    public void BackClosesAPopupThenAsksToQuit()
    {
        StartToTitle();
        Assert.True(Commands.Click("UIManager/stateUIParent/MainMenu/touristBtn"));
        UIManager.Instance.ShowUI(UIType.Popup, UIPopup.Shop.ToString());
        Assert.Equal(UIPopup.Shop.ToString(), UIManager.Instance.GetTopUIName());

        MsgFacade.sendMsg(MsgType.OnBack);
        Assert.False(UIManager.Instance.GetUI(UIPopup.Shop.ToString()).gameObject.activeSelf);
        Assert.Equal(UIScreen.Garage.ToString(), UIManager.Instance.GetTopUIName());

        MsgFacade.sendMsg(MsgType.OnBack);
        Assert.Equal(UITip.QuitGame.ToString(), UIManager.Instance.GetTopUIName());
    }

    [Fact]
    public void ShopTradesDiamondsForGoldOnlyWhenTheyAreThere()
    {
        LoadFirstScene();
        LocalDB.updateDiamond(4 - LocalDB.diamond);
        int gold = LocalDB.gold;
        UIManager.Instance.ShowUI(UIType.Popup, UIPopup.Shop.ToString());
        Assert.True(Commands.Click("UIManager/popupUIParent/Shop/diamondContent/Box 1"));
        Assert.Equal(gold, LocalDB.gold);
        Assert.Equal(4, LocalDB.diamond);

        LocalDB.updateDiamond(1);
        Assert.True(Commands.Click("UIManager/popupUIParent/Shop/diamondContent/Box 1"));
        Assert.Equal(gold + 2500, LocalDB.gold);
        Assert.Equal(0, LocalDB.diamond);

        Assert.True(Commands.Click("UIManager/popupUIParent/Shop/diamondContent/Box 2"));
        Engine.Run(0.1f);
        Assert.Equal(gold + 2500, LocalDB.gold);
        Assert.Equal(0, LocalDB.diamond);
    }

    [Fact]
    public void MaintainDialogRepairsForGoldOrSendsToTheShop()
    {
        StartToTitle();
        Assert.True(Commands.Click("UIManager/stateUIParent/MainMenu/touristBtn"));
        LocalDB.updateCarUnlocked(1, "Evo", true);
        LocalDB.updateCurCarIdx(1);
        LocalDB.updateCarReducedMaintainNum("Evo", 50f);
        int price = 50 * 1 * 3;
        LocalDB.updateGold(price - 1 - LocalDB.gold);

        MsgFacade.sendMsg(MsgType.ShowMaintainDlg);
        BaseUI maintain = UIManager.Instance.GetUI("Maintain");
        Assert.True(maintain.isShow);
        Assert.Equal(price.ToString(), maintain.transform.Find("goldNumTxt").GetComponent<UnityEngine.UI.Text>().text);
        Assert.False(Commands.Click("UIManager/popupUIParent/Maintain/Btn-Subs_Repair"));
        Assert.True(Commands.Click("UIManager/popupUIParent/Maintain/Btn-Repair"));
        Assert.Equal(price - 1, LocalDB.gold);
        Assert.Equal(UIPopup.Shop.ToString(), UIManager.Instance.GetTopUIName());

        MsgFacade.sendMsg(MsgType.OnBack);
        LocalDB.updateGold(1);
        MsgFacade.sendMsg(MsgType.ShowMaintainDlg);
        Assert.True(Commands.Click("UIManager/popupUIParent/Maintain/Btn-Repair"));
        Assert.Equal(0, LocalDB.gold);
        Assert.False(maintain.isShow);

        // a subscriber's repair is free
        LocalDB.subscribed = true;
        LocalDB.updateCarReducedMaintainNum("Evo", 50f);
        MsgFacade.sendMsg(MsgType.ShowMaintainDlg);
        Assert.False(Commands.Click("UIManager/popupUIParent/Maintain/Btn-Repair"));
        Assert.True(Commands.Click("UIManager/popupUIParent/Maintain/Btn-Subs_Repair"));
        Assert.True(RunUntil(() => !maintain.isShow));
        Assert.Equal(0f, LocalDB.getCarReducedMaintainNum("Evo"));
        Assert.Equal(0, LocalDB.gold);
    }

    [Fact]
    public void LoadingScreenShowsProgressWhileTheGarageSceneLoads()
    {
        StartToTitle();
        UILoading loading = UILoading.GetInstance();
        Assert.False(loading.gameObject.activeSelf);

        bool loaded = false;
        float progress = 0f;
        UILoading.LoadGarageLevel("Garage", () => loaded = true);
        Assert.True(loading.gameObject.activeSelf);
        Assert.True(RunUntil(() =>
        {
            if (loading.progressBar.fillAmount < 1f) progress = Mathf.Max(progress, loading.progressBar.fillAmount);
            return loaded;
        }));
        Assert.InRange(progress, 0.1f, 0.99f);
        Assert.Equal("Garage", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(UIManager.Instance.GetUI(UIScreen.Garage.ToString()));
        Assert.NotNull(XGameConfigs.instance);
        Assert.True(RunUntil(() => !loading.gameObject.activeSelf, 1f));
    }

    [Fact]
    public void LoadingScreenLetsGoWhenTheGarageSceneBundleFails()
    {
        StartToTitle();
        // a build whose garage scene comes in its bundle, and the bundle's file is missing
        AssetBundleTool.Instance.abLocalPath = dataPath + "/";
        var scenes = (System.Collections.Generic.Dictionary<string, System.Action>)typeof(Engine)
            .GetField("sceneBuilders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        scenes.Remove("Garage");
        try
        {
            UILoading loading = UILoading.GetInstance();
            UILoading.LoadGarageLevel("Garage");
            Assert.True(loading.gameObject.activeSelf);
            Assert.True(RunUntil(() => !loading.gameObject.activeSelf, 20f));
            Assert.Equal(1f, AudioListener.volume);
        }
        finally { Scenes.Register(); }
    }
}
