using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The garage: the car on show, the top bar, inventory, driver profile, settings, inner shop
public class GarageTests : EngineTest
{
    // a returning player logged in as tourist: the garage screen is up, the car bundles loaded
    internal static void ToGarage()
    {
        LocalDB.updateInnerGameForceGuide(false);
        LoadFirstScene();
        TouristLogin();
        Assert.True(RunUntil(() => CarView.Instance.CurCarTrans != null));
    }

    internal static T Popup<T>(string name) where T : BaseUI
    {
        Assert.True(Commands.Show("Popup", name));
        return (T)UIManager.Instance.GetUI(name);
    }

    internal static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void GarageShowsTheCurrentCarAndAnOwnedCarPreviewedBecomesCurrent()
    {
        LocalDB.updateCarUnlocked(1, "Evo", true);
        ToGarage();
        Assert.Equal("Golf_Show(Clone)", CarView.Instance.CurCarTrans.name);
        Assert.NotNull(CarView.Instance.CurCarTrans.GetComponent<CarInGarage>());

        Popup<InventoryDlg>("Inventory");
        UIInventoryItem evoHood = Object.FindObjectsOfType<UIInventoryItem>().First(i => i.singleMod.carName == "Evo" && i.singleMod.saveKey == 0);
        evoHood.button.onClick.Invoke();
        Assert.True(Commands.Click("UIManager/popupUIParent/Inventory/PreviewBtn"));
        Assert.Equal("Evo_Show(Clone)", CarView.Instance.CurCarTrans.name);
        Assert.Equal(1, LocalDB.curCarIdx);
        Assert.Equal(UIPopup.ModShop.ToString(), UIManager.Instance.GetTopUIName());
    }

    [Fact]
    public void TopBarFollowsTheInnerShopBoxAndRefusesWithoutDiamonds()
    {
        LocalDB.updateDiamond(7);
        ToGarage();
        Assert.Equal("7", Text("UIManager/TopBar/diamondTxt"));
        InnerShop shop = Popup<InnerShop>("InnerShop");
        Assert.True(shop.freeCoinBtn.gameObject.activeSelf);
        Assert.True(Commands.Click("UIManager/popupUIParent/InnerShop/Box 1"));
        Assert.Equal("2500", Text("UIManager/TopBar/goldTxt"));
        Assert.Equal("2", Text("UIManager/TopBar/diamondTxt"));
        Assert.True(Commands.Click("UIManager/popupUIParent/InnerShop/Box 1"));
        Assert.Equal(2500, LocalDB.gold);
        Assert.Equal(2, LocalDB.diamond);
        Assert.True(Commands.Click("UIManager/popupUIParent/InnerShop/FreeCoinBtn"));
        Assert.Equal(2, LocalDB.diamond);
        try
        {
            RiseSdk.Instance.rewardAdAvailable = true;
            LocalDB.updateCurUIGuideIdx(-1);
            Assert.True(Commands.Click("UIManager/popupUIParent/InnerShop/FreeCoinBtn"));
            Assert.True(RunUntil(() => LocalDB.diamond == 4));
        }
        finally { RiseSdk.Instance.rewardAdAvailable = false; }
    }

    [Fact]
    public void ShopTabsSwitchTheirPagesAndVipBuyShowsTheNextLevel()
    {
        const string shop = "UIManager/popupUIParent/Shop/";
        LocalDB.updateDiamond(230);
        ToGarage();
        Popup<ShopDlg>(UIPopup.Shop.ToString());
        Assert.True(Commands.Click(shop + "vipTg"));
        Assert.Null(GameObject.Find(shop + "diamondContent"));
        Assert.True(Commands.Click(shop + "vipContent/Btn/VipBuy"));
        Assert.Equal("1", Text(shop + "vipContent/cardVipLvTxt"));
        Assert.True(Commands.Click(shop + "vipContent/Btn-ArrowR"));
        Assert.Equal(Color.yellow, GameObject.Find(shop + "vipContent/Details/Vip2").GetComponent<Text>().color);
        Assert.Equal("10", Text("UIManager/TopBar/diamondTxt"));
        Assert.True(Commands.Click(shop + "vipContent/Btn/VipBuy"));
        Assert.NotNull(GameObject.Find(shop + "diamondContent"));
        Assert.True(Commands.Click(shop + "carGiftTg"));
        Assert.NotNull(GameObject.Find(shop + "carGiftContent"));
        Assert.Null(GameObject.Find(shop + "diamondContent"));
    }

