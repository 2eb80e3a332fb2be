// The scene builders: the stand-in for the game's scene files. Each builds the objects of one scene as Unity
// would load them, with the prefab builder filling their serialized fields and Resources/ their inspector data.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        public const string First = "Main";

        public static void Register()
        {
            Engine.RegisterScene(First, BuildFirst);
            Engine.RegisterScene("Garage", BuildUI);
            foreach (string scene in RaceScenes) Engine.RegisterScene(scene, BuildRace);
        }

        // loads the first scene and runs its first frames
        public static void LoadFirst()
        {
            SceneManager.LoadScene(First);
            Engine.Step();
            Engine.Step();
        }

        static void BuildFirst()
        {
            var global = new GameObject("XGlobal");
            Inspector(Prefab.Add<XGameConfigs>(global), "Config/XGameConfigsScene");
            PrefabAssets(global.AddComponent<XGamePrefabs>());
            XGamePrefabs prefabs = Prefab.Add<XGamePrefabs>(global);
            ((GameObject)prefabs.fxDriftSmoke).AddComponent<ParticleSystem>();
            XGlobal xglobal = Prefab.Add<XGlobal>(global);
            Inspector(xglobal, "Config/XGlobalScene");
            foreach (XGlobal.AvatarInfo avatar in xglobal.defAvatarSpriteList.Concat(xglobal.brandList))
                avatar.sprite = Resources.Load<Sprite>("Avatar/" + avatar.name);
            GarageTemplates(global);
            ActivityTemplates(global);

            // the loading screen, hidden until a scene load shows it
            var loadingInit = new GameObject("UILodingInit");
            UILoading loading = Prefab.Create<UILoading>("UILoading", loadingInit.transform);
            foreach (Text text in new[] { loading.tipsTxt, loading.levelTxt, loading.sceneTxt }) text.gameObject.AddComponent<I2.Loc.Localize>();
            Prefab.Child(loading.gameObject, "Loading/Title");
            Prefab.Child(loading.gameObject, "Loading/Player");
            loading.playerList = new Transform[6];
            for (int i = 0; i < loading.playerList.Length; i++)
            {
                GameObject row = Prefab.Child(loading.gameObject, "Loading/Player/" + i);
                Prefab.Child(row, "CarBg/Car").AddComponent<Text>();
                Prefab.Child(row, "NameBg/Name").AddComponent<Text>();
                loading.playerList[i] = row.transform;
            }
            // the event race's panel: the opponent and the player
            Prefab.Child(loading.eventPanel.gameObject, "Text").AddComponent<I2.Loc.Localize>();
            loading.eventPlayerList = new Transform[2];
            for (int i = 0; i < loading.eventPlayerList.Length; i++)
            {
                GameObject row = Prefab.Child(loading.eventPanel.gameObject, "Player" + i);
                foreach (string text in new[] { "Car", "Name" }) Prefab.Child(row, text).AddComponent<Text>();
                foreach (string mark in new[] { "TextWaiting", "IconWaiting", "TextReady", "IconReady" }) Prefab.Child(row, mark);
                Prefab.Child(row, "IconCountry").AddComponent<Image>();
                loading.eventPlayerList[i] = row.transform;
            }
            loading.gameObject.SetActive(false);
            loadingInit.AddComponent<UILodingInit>();

            BuildUI();
            new GameObject("GameLoader").AddComponent<GameLoader>();
        }

        // the UI of the first scene and of the garage scene: the UI camera, the event system, UIManager with every
        // screen, popup and tip
        static void BuildUI()
        {
            new GameObject("UICamera").AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            UIManager ui = Prefab.Create<UIManager>("UIManager");
            ui.gameObject.AddComponent<GarageScene>();
            Transform screens = Parent(ui, "stateUIParent");
            Transform popups = Parent(ui, "popupUIParent");
            Transform tips = Parent(ui, "tipUIParent");

            UIMainMenu mainMenu = UI<UIMainMenu>(screens, UIScreen.MainMenu.ToString(), UIType.Screen, null);
            Skeleton(mainMenu, "Cover/In");
            Skeleton(mainMenu, "Cover/Idle");
            OnClick(mainMenu.transform.Find("touristBtn"), mainMenu.onTouristLogin);
            OnClick(mainMenu.transform.Find("facebookBtn"), mainMenu.onFBLogin);
            // the garage screen's own script is not in src: a plain BaseUI stands for it
            UI<BaseUI>(screens, UIScreen.Garage.ToString(), UIType.Screen, null);
            UI<UISelectMatchDlg>(screens, UIScreen.SelectMatch.ToString(), UIType.Screen, null);

            Maintain(popups);
            ShopDlg shop = UI<ShopDlg>(popups, UIPopup.Shop.ToString(), UIType.Popup, "commonClick", "diamondContent/Box 1", "diamondContent/Box 2",
                "diamondContent/Box 3", "diamondContent/Box 4", "diamondContent/Box 5", "diamondContent/Box 6", "diamondContent/Box 7", "diamondContent/Box 8",
                "diamondContent/Box Free 1", "diamondContent/Box Free 2", "vipContent/Btn/VipBuy", "vipContent/Btn-ArrowL", "vipContent/Btn-ArrowR", "RestoreBtn",
                "carGiftContent/MatchList/Content/Car1", "carGiftContent/MatchList/Content/Car2", "carGiftContent/MatchList/Content/Car3",
                "carGiftContent/MatchList/Content/Car4", "carGiftContent/MatchList/Content/Car5");
            FreeCoinBtn(shop.freeCoinBtn);
            // the tabs: the diamond page open with its boxes, the VIP page with its level card, a detail per level and
            // the subscription, the car gifts' list
            shop.goldCountDownTxt.transform.SetParent(shop.diamondContent.Find("Box Free 1"), false);
            shop.diamondCountDownTxt.transform.SetParent(shop.diamondContent.Find("Box Free 2"), false);
            foreach (Transform page in new[] { shop.transform.Find("cardVipLvTxt"), shop.subscribeBtn.transform }) page.SetParent(shop.vipContent, false);
            shop.vipDetails = new ShopDlg.VipDetail[5];
            for (int lv = 0; lv < shop.vipDetails.Length; lv++)
            {
                Text detail = Prefab.Child(shop.vipContent.gameObject, "Details/Vip" + (lv + 1)).AddComponent<Text>();
                detail.text = "VIP " + (lv + 1);
                shop.vipDetails[lv] = new ShopDlg.VipDetail { details = new[] { detail } };
            }
            shop.subscribeBtn.name = "SubscribeBtn";
            Prefab.Wire(shop, "commonClick", "vipContent/SubscribeBtn");
            foreach (string child in new[] { "Subscribed", "Price" }) Prefab.Child(shop.subscribeBtn.gameObject, child);
            shop.subscribeBtn.gameObject.AddComponent<Animator>();
            Prefab.Child(shop.carGiftContent.gameObject, "MatchList/Content").AddComponent<Animator>();
            shop.diamondTg.isOn = true;
            foreach (Transform page in new[] { shop.vipContent, shop.carGiftContent }) page.gameObject.SetActive(false);
            ToggleGroup tabs = shop.diamondTg.gameObject.AddComponent<ToggleGroup>();
            foreach (Toggle tab in new[] { shop.diamondTg, shop.vipTg, shop.carGiftTg }) tab.group = tabs;
            shop.diamondTg.onValueChanged.AddListener(shop.onDiamondTab);
            shop.vipTg.onValueChanged.AddListener(shop.onVipTab);
            shop.carGiftTg.onValueChanged.AddListener(shop.onCarGiftTab);
            RankDlg rank = UI<RankDlg>(popups, "Rank", UIType.Popup, "commonClick", "Close", "Change");
            foreach (string path in new[] { "BG/Player/RankNum", "BG/Player/Name", "BG/Player/Time" })
                Prefab.Child(rank.gameObject, path).AddComponent<Text>();
            Prefab.Child(rank.gameObject, "RankTab/Btn-Global").AddComponent<Toggle>();
            Prefab.Child(rank.gameObject, "RankFailed");
            rank.verticalScrollRect.prefabSource.prefabName = RankDlg.ITEM_OBJ_POOL;
            GameObject rankItem = Resources.Load<GameObject>(RankDlg.ITEM_OBJ_POOL);
            (rankItem.GetComponent<RankItemScrollCallBack>() ?? rankItem.AddComponent<RankItemScrollCallBack>()).rankDlg = rank;
            Prefab.Add<RankItemScrollCallBack>(rankItem);
            rankItem.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 20f);
            Garage(ui, popups);
            Rewards(popups, tips);
            DownloadABDlg download = UI<DownloadABDlg>(tips, UITip.AssetBundleTip.ToString(), UIType.Tip, null);
            OnClick(download.transform.Find("downloadBtn"), download.onWantDownload);
            OnClick(download.transform.Find("closeBtn"), download.onCloseDlg);
            download.transform.Find("sceneName").gameObject.AddComponent<I2.Loc.Localize>();
            UI<QuitGameTip>(tips, UITip.QuitGame.ToString(), UIType.Tip, "OnClick", "YesBtn", "NoBtn");
            UI<ServerCrashTip>(tips, UITip.ServerCrash.ToString(), UIType.Tip, "OnClick", "BtnClose");
            UI<UpdateApkTip>(tips, UITip.UpdateApk.ToString(), UIType.Tip, "OnClick", "BtnUpdate", "BtnLater", "CloseBtn");
            UI<LicenseTip>(tips, "License", UIType.Tip, "OnClick", "CloseBtn");
            UI<NeedCarTip>(tips, "NeedCar", UIType.Tip, "OnClick", "CloseBtn");
            UI<NetworkErrorTip>(tips, "NetworkError", UIType.Tip, "OnClick", "BtnClose");
            UI<NoEnoughKeyTip>(tips, "NoEnoughKey", UIType.Tip, "OnClick", "Confirm");
            UI<SeasonLimitedTip>(tips, UITip.EventClose.ToString(), UIType.Tip, "OnClick", "BtnClose");
            // the settings' redeem code tip: its script is not in src, a plain tip
            UI<BaseTip>(tips, UITip.CDKTip.ToString(), UIType.Tip, null);
            BuildEvents(screens, popups);
            BuildCasino(screens, popups);
        }

        // the event screens: the event select (opened by the garage's event button, not in src), the battle, the rank, the
        // battle pass and the season's end
        static void BuildEvents(Transform screens, Transform popups)
        {
            GameObject select = UI<UIEventSelectDlg>(screens, "EventSelect", UIType.Screen, "OnClick", "BattlepassEvent", "Activity", "Info", "ActivityLock").gameObject;
            foreach (string path in new[] { "battlepassEventContent/Time_text", "activityContent/Time_text", "activityContent/Title" })
                Prefab.Child(select, path).AddComponent<Text>();
            Prefab.Child(select, "battlepassEventContent/Network");
            Prefab.Child(select, "activityContent/NoActivity");
            Prefab.Child(select, "activityContent/ActivityLock");
            Prefab.Child(select, "activityContent").AddComponent<Button>();

            UIEventBattle battle = UI<UIEventBattle>(screens, UIScreen.EventBattle.ToString(), UIType.Screen, "onClick", "RaceBtn");
            battle.playerItems = new UIEventPlayerItem[4];
            ToggleGroup opponents = battle.gameObject.AddComponent<ToggleGroup>();
            for (int i = 0; i < battle.playerItems.Length; i++)
            {
                UIEventPlayerItem item = Prefab.Create<UIEventPlayerItem>("PlayerItem" + i, battle.transform);
                item.itemIdx = i;
                item.toggleBtn.group = opponents;
                item.toggleBtn.onValueChanged.AddListener(item.onToggleValueChange);
                battle.playerItems[i] = item;
            }
            NameEffects(battle.opponentInfo.playerNameTxt);
            Prefab.Child(battle.opponentInfo.avatarImg.gameObject, "VipIcon");

            UIEventBattleRank rank = UI<UIEventBattleRank>(screens, UIScreen.EventRank.ToString(), UIType.Screen, null);
            rank.verticalScroll.prefabSource = new RankItemSource { prefabName = "EventRankItem" };
            GameObject rankItem = Resources.Load<GameObject>("EventRankItem");
            (rankItem.GetComponent<UIEventBattleRankItem>() ?? rankItem.AddComponent<UIEventBattleRankItem>()).battleRankDlg = rank;
            foreach (UIEventBattleRankItem item in new[] { Prefab.Add<UIEventBattleRankItem>(rankItem), rank.myExtraItem })
                if (item.nameTxt.GetComponent<Outline>() == null) NameEffects(item.nameTxt);
            rankItem.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 20f);

            // the battle pass: its level items (copies of XGamePrefabs.battlePassItem) and the champion's, the VIP buy
            // button, and the player's avatar with its markers to either side, which scroll back to him
            UIBattlePass pass = UI<UIBattlePass>(screens, UIScreen.EventBattlePass.ToString(), UIType.Screen, null);
            pass.battlePassVipBuyBtn.name = "BattlePassVipBtn";
            Prefab.Child(pass.battlePassVipBuyBtn.gameObject, "VipBtn/VipActived").AddComponent<Animator>();
            pass.extraMyselfAvatarLeft.name = "LeftPoint";
            pass.extraMyselfAvatarRight.name = "RightPoint";
            Prefab.Wire(pass, "onClick", "BattlePassVipBtn", "LeftPoint", "RightPoint");
            foreach (string path in new[] { "myselfAvatarRectTrans/Avatar", "LeftPoint/PlayerAvatar", "RightPoint/PlayerAvatar" })
                Prefab.Child(pass.gameObject, path).AddComponent<Image>();
            pass.battlePassItemContent.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 10f;
            PassItem(pass.championItem);
            UI<BasePopupUI>(popups, UIPopup.BattlePassBilling.ToString(), UIType.Popup, null);

            // the season's end: the player's level, the rank and the battle pass
            UIEventEndDlg end = UI<UIEventEndDlg>(popups, UIPopup.BattlePassEnd.ToString(), UIType.Popup, "onClick", "Btn-Leaderboard", "Btn-BattlePass");
            Prefab.Child(end.eventLevelImg.gameObject, "Text").AddComponent<Text>();
            end.updateGameBtn.name = "BtnUpdate";
            Prefab.Wire(end, "onClick", "BtnUpdate");
        }

        // a battle pass level: its size on the bar, its reward intros and current-level flag off, its reward buttons wired
        static BattlePassItem PassItem(BattlePassItem item)
        {
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 200f);
            foreach (Component closed in new Component[] { item.freeItemIntro, item.vipItemIntro, item.curLevelFlag.transform }) closed.gameObject.SetActive(false);
            item.gameObject.AddComponent<PassItemButtons>();
            return item;
        }

        // the reward buttons as the item's prefab wires them to its onClick, in every copy (copies keep no runtime listeners)
        class PassItemButtons : MonoBehaviour
        {
            void Awake() { Prefab.Wire(GetComponent<BattlePassItem>(), "onClick", "FreeReward", "VipReward"); }
        }

        // the VIP name effects of a player's name
        static void NameEffects(Text name)
        {
            name.gameObject.AddComponent<UiEffect.BlendColor>();
            name.gameObject.AddComponent<UiEffect.GradientColor>();
            name.gameObject.AddComponent<Outline>();
        }

        // the rank row's like button, wired to its method as the row's prefab is (copies keep no runtime listeners)
        class RankItemSource : LoopScrollPrefabSource
        {
            public override GameObject GetObject()
            {
                GameObject go = base.GetObject();
                UIEventBattleRankItem item = go.GetComponent<UIEventBattleRankItem>();
                item.likeBtn.onClick.RemoveAllListeners();
                item.likeBtn.onClick.AddListener(item.onLikeClick);
                return go;
            }
        }

        // the prefabs that the lists copy: inactive under XGlobal, which stays across scene loads
        static void GarageTemplates(GameObject global)
        {
            XGamePrefabs prefabs = global.GetComponent<XGamePrefabs>();
            GameObject templates = Prefab.Child(global, "Prefabs");
            templates.SetActive(false);
            foreach (string name in new[] { "InventoryItem", "InventoryModItem_Grid" })
            {
                UIInventoryItem item = Prefab.Create<UIInventoryItem>(name, templates.transform);
                Object.DestroyImmediate(item.inventoryDlg.gameObject);
                item.inventoryDlg = null;
                typeof(XGamePrefabs).GetField(name).SetValue(prefabs, item.gameObject);
            }
            prefabs.avatarItem = ListItem(templates, "avatarItem", "Select", "Mask", "Avatar");
            prefabs.brandItem = ListItem(templates, "brandItem", "Select");
            UIMatchListItem matchItem = Prefab.Create<UIMatchListItem>("uiMatchListItem", templates.transform);
            matchItem.stars = new[] { Prefab.Child(matchItem.gameObject, "Star1"), Prefab.Child(matchItem.gameObject, "Star2"), Prefab.Child(matchItem.gameObject, "Star3") };
            Prefab.Child(matchItem.lockImage.gameObject, "Text").AddComponent<Text>();
            prefabs.uiMatchListItem = matchItem.gameObject;
            prefabs.battlePassItem = PassItem(Prefab.Create<BattlePassItem>("battlePassItem", templates.transform)).gameObject;

            // the mod tab's car rows, from the loop list's pool
            GameObject carRow = Resources.Load<GameObject>("InventoryCarItem");
            if (carRow.GetComponent<UIInventoryItem_Loop>() != null) return;
            carRow.AddComponent<LayoutElement>();
            Prefab.Add<UIInventoryItem_Loop>(carRow).itemContent.gameObject.AddComponent<GridLayoutGroup>();
        }

        // an avatar or brand: a button with its image, its lock showing the licence it needs, and these children
        static GameObject ListItem(GameObject parent, string name, params string[] children)
        {
            GameObject item = Prefab.Child(parent, name);
            item.AddComponent<Image>();
            item.AddComponent<Button>();
            foreach (string child in children) Prefab.Child(item, child).AddComponent<Image>();
            Prefab.Child(item, "DriverLevelLock/Image/Text").AddComponent<I2.Loc.LocalizationParamsManager>();
            return item;
        }

        // the garage's own pieces in the UI: the car on show, the top bar, the inventory, the driver profile with the
        // missions, the settings, the inner shop and the mod shop (its script is not in src: a plain popup)
        static void Garage(UIManager ui, Transform popups)
        {
            new GameObject("CarView").AddComponent<CarView>();
            TopBar topBar = Prefab.Create<TopBar>("TopBar", ui.transform);
            OnClick(topBar.backBtn.transform, () => UIManager.Instance.OnBack());
            UI<BasePopupUI>(popups, UIPopup.ModShop.ToString(), UIType.Popup, null);

            InventoryDlg inventory = UI<InventoryDlg>(popups, "Inventory", UIType.Popup, null);
            inventory.previewBtn.name = "PreviewBtn";
            inventory.unLockCarBtn.name = "UnlockCarBtn";
            Prefab.Wire(inventory, "onClick", "EquipBtn", "PreviewBtn", "UnlockCarBtn");
            inventory.modToggle.name = "Mod";
            inventory.modToggle.transform.SetParent(Prefab.Child(inventory.gameObject, "Tabs").transform, false);
            Tabs(inventory.onToggleClick, new[] { inventory.modToggle }.Concat(new[] { "Wheel", "Decal", "Nitro", "License" }
                .Select(tab => Prefab.Child(inventory.gameObject, "Tabs/" + tab).AddComponent<Toggle>())).ToArray());
            string[] levels = new[] { "D", "C", "B", "A", "S" }.Select(l => "carLevelSelect/Levels/" + l + "_level").ToArray();
            foreach (string level in levels) Prefab.Child(inventory.gameObject, level + "/Select");
            Prefab.Wire(inventory, "onCarLevelBtnClick", levels);
            inventory.extraModPanel.AddComponent<ScrollRect>();
            inventory.loopVerticalScroll.transform.SetParent(inventory.modPanel.transform, false);
            inventory.inventoryItemParent.SetParent(inventory.extraModPanel.transform, false);
            inventory.modPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
            inventory.loopVerticalScroll.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 600f);
            inventory.loopVerticalScroll.prefabSource.prefabName = "InventoryCarItem";

            DriverInfo driver = UI<DriverInfo>(popups, "DriverInfo", UIType.Popup, null);
            Inspector(driver, "Config/DriverInfoScene");
            driver.avatarImg.name = "AvatarImg";
            Prefab.Wire(driver, "commonClick", "AvatarImg", "BackBtn", "AvatarSelectBackBtn", "Btn-ChangeName");
            driver.avatarToggle.name = "Avatar";
            Tabs(driver.onAvatarToggleClick, driver.avatarToggle, Prefab.Child(driver.gameObject, "Brand").AddComponent<Toggle>());
            driver.inputTxt.onEndEdit.AddListener(text => driver.onEndEdit(driver.inputTxt));
            driver.bg.AddComponent<Image>();
            Prefab.Child(driver.bg, "XPBar/FG").AddComponent<Image>();
            foreach (string l in new[] { "D", "C", "B", "A", "S" }) Prefab.Child(driver.bg, "DriverIcon/" + l + "level");
            Prefab.Child(driver.loginFBBtn.gameObject, "Text").AddComponent<Text>();
            foreach (string child in new[] { "Select", "Mask", "Avatar" }) Prefab.Child(driver.fbAvatarItem.gameObject, child).AddComponent<Image>();
            // the licence upgrade: its reward, its bar and icons
            GameObject upgrade = driver.DrivingLicenseUpgradePanel.gameObject;
            driver.rewardGroup.name = "UpgradeReward";
            driver.rewardGroup.SetParent(upgrade.transform, false);
            foreach (string text in new[] { "UpgradeReward/IconDiamond/Text", "UpgradeReward/IconCoin/Text", "UpgradeReward/UnlockText/CanUnlockCar" })
                Prefab.Child(upgrade, text).AddComponent<Text>();
            foreach (string l in new[] { "C", "B", "A", "S" }) Prefab.Child(upgrade, "UpgradeReward/UnlockText/CarClass/" + l);
            foreach (string image in new[] { "UpgradeBar/FG", "LevelIcon/level_icon", "LevelIcon_upgrade/level_Icon" })
                Prefab.Child(upgrade, image).AddComponent<Image>();
            foreach (string glow in new[] { "glow", "glow02" }) Prefab.Child(upgrade, "UpgradeBar/FG/ui_shengji/" + glow).AddComponent<ParticleSystem>();
            OnClick(Prefab.Child(upgrade, "ClaimBtn").transform, driver.onClaimBtnClick);
            OnClick(Prefab.Child(upgrade, "DoubleBtn").transform, driver.onDoubleRewradClick);
            upgrade.SetActive(false);

            MissionDlg missions = UI<MissionDlg>(popups, "Mission", UIType.Popup, null);
            TaskAndAchievementConfig tasks = TaskAndAchievementConfig.GetData();
            MissionRows(missions, "DailyTasks", tasks.dailyTasks.Length, missions.dailyTaskItems);
            MissionRows(missions, "Achievements", tasks.achievements.Length, missions.achieveItems);

            SettingDlg setting = UI<SettingDlg>(popups, "Setting", UIType.Popup, "onClick", "Btn-Close", "Btn_Video_Gold", "Btn_Video_Diamond", "Redeem_Btn");
            setting.musicSlider.onValueChanged.AddListener(setting.musicValueChange);
            setting.soundSlider.onValueChanged.AddListener(setting.soundValueChange);
            Tabs(setting.blurValueChange, setting.blurOffToggle, setting.blurOnToggle);
            Tabs(setting.qualityValueChange, setting.qualityMediumToggle, setting.qualityHighToggle);
            Tabs(setting.cameraModeValueChange, setting.camera1Toggle, setting.camera2Toggle);
            Tabs(setting.handleValueChange, setting.handleButtonToggle, setting.autoDriveToggle, setting.handleGravityToggle);
            Tabs(setting.onLanguageValueChange, System.Enum.GetNames(typeof(LanguageId))
                .Select(id => Prefab.Child(setting.languageTrans.gameObject, id).AddComponent<Toggle>()).ToArray());

            InnerShop innerShop = UI<InnerShop>(popups, "InnerShop", UIType.Popup, "commonClick",
                "Box 1", "Box 2", "Box 3", "Box 4", "Box 5", "Box 6", "Box 7", "Box 8", "BtnClose");
            innerShop.freeCoinBtn.name = "FreeCoinBtn";
            FreeCoinBtn(innerShop.freeCoinBtn);
            Prefab.Wire(innerShop, "commonClick", "FreeCoinBtn");
        }

        // the garage's rewards, offers and tips; the upgrade popup's script is not in src: a plain popup
        static void Rewards(Transform popups, Transform tips)
        {
            UI<BasePopupUI>(popups, UIPopup.Upgrade.ToString(), UIType.Popup, null);

            LoginRewardDlg login = UI<LoginRewardDlg>(popups, UIPopup.LoginReward.ToString(), UIType.Popup, "commonClick",
                "Btn-Close", "CloseBtn", "Bg/VIPReward/VipClaimBtn");
            Inspector(login, "Config/LoginRewardScene");
            Prefab.Child(login.gameObject, "Bg/ClaimBtnGroup/Btn-Reward");
            foreach (string path in new[] { "Bg/VIPReward/Gold", "Bg/VIPReward/Diamond" }) Prefab.Child(login.gameObject, path);
            Prefab.Child(login.gameObject, "Bg/VIPReward/Rewards/Get").AddComponent<Animator>();
            for (int i = 1; i <= 7; i++)
            {
                GameObject day = Prefab.Child(login.gameObject, "Bg/DailyReward/Day" + i);
                OnClick(day.transform, login.getNormalReward);
                Prefab.Child(day, "Get").AddComponent<Animator>();
                foreach (string path in new[] { "Received", "Reward1", "Reward2", "Select" }) Prefab.Child(day, path);
                foreach (string path in new[] { "Head/Day/day", "Received/Head/Day/day", "Select/Head/Day/day" }) Prefab.Child(day, path).AddComponent<Text>();
            }

            GetGoodTip getGood = UI<GetGoodTip>(tips, UITip.GetGood.ToString(), UIType.Tip, null);
            string[][] buttons =
            {
                new[] { "nextBtn_nor", "NextNor" }, new[] { "okBtn_nor", "OkNor" }, new[] { "previewBtn_nor", "PreviewNor" },
                new[] { "okBtn_chest", "OkChest" }, new[] { "previewBtn_chest", "PreviewChest" }, new[] { "nextBtn_chest", "NextChest" }, new[] { "accPanel", "Acc" }
            };
            foreach (string[] button in buttons) getGood.transform.Find(button[0]).name = button[1];
            Prefab.Wire(getGood, "OnClick", buttons.Select(b => b[1]).ToArray());
            Transform boxes = getGood.transform.Find("boxAnimaContent");
            foreach (string child in new[] { "goodIcon", "goodName", "goodNum", "NextNor", "OkNor", "PreviewNor" })
                getGood.transform.Find(child).SetParent(getGood.transform.Find("normalPanel"), false);
            foreach (string child in new[] { "OkChest", "PreviewChest", "NextChest", "Acc", "boxAnimaContent" })
                getGood.transform.Find(child).SetParent(getGood.transform.Find("chestPanel"), false);
            foreach (XGameConfigs.ChestType chest in System.Enum.GetValues(typeof(XGameConfigs.ChestType)))
            {
                GameObject box = Prefab.Child(boxes.gameObject, chest.ToString());
                box.AddComponent<Animator>();
                Prefab.Child(box, "RewardIcon/Mask/IconImage").AddComponent<Image>();
                Prefab.Child(box, "RewardName").AddComponent<Text>();
                Prefab.Child(box, "RewardName/Num").AddComponent<Text>();
                box.SetActive(false);
            }

            LockedCarTipDlg locked = UI<LockedCarTipDlg>(popups, "LockedCarTip", UIType.Popup, null);
            Prefab.Add<CarRenderHelper>(locked.gameObject);
            locked.videoBtn.gameObject.AddComponent<ButtonEx>();
            locked.priceTxt.transform.SetParent(Prefab.Child(locked.gameObject, "Price").transform, false);
            locked.buyCarBtn.onClick.AddListener(locked.onBuyCar);
            locked.dailyCarBtn.onClick.AddListener(locked.onBuyCar);
            locked.videoBtn.onClick.AddListener(locked.watchVideoTestDrive);
            locked.maintainBtn.onClick.AddListener(locked.goMaintain);
            LockedCarTipBuyDlg lockedBuy = UI<LockedCarTipBuyDlg>(popups, "LockedCarTipBuy", UIType.Popup, null);
            OnClick(Prefab.Child(lockedBuy.gameObject, "BuyBtn").transform, lockedBuy.onBuyCar);
            OnClick(Prefab.Child(lockedBuy.gameObject, "CloseBtn").transform, lockedBuy.onClose);
            LimitFreeCarDlg limitFree = UI<LimitFreeCarDlg>(popups, "LimitFreeCar", UIType.Popup, null);
            foreach (Transform panel in new[] { limitFree.limitCarNamePanel, limitFree.limitCarPicPanel })
                for (int i = 1; i <= 2; i++) Prefab.Child(panel.gameObject, "Group" + i);
            OnClick(Prefab.Child(limitFree.gameObject, "CloseBtn").transform, limitFree.onClose);

            RecommendCarTip recommend = UI<RecommendCarTip>(tips, "RecommendCar", UIType.Tip, null);
            recommend.transform.Find("goBuyBtn").name = "BtnGoto";
            recommend.transform.Find("upgradeBtn").name = "BtnUpgrade";
            recommend.transform.Find("continueBtn").name = "BtnContinue";
            recommend.transform.Find("carLimitContent").gameObject.AddComponent<Text>();
            Prefab.Wire(recommend, "OnClick", "BtnGoto", "BtnUpgrade", "BtnContinue", "CloseBtn");
            NoMoneyTip noMoney = UI<NoMoneyTip>(tips, "NoMoney", UIType.Tip, "OnClick", "VideoBtn", "BtnClose");
            noMoney.transform.Find("coinsTxt").SetParent(noMoney.transform.Find("coinsLow"), false);
            noMoney.transform.Find("diamondNumTxt").SetParent(noMoney.transform.Find("diamondLow"), false);
            UI<RateTip>(tips, "Rate", UIType.Tip, "OnClick", "SubmitBtn", "LatterBtn");
            WeekendGiftTip weekend = UI<WeekendGiftTip>(tips, "WeekendGift", UIType.Tip, "OnClick", "SaleContent", "CloseBtn");

            RemoveAdsDlg removeAds = UI<RemoveAdsDlg>(popups, "RemoveAds", UIType.Popup, null);
            OnClick(Prefab.Child(removeAds.gameObject, "BuyBtn").transform, removeAds.onBuyRemoveAds);
            OnClick(Prefab.Child(removeAds.gameObject, "CloseBtn").transform, removeAds.onClose);
            UI<RemoveAds2019Dlg>(popups, "RemoveAds2019", UIType.Popup, "onClick", "CloseBtn", "Pack1", "Pack2", "Pack3");
            ReturnGiftDlg returnGift = UI<ReturnGiftDlg>(popups, "ReturnGift", UIType.Popup, "onClick", "ClaimBtn");
            foreach (string child in new[] { "Coins", "Diamonds" }) Prefab.Child(returnGift.rewardPrefab, child);
            Prefab.Child(returnGift.rewardPrefab, "Text").AddComponent<Text>();
            returnGift.rewardPrefab.SetActive(false);
            EasterPackDlg easter = UI<EasterPackDlg>(popups, "EasterPack", UIType.Popup, "onClick", "CloseBtn", "BuyBtn");
            Inspector(easter, "Config/EasterPackScene");
        }

        // toggles of one group, each telling the dialog's handler when it changes
        static void Tabs(System.Action<Toggle> handler, params Toggle[] toggles)
        {
            ToggleGroup group = toggles[0].gameObject.AddComponent<ToggleGroup>();
            foreach (Toggle toggle in toggles)
            {
                toggle.group = group;
                toggle.onValueChanged.AddListener(on => handler(toggle));
            }
        }

        static void MissionRows(MissionDlg missions, string list, int count, System.Collections.Generic.List<MissionItem> items)
        {
            for (int i = 0; i < count; i++)
            {
                MissionItem item = Prefab.Create<MissionItem>("Item" + i, Prefab.Child(missions.gameObject, list).transform);
                item.nameTxt.gameObject.AddComponent<I2.Loc.Localize>();
                item.describTxt.gameObject.AddComponent<I2.Loc.Localize>();
                item.describTxt.gameObject.AddComponent<I2.Loc.LocalizationParamsManager>();
                foreach (XGlobal.GoodType type in new[] { XGlobal.GoodType.Gold, XGlobal.GoodType.Diamond }) Prefab.Child(item.iconContent.gameObject, type.ToString());
                OnClick(item.getRewardBtn.transform, item.onGetReward);
                items.Add(item);
            }
        }

        // the free video button of a shop, with its time, count and marks
        static void FreeCoinBtn(Transform button)
        {
            foreach (string path in new[] { "FreeCoinTime", "FreeDiamond/bg/num", "New/FreeCoinCount" })
                Prefab.Child(button.gameObject, path).AddComponent<Text>();
            Prefab.Child(button.gameObject, "FreeDiamond").AddComponent<Image>();
            Prefab.Child(button.gameObject, "TextFree");
            Prefab.Child(button.gameObject, "VideoMask");
            if (button.GetComponent<Button>() == null) button.gameObject.AddComponent<Button>();
        }

        // a screen, popup or tip as its prefab holds it: inactive, named, its buttons wired to its click method
        public static T UI<T>(Transform parent, string name, UIType type, string clickMethod, params string[] buttons) where T : BaseUI
        {
            T ui = Prefab.Create<T>(name, parent);
            ui.uiName = name;
            ui.uIType = type;
            if (clickMethod != null) Prefab.Wire(ui, clickMethod, buttons);
            ui.gameObject.SetActive(false);
            return ui;
        }

        // the maintain popup: each repair field is its button, so that only the one that fits the save shows
        static void Maintain(Transform popups)
        {
            TipMaintainDlg maintain = UI<TipMaintainDlg>(popups, "Maintain", UIType.Popup, "commonClick", "BtnNot");
            maintain.normalRepairBtn.name = "Btn-Repair";
            maintain.subscriptionRepairBtn.name = "Btn-Subs_Repair";
            Prefab.Wire(maintain, "commonClick", "Btn-Repair", "Btn-Subs_Repair");
        }

        static void Skeleton(BaseUI ui, string path)
        {
            Prefab.Child(ui.gameObject, path).AddComponent<Spine.Unity.SkeletonGraphic>();
        }

        // a button the prefab wired to a method without arguments
        static void OnClick(Transform t, UnityEngine.Events.UnityAction action)
        {
            (t.GetComponent<Button>() ?? t.gameObject.AddComponent<Button>()).onClick.AddListener(action);
        }

        static Transform Parent(UIManager ui, string field)
        {
            return (Transform)typeof(UIManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
        }

        // the values the scene file sets in a component's inspector
        static void Inspector(Component c, string path)
        {
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(path).text, c);
        }

        // prefab references point at prefab assets, not at objects of the scene
        static void PrefabAssets(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields())
                if (f.FieldType == typeof(GameObject)) f.SetValue(c, Resources.Load<GameObject>(f.Name));
        }
    }
}
