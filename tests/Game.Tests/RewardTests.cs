using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GarageTests;
using Good = XGlobal.GoodData;
using Type = XGlobal.GoodType;

// The garage's rewards, offers and tips: login reward, goods and chests, locked and free cars, packs, rate
public class RewardTests : EngineTest
{
    const string Login = "UIManager/popupUIParent/LoginReward/";
    const string Days = Login + "Bg/DailyReward/Day";
    const string Got = "UIManager/tipUIParent/GetGood/";

    static bool Shown(string path) { return GameObject.Find(path) != null; }
    static bool Claimable(int day) { return GameObject.Find(Days + day).GetComponent<Button>().interactable; }

    static void Show(UIType type, string name, object data)
    {
        UIManager.Instance.ShowUI(type, name, data);
        Engine.Step();
    }

    // what the game asks of the SDK while the action runs
    static List<string> Sdk(System.Action action)
    {
        var calls = new List<string>();
        Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("RiseSdk Pay") || text == "RiseSdk Rate") calls.Add(text); };
        Application.logMessageReceived += log;
        try { action(); }
        finally { Application.logMessageReceived -= log; }
        return calls;
    }

    [Fact]
    public void DailyLoginRewardIsClaimedOnceADayIntoTheSaveAndShownInGetGood()
    {
        GarageTests.ToGarage();
        Popup<LoginRewardDlg>("LoginReward");
        Assert.False(Claimable(2));
        // the claim also opens the guide's match list (SelectMatch)
        Assert.True(Commands.Click(Days + 1));
        Assert.Equal(1000, LocalDB.gold);
        Assert.Equal("1000", Text(Got + "normalPanel/goodNum"));
        Assert.True(Commands.Click(Got + "normalPanel/OkNor"));

        Popup<LoginRewardDlg>("LoginReward");
        Assert.False(Claimable(1));
        Assert.True(Commands.Click(Days + 1));
        Assert.Equal(1000, LocalDB.gold);
        Assert.True(Commands.Click(Login + "CloseBtn"));

        LocalDB.updateServerTime(LocalDB.serverTime + 86400);
        Popup<LoginRewardDlg>("LoginReward");
        Assert.True(Shown(Days + "1/Received"));
        Assert.True(Claimable(2));
        Assert.True(Commands.Click(Days + 2));
        Assert.Equal(5, LocalDB.diamond);
    }

    [Fact]
    public void DayClaimedShowsReceivedWhenTheRewardOpensAgainThatDayAlsoTheSeventhThenTheNextWeekFollows()
    {
        GarageTests.ToGarage();
        LocalDB.updateLoginRewardGotCount(6);
        Popup<LoginRewardDlg>("LoginReward");
        Assert.True(Commands.Click(Days + 7));
        Popup<LoginRewardDlg>("LoginReward");
        Assert.True(Shown(Days + "7/Received"));

        Assert.True(Commands.Click(Login + "CloseBtn"));
        LocalDB.updateServerTime(LocalDB.serverTime + 86400);
        Popup<LoginRewardDlg>("LoginReward");
        Assert.True(Claimable(1));
        Assert.Equal("Day 8", Text(Days + "1/Head/Day/day"));
    }

    [Fact]
    public void GoldOfTheHubsDayRewardAndOfTheGetGoodTipReachesTheTopBar()
    {
        GarageTests.ToGarage();
        LocalDB.updateEventDayPlayCount();
        LocalDB.updateEventDayPlayCount();
        Popup<EventRacingDlg>("EventRacing");
        Assert.True(Commands.Click("UIManager/popupUIParent/EventRacing/BgReward_1"));
        Assert.Equal("200", Text("UIManager/TopBar/goldTxt"));
        Show(UIType.Tip, UITip.GetGood.ToString(), new GetGoodTip.GetGoodTipDataPack
            { goodSource = XGlobal.GoodSource.Activity, goods = new List<Good> { new Good { goodType = Type.Gold, good_Value_Int = 1000 } } });
        Assert.Equal("1200", Text("UIManager/TopBar/goldTxt"));
    }

    [Fact]
    public void LoginRewardTheSaveOwnsTurnsIntoItsReplacement()
    {
        LocalDB.updateLoginRewardGotCount(2);
        LocalDB.updateModUnlocked(LocalDB.UpStateCar.WHEEL, "", 1, true);
        GarageTests.ToGarage();
        Popup<LoginRewardDlg>("LoginReward");
        Assert.True(Shown(Days + "3/Reward2") && !Shown(Days + "3/Reward1"));
        Assert.True(Commands.Click(Days + 3));
        Assert.Equal(2000, LocalDB.gold);
        Assert.Equal("Gold", Text(Got + "normalPanel/goodName"));
    }

    [Fact]
    public void VipClaimIsOnlyForASubscribedSaveAndTakesTheDayWithIt()
    {
        GarageTests.ToGarage();
        Popup<LoginRewardDlg>("LoginReward");
        Assert.False(GameObject.Find(Login + "Bg/VIPReward/VipClaimBtn").GetComponent<Button>().interactable);
        Assert.True(Commands.Click(Login + "Bg/VIPReward/VipClaimBtn"));
        Assert.Equal(0, LocalDB.gold);

        LocalDB.subscribed = true;
        Assert.True(Commands.Click(Login + "CloseBtn"));
        Popup<LoginRewardDlg>("LoginReward");
        Assert.True(Commands.Click(Login + "Bg/VIPReward/VipClaimBtn"));
        Assert.Equal(2000 + 1000, LocalDB.gold);
        Assert.Equal(20, LocalDB.diamond);
        Assert.False(LocalDB.hasSubscriptionReward || LocalDB.hasLoginReward);
    }

    [Fact]
    public void ChestGivesAGoodOfItsConfigThenNextShowsTheNextGoodAndPreviewPutsItOnTheCar()
    {
        GarageTests.ToGarage();
        var pack = new GetGoodTip.GetGoodTipDataPack
        {
            goodSource = XGlobal.GoodSource.DailyReward,
            goods = new List<Good> { new Good { chestType = XGameConfigs.ChestType.C_Chest }, new Good { goodType = Type.Wheel, good_Value_Int = 2 } }
        };
        Show(UIType.Tip, UITip.GetGood.ToString(), pack);
        Good drawn = pack.goods[0];
        XGameConfigs.ChestConfig chest = XGameConfigs.instance.chestConfig.Find(c => c.chestType == XGameConfigs.ChestType.C_Chest);
        Assert.Contains(chest.chestGoods_Mod.Concat(chest.chestGoods_Decal).Concat(chest.chestGoods_NitroFx).Concat(chest.chestGoods_License).Concat(chest.chestGoods_Wheel),
            g => g.good.goodType == drawn.goodType && g.good.good_Value_Int == drawn.good_Value_Int && g.good.good_Value_Str == drawn.good_Value_Str);
        Assert.True(XGlobal.instance.checkHasGoodAlready(drawn));
        Assert.Equal(XGlobal.instance.getGoodTitle(drawn), Text(Got + "chestPanel/boxAnimaContent/C_Chest/RewardName"));
        Assert.False(Shown(Got + "normalPanel"));

        Engine.Run(3f);
        Assert.True(Shown(Got + "chestPanel/NextChest") && !Shown(Got + "chestPanel/OkChest"));
        Assert.True(Commands.Click(Got + "chestPanel/NextChest"));
        Assert.Equal("Wheel", Text(Got + "normalPanel/goodName"));
        Assert.True(Commands.Click(Got + "normalPanel/PreviewNor"));
        Transform wheels = CarView.Instance.CurCarTrans.Find("WHEEL");
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => wheels.GetChild(i).gameObject.activeSelf));
        Assert.Equal(0, LocalDB.getCarCurState("Golf", LocalDB.UpStateCar.WHEEL));
        Assert.False(Shown("UIManager/tipUIParent/GetGood"));
    }

    [Fact]
    public void LockedCarIsRefusedBeyondTheLicenceBoughtWithinItAndAnOwnedOneOffersMaintenance()
    {
        const string dlg = "UIManager/popupUIParent/LockedCarTip/";
        LocalDB.updateGold(7999);
        GarageTests.ToGarage();
        Assert.Equal(DrivingLicense.D, XGlobal.DrivingLicense);
        Show(UIType.Popup, "LockedCarTip", new DataStruct { intAttr = 2 });
        Assert.False(Shown(dlg + "buyCarBtn") || Shown(dlg + "Price"));
        Assert.True(Commands.Click("UIManager/TopBar/backBtn"));

        Show(UIType.Popup, "LockedCarTip", new DataStruct { intAttr = 1 });
        Assert.Equal("8000", Text(dlg + "Price/priceTxt"));
        Assert.True(Commands.Click(dlg + "buyCarBtn"));
        Assert.Equal(UIPopup.Shop.ToString(), UIManager.Instance.GetTopUIName());
        Assert.False(LocalDB.isCarUnlocked(1, "Evo"));

        LocalDB.updateGold(1);
        Show(UIType.Popup, "LockedCarTip", new DataStruct { intAttr = 1 });
        Assert.True(Commands.Click(dlg + "buyCarBtn"));
        Assert.True(LocalDB.isCarUnlocked(1, "Evo"));
        Assert.Equal(0, LocalDB.gold);
        Assert.Equal(1, LocalDB.curCarIdx);

        // the buy closed the popup itself: off the stack, the back button off over the bare garage, and it opens again
        Assert.False(Shown("UIManager/TopBar/backBtn"));
        Show(UIType.Popup, "LockedCarTip", new DataStruct { intAttr = 1 });
        Assert.True(Commands.Click(dlg + "maintainBtn"));
        Assert.Equal("Maintain", UIManager.Instance.GetTopUIName());
    }

    [Fact]
    public void CarPriceIsTheRealPriceLessTheVipDiscountAndDiamondsBuyADiamondCar()
    {
        LocalDB.updateVipLevel(1);
        LocalDB.updateDiamond(54);
        LocalDB.updateCarUnlocked(1, "Evo", true);
        LocalDB.updateCarUnlocked(4, "458", true);
        GarageTests.ToGarage();
        Assert.Equal(DrivingLicense.C, XGlobal.DrivingLicense);
        Show(UIType.Popup, "LockedCarTip", new DataStruct { intAttr = 2 });
        Assert.Equal("54", Text("UIManager/popupUIParent/LockedCarTip/Price/priceTxt"));
        Assert.True(Commands.Click("UIManager/popupUIParent/LockedCarTip/buyCarBtn"));
        Assert.True(LocalDB.isCarUnlocked(2, "Bumblebee"));
        Assert.Equal(0, LocalDB.diamond);
        Show(UIType.Popup, "LockedCarTipBuy", 3);
        Assert.Equal("108", Text("UIManager/popupUIParent/LockedCarTipBuy/priceTxt"));
    }

    [Fact]
    public void NoMoneyTipShowsOnlyThePanelOfTheMissingMoney()
    {
        GarageTests.ToGarage();
        Show(UIType.Tip, "NoMoney", XGameConfigs.PriceType.Diamond);
        Assert.True(Shown("UIManager/tipUIParent/NoMoney/diamondLow") && !Shown("UIManager/tipUIParent/NoMoney/coinsLow"));
        Assert.True(Commands.Click("UIManager/tipUIParent/NoMoney/BtnClose"));
        Show(UIType.Tip, "NoMoney", XGameConfigs.PriceType.Gold);
        Assert.True(Shown("UIManager/tipUIParent/NoMoney/coinsLow") && !Shown("UIManager/tipUIParent/NoMoney/diamondLow"));
    }

    [Fact]
    public void LimitFreeCarShowsItsGroupAndRecommendedCarGoesToTheCarOrToTheUpgrade()
    {
        LocalDB.updateInnerGameForceGuide(false);
        PlayerPrefs.SetInt("LimitFreeCarGroupIdx", 1);
        LoadFirstScene();
        Assert.True(RunUntil(() => XGameConfigs.instance.cars[2].standard != null));
        Popup<LimitFreeCarDlg>("LimitFreeCar");
        Assert.True(Shown("UIManager/popupUIParent/LimitFreeCar/limitCarPicPanel/Group2") && !Shown("UIManager/popupUIParent/LimitFreeCar/limitCarPicPanel/Group1"));
        Assert.True(Commands.Click("UIManager/popupUIParent/LimitFreeCar/CloseBtn"));

        var tip = new RecommendCarTip.RecommendCarTipData { type = RecommendCarTip.RecommendCarType.PerformanceLow, recomendCar = 2 };
        Show(UIType.Tip, "RecommendCar", tip);
        Assert.False(Shown("UIManager/tipUIParent/RecommendCar/BtnUpgrade"));
        Assert.True(Commands.Click("UIManager/tipUIParent/RecommendCar/BtnGoto"));
        Assert.True(Shown("UIManager/stateUIParent/Garage") && !Shown("UIManager/stateUIParent/MainMenu"));
        Assert.Equal("Bumblebee_Show(Clone)", CarView.Instance.CurCarTrans.name);
        Assert.Equal(0, LocalDB.curCarIdx);

        tip.recomendCar = -1;
        Show(UIType.Tip, "RecommendCar", tip);
        Assert.True(Commands.Click("UIManager/tipUIParent/RecommendCar/BtnUpgrade"));
        Assert.True(Shown("UIManager/popupUIParent/Upgrade"));
    }

    [Fact]
    public void UnsuitableCarTipNamesTheMatchLimitAsTheMatchListDoes()
    {
        GarageTests.ToGarage();
        var match = new XGameConfigs.Match { needCarRange = XGameConfigs.CarRange.C };
        Show(UIType.Tip, "RecommendCar", new RecommendCarTip.RecommendCarTipData { type = RecommendCarTip.RecommendCarType.CarNotSuitable, recomendCar = -1, match = match });
        Assert.Equal("C-class cars only", Text("UIManager/tipUIParent/RecommendCar/carLimitContent"));
        match.needCarIdx = 1;
        Assert.Equal("Only \"Evo\"", XGlobal.getMatchLimitCarInfo(match));
    }

    [Fact]
    public void PacksGoToBillingWhichAnswersUnpaidTheReturnGiftIsClaimedOnceAndTheWeekendTimeCountsDown()
    {
        GarageTests.ToGarage();
        List<string> calls = Sdk(() =>
        {
            Popup<RemoveAdsDlg>("RemoveAds");
            Assert.True(Commands.Click("UIManager/popupUIParent/RemoveAds/BuyBtn"));
            Popup<RemoveAds2019Dlg>("RemoveAds2019");
            Assert.True(Commands.Click("UIManager/popupUIParent/RemoveAds2019/Pack2"));
            Assert.True(Commands.Click("UIManager/popupUIParent/RemoveAds2019/CloseBtn"));
            Popup<EasterPackDlg>("EasterPack");
            Assert.True(Commands.Click("UIManager/popupUIParent/EasterPack/BuyBtn"));
            Assert.True(Commands.Click("UIManager/popupUIParent/EasterPack/CloseBtn"));
        });
        Assert.Equal(new[] { "RiseSdk Pay 12: unpaid", "RiseSdk Pay 202: unpaid", "RiseSdk Pay 300: unpaid" }, calls);
        Assert.Equal(0, LocalDB.gold + LocalDB.diamond);
        Assert.Equal(0, PlayerPrefs.GetInt("EasterPackBought", 0));

        XGlobal.returnGift = new XGlobal.ReturnGift { giftID = "back1", goods = new List<XGlobal.GoodsData>
        {
            new XGlobal.GoodsData { goodsType = XGlobal.GoodsType.Money, goodsId = XGlobal.GoodsId.Gold, goodsNum = 500 },
            new XGlobal.GoodsData { goodsType = XGlobal.GoodsType.Money, goodsId = XGlobal.GoodsId.Diamond, goodsNum = 3 }
        } };
        Popup<ReturnGiftDlg>("ReturnGift");
        Assert.Equal(new[] { "500", "3" }, Object.FindObjectsOfType<Text>().Where(t => t.transform.parent.name == "rewardPrefab(Clone)").Select(t => t.text));
        Assert.True(Commands.Click("UIManager/popupUIParent/ReturnGift/ClaimBtn"));
        Popup<ReturnGiftDlg>("ReturnGift");
        Assert.True(Commands.Click("UIManager/popupUIParent/ReturnGift/ClaimBtn"));
        Assert.Equal(500, LocalDB.gold);
        Assert.Equal(3, LocalDB.diamond);

        Assert.True(Commands.Show("Tip", "WeekendGift"));
        string left = Text("UIManager/tipUIParent/WeekendGift/leftTime");
        Engine.Run(2f);
        Assert.Equal(XUtils.Tools.convertToHourTime((int)LocalDB.getHotScaleOverTime()), Text("UIManager/tipUIParent/WeekendGift/leftTime"));
        Assert.NotEqual(left, Text("UIManager/tipUIParent/WeekendGift/leftTime"));
    }

    [Fact]
    public void RateSubmitGoesToTheStoreAndLaterCloses()
    {
        GarageTests.ToGarage();
        Assert.Equal(new[] { "RiseSdk Rate" }, Sdk(() =>
        {
            Assert.True(Commands.Show("Tip", "Rate"));
            Assert.True(Commands.Click("UIManager/tipUIParent/Rate/SubmitBtn"));
            Assert.True(Commands.Show("Tip", "Rate"));
            Assert.True(Commands.Click("UIManager/tipUIParent/Rate/LatterBtn"));
        }));
        Assert.True(PlayerPrefs.GetInt("PlayerRated", 0) == 1);
        Assert.False(Shown("UIManager/tipUIParent/Rate"));
    }
}