    [Fact]
    public void InventoryListsOwnedModsEquipsThemAndOffersUnlockForALockedCar()
    {
        ToGarage();
        XGlobal.getGood(new XGlobal.GoodData { goodType = XGlobal.GoodType.Wheel, good_Value_Int = 2 }, XGlobal.GoodSource.Unkonw);
        MsgFacade.sendMsg(MsgType.RefreshTopBarNewState);
        Assert.Equal(1, TopBar.inventoryNewCount);
        Popup<InventoryDlg>("Inventory");
        Assert.True(Commands.Click("UIManager/popupUIParent/Inventory/Tabs/Wheel"));
        UIInventoryItem[] wheels = Object.FindObjectsOfType<UIInventoryItem>();
        Assert.Equal(new[] { "Stock Wheels", "Racing Rims" }, wheels.Select(w => w.itemName.text));
        Assert.True(Commands.Click("UIManager/popupUIParent/Inventory/extraModPanel/inventoryItemParent/InventoryItem(Clone)#2/button"));
        Assert.Equal(0, TopBar.inventoryNewCount);
        Assert.True(Commands.Click("UIManager/popupUIParent/Inventory/EquipBtn"));
        Assert.Equal(2, LocalDB.getCarCurState("Golf", LocalDB.UpStateCar.WHEEL));
        var mod = new ModParameter();
        mod.initPlayerMod("Golf");
        Assert.Equal(2, mod.wheelIdx);
        Assert.True(wheels[1].equipedGo.activeSelf && !wheels[0].equipedGo.activeSelf);

        Assert.True(Commands.Click("UIManager/popupUIParent/Inventory/Tabs/Mod"));
        Object.FindObjectsOfType<UIInventoryItem>().First(i => i.singleMod.carName == "Evo").button.onClick.Invoke();
        Assert.Null(GameObject.Find("UIManager/popupUIParent/Inventory/PreviewBtn"));
        Assert.True(Commands.Click("UIManager/popupUIParent/Inventory/UnlockCarBtn"));
        Assert.Equal("Evo_Show(Clone)", CarView.Instance.CurCarTrans.name);
        Assert.Equal(0, LocalDB.curCarIdx);
    }

    [Fact]
    public void CarOnShowWearsTheSavedMods()
    {
        LocalDB.updateCarCurSTATE("Golf", 2, LocalDB.UpStateCar.WHEEL);
        LocalDB.updateCarCurSTATE("Golf", 1, LocalDB.UpStateCar.Hood);
        ToGarage();
        Assert.Equal(new[] { "Racing Rims", "Carbon Hood" }, new[] { "WHEEL", "Hood" }.Select(part =>
            CarView.Instance.CurCarTrans.Find(part).Cast<Transform>().Single(v => v.gameObject.activeSelf).name));
    }

