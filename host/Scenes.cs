// The scene builders: the stand-in for the game's scene files. Each builds the objects of one scene as Unity
// would load them, with the prefab builder filling their serialized fields and Resources/ their inspector data.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string First = "Main";

        public static void Register()
        {
            Engine.RegisterScene(First, BuildFirst);
            Engine.RegisterScene("Garage", BuildUI);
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
            Prefab.Add<XGamePrefabs>(global);
            Inspector(Prefab.Add<XGlobal>(global), "Config/XGlobalScene");

            // the loading screen, hidden until a scene load shows it
            var loadingInit = new GameObject("UILodingInit");
            UILoading loading = Prefab.Create<UILoading>("UILoading", loadingInit.transform);
            loading.tipsTxt.gameObject.AddComponent<I2.Loc.Localize>();
            Prefab.Child(loading.gameObject, "Loading/Title");
            Prefab.Child(loading.gameObject, "Loading/Player");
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

            UI<TipMaintainDlg>(popups, "Maintain", UIType.Popup, "commonClick", "BtnNot", "Btn-Repair", "Btn-Subs_Repair");
            ShopDlg shop = UI<ShopDlg>(popups, UIPopup.Shop.ToString(), UIType.Popup, "commonClick",
                "Box 1", "Box 2", "Box 3", "Box 4", "Box 5", "Box 6", "Box 7", "Box 8", "VipBuy", "Box Free 1", "Box Free 2");
            foreach (string path in new[] { "FreeCoinTime", "FreeDiamond/bg/num", "New/FreeCoinCount" })
                Prefab.Child(shop.freeCoinBtn.gameObject, path).AddComponent<Text>();
            Prefab.Child(shop.freeCoinBtn.gameObject, "FreeDiamond").AddComponent<Image>();
            Prefab.Child(shop.freeCoinBtn.gameObject, "TextFree");
            Prefab.Child(shop.freeCoinBtn.gameObject, "VideoMask");
            shop.freeCoinBtn.gameObject.AddComponent<Button>();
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
            BuildEvents(screens);
        }

        // the event screens: the event select (opened by the garage's event button, not in src), the battle and the rank
        static void BuildEvents(Transform screens)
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
            for (int i = 0; i < battle.playerItems.Length; i++)
            {
                UIEventPlayerItem item = Prefab.Create<UIEventPlayerItem>("PlayerItem" + i, battle.transform);
                item.itemIdx = i;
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