    [Fact]
    public void DriverProfileShowsTheSaveAndKeepsTheChosenAvatarBrandAndName()
    {
        LocalDB.updateCarUnlocked(2, "Bumblebee", true);
        LocalDB.updateCarUnlocked(3, "911", true);
        ToGarage();
        MsgFacade.sendMsg(MsgType.ShowDriverInfoDlg);
        Engine.Step();
        Assert.Equal("DriverInfo", UIManager.Instance.GetTopUIName());
        Assert.Equal(DrivingLicense.C, XGlobal.DrivingLicense);
        Assert.Equal("300/800", Text("UIManager/popupUIParent/DriverInfo/expText"));
        Assert.Equal("3/5", Text("UIManager/popupUIParent/DriverInfo/carTxt"));
        // reaching C pays its licence reward once, and Back waits for it
        Assert.False(UIManager.Instance.GetUI("DriverInfo").CanBack());
        Engine.Run(1.5f);
        Assert.True(Commands.Click("UIManager/popupUIParent/DriverInfo/DrivingLicenseUpgradePanel/ClaimBtn"));
        Assert.Equal(5000, LocalDB.gold);
        Assert.False(LocalDB.hasDrivingLicenseUpgradeReward);

        Assert.True(Commands.Click("UIManager/popupUIParent/DriverInfo/AvatarImg"));
        Transform avatars = GameObject.Find("UIManager/popupUIParent/DriverInfo/avatarContent").transform;
        Assert.False(avatars.GetChild(2).GetComponent<Button>().interactable);
        avatars.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, LocalDB.defAvatarIdx);
        Assert.Equal("Avatar2", GameObject.Find("UIManager/popupUIParent/DriverInfo/AvatarImg").GetComponent<Image>().sprite.name);
        Assert.True(Commands.Click("UIManager/popupUIParent/DriverInfo/Brand"));
        Transform brands = GameObject.Find("UIManager/popupUIParent/DriverInfo/brandContent").transform;
        brands.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, LocalDB.brandIdx);
        Assert.True(Commands.Set("UIManager/popupUIParent/DriverInfo/inputTxt", "A very long driver name"));
        Assert.Equal("A very long", LocalDB.playerChangedName);
    }

    [Fact]
    public void MissionRewardIsClaimedOnce()
    {
        LocalDB.updateCarUnlocked(1, "Evo", true);
        LocalDB.updateCarUnlocked(2, "Bumblebee", true);
        ToGarage();
        MissionDlg missions = Popup<MissionDlg>("Mission");
        MissionItem collector = missions.achieveItems[0];
        Assert.Equal("3/3", collector.progressTxt.text);
        Assert.False(missions.achieveItems[3].getRewardBtn.activeSelf);
        Assert.True(Commands.Click("UIManager/popupUIParent/Mission/Achievements/Item0/getRewardBtn"));
        Assert.Equal(10, LocalDB.diamond);
        Assert.False(collector.getRewardBtn.activeSelf);
        Assert.True(collector.gettedObj.activeSelf);
        Assert.Null(GameObject.Find("UIManager/popupUIParent/Mission/Achievements/Item0/getRewardBtn"));
        Assert.Equal(1, XGlobal.curCompleteAchieveCount);
    }

    [Fact]
    public void SettingsAreSavedAndReadBack()
    {
        ToGarage();
        Popup<SettingDlg>("Setting");
        const string dlg = "UIManager/popupUIParent/Setting/";
        Assert.True(Commands.Set(dlg + "musicSlider", "0.25"));
        Assert.True(Commands.Set(dlg + "soundSlider", "0.5"));
        foreach (string toggle in new[] { "blurOffToggle", "qualityMediumToggle", "camera2Toggle", "handleGravityToggle", "languageTrans/German" })
            Assert.True(Commands.Click(dlg + toggle));
        Assert.True(Commands.Click(dlg + "Btn-Close"));
        Assert.Equal(0.25f, LocalDB.musicVolume);
        Assert.False(LocalDB.blurState);
        Assert.False(LocalDB.isHighQuality());
        Assert.Equal(1, LocalDB.camMode);
        Assert.Equal(LocalDB.ControlMode.Tilt, LocalDB.controlMode);
        Assert.Equal(LanguageId.German, LocalDB.localLanguage);

        PlayerPrefs.Load();
        SettingDlg setting = Popup<SettingDlg>("Setting");
        Assert.Equal(0.5f, setting.soundSlider.value);
        Assert.True(setting.blurOffToggle.isOn && !setting.blurOnToggle.isOn);
        Assert.True(setting.handleGravityToggle.isOn && !setting.handleButtonToggle.isOn);
        Assert.True(setting.languageTrans.Find("German").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void RedeemOpensTheCodeTip()
    {
        ToGarage();
        Popup<SettingDlg>("Setting");
        Assert.True(Commands.Click("UIManager/popupUIParent/Setting/Redeem_Btn"));
        Assert.Equal(UITip.CDKTip.ToString(), UIManager.Instance.GetTopUIName());
    }

    [Fact]
    public void TopBarAndBackFollowTheirMessages()
    {
        ToGarage();
        MsgFacade.sendMsg(MsgType.SetTopBarActive, false);
        Assert.Null(GameObject.Find("UIManager/TopBar"));
        MsgFacade.sendMsg(MsgType.SetTopBarActive, true);
        Popup<SettingDlg>("Setting");
        Assert.NotNull(GameObject.Find("UIManager/TopBar/backBtn"));
        MsgFacade.sendMsg(MsgType.SetCanBackState, false);
        Assert.True(Commands.Click("UIManager/TopBar/backBtn"));
        Assert.Equal("Setting", UIManager.Instance.GetTopUIName());
        MsgFacade.sendMsg(MsgType.SetCanBackState, true);
        Assert.True(Commands.Click("UIManager/TopBar/backBtn"));
        Assert.Equal(UIScreen.Garage.ToString(), UIManager.Instance.GetTopUIName());
        Assert.Null(GameObject.Find("UIManager/TopBar/backBtn"));
    }
}
