// The scene builders of the casino, the activity matches and the old event hub: their screens and popup as the
// prefabs hold them (the children the code finds by path, the buttons wired to the dialogs' click methods).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // the list items that the activity screen copies: a reward on the ladder, a car to choose
        static void ActivityTemplates(GameObject global)
        {
            XGamePrefabs prefabs = global.GetComponent<XGamePrefabs>();
            Transform templates = global.transform.Find("Prefabs");
            ActivityMatchRewardItem reward = Prefab.Create<ActivityMatchRewardItem>("ActivityMatchRewardItem", templates);
            reward.goodIntro.gameObject.SetActive(false);
            OnClick(reward.transform, reward.onClick);
            prefabs.ActivityMatchRewardItem = reward.gameObject;
            CarRenderHelper car = Prefab.Create<CarRenderHelper>("uiMatchDetailCarItem", templates);
            car.gameObject.AddComponent<Button>();
            foreach (string child in new[] { "MainTainMask", "Select", "Lock" }) Prefab.Child(car.gameObject, child);
            foreach (string text in new[] { "BG/CarScore", "CarName" }) Prefab.Child(car.gameObject, text).AddComponent<Text>();
            prefabs.uiMatchDetailCarItem = car.gameObject;
        }

        // the casino and the activity matches (screens), the old event hub (popup EventRacing) with its panels: the
        // UIManager's event screens and season-end popup, its own rank reward and level-up, its daily participation
        // rewards
        static void BuildCasino(Transform screens, Transform popups)
        {
            UIEventCasino casino = UI<UIEventCasino>(screens, UIScreen.EventCasino.ToString(), UIType.Screen, "onClick");
            casino.exitBtn.name = "ExitBtn";
            Prefab.Wire(casino, "onClick", "ExitBtn", "betPanel/BetBtn", "betPanel/RaceBtn",
                "tipsPanel/Bg/Content/ExitConfirm/ExitConfirmExitBtn", "tipsPanel/Bg/Content/ExitConfirm/ExitConfirmStayBtn",
                "tipsPanel/Bg/Content/OpponentGo/OpponentGoExitBtn", "tipsPanel/Bg/Content/OpponentGo/OpponentGoRematchBtn");
            foreach (string path in new[] { "Bg/PlayerBetting", "Bg/AIBetting" }) Prefab.Child(casino.betTipsPanel.gameObject, path);
            foreach (string path in new[] { "Bg/Nomoney", "Bg/OpponentNomoey" }) Prefab.Child(casino.tips2Panel.gameObject, path);
            foreach (string tip in new[] { "ExitConfirm", "OpponentGo" })
                foreach (string money in new[] { "Coins", "Diamonds" })
                    Prefab.Child(casino.tipsPanel.gameObject, "Bg/Content/" + tip + "/CasinoNum/" + money + "/Num").AddComponent<Text>();
            foreach (string button in new[] { "BetBtn", "RaceBtn" })
            {
                Prefab.Child(casino.betPanel.gameObject, button + "/RightBg/Num").AddComponent<Text>();
                foreach (string child in new[] { "RightBg/Coins", "RightBg/Diamond", "Nomoney", "OpponentNomoey" }) Prefab.Child(casino.betPanel.gameObject, button + "/" + child);
            }
            foreach (string money in new[] { "Coins", "Diamond", "PlayerMoney/Coins", "PlayerMoney/Diamond" })
                Prefab.Child(casino.showDetail.gameObject, money + "/Num").AddComponent<Text>();
            foreach (Transform arrow in new[] { casino.playerArrow, casino.opponentArrow })
            {
                arrow.gameObject.AddComponent<Animator>();
                Prefab.Child(arrow.gameObject, "Open");
            }
            foreach (UIEventPlayerInfo info in new[] { casino.myInfo, casino.opponentInfo })
            {
                NameEffects(info.playerNameTxt);
                Prefab.Child(info.avatarImg.gameObject, "VipIcon");
            }
            foreach (Transform panel in new[] { casino.betTipsPanel, casino.tipsPanel, casino.tips2Panel, casino.countDownPanel, casino.showDetail })
                panel.gameObject.SetActive(false);

            UIActivityMatchDlg activity = UI<UIActivityMatchDlg>(screens, UIScreen.ActivityMatch.ToString(), UIType.Screen, null);
            Prefab.Child(activity.gameObject, "Bg").transform.SetSiblingIndex(0);
            string[][] buttons =
            {
                new[] { "startRacingBtn", "playBtnContent/Button_play" }, new[] { "replayBtn", "Button_replay" },
                new[] { "joinFreeBtnTrans", "joinBtnContent/Btn_JoinFree" }, new[] { "joinDiamondBtnTrans", "joinBtnContent/Btn_JoinDiamond" },
                new[] { "joinDiamond_BlackBtnTrans", "joinBtnContent/Btn_JoinDiamond_Black" }, new[] { "joinVipBtnTrans", "joinBtnContent/Btn_JoinBPRree" },
                new[] { "buyCarBtn", "Button_Unlock" }
            };
            foreach (string[] button in buttons)
            {
                Transform t = activity.transform.Find(button[0]);
                string[] path = button[1].Split('/');
                t.name = path[path.Length - 1];
                if (path.Length > 1) t.SetParent(activity.transform.Find(path[0]), false);
            }
            Prefab.Wire(activity, "OnClick", System.Array.ConvertAll(buttons, b => b[1]));
            foreach (string join in new[] { "Btn_JoinDiamond", "Btn_JoinDiamond_Black" })
                Prefab.Child(activity.gameObject, "joinBtnContent/" + join + "/Num_Text").AddComponent<Text>();
            for (int i = 0; i < ActivityMatchData.failedEliminateCount; i++)
                Prefab.Child(activity.gameObject, "failedFlagContent/Flag" + i + "/X").AddComponent<Animator>();
            activity.transform.Find("progressBarRect").SetParent(Prefab.Child(activity.gameObject, "progressBar").transform, false);

            EventRacingDlg hub = UI<EventRacingDlg>(popups, "EventRacing", UIType.Popup, "commonClick", "Event01", "Event02", "Event03");
            Inspector(hub, "Config/EventRacingScene");
            // the event screens are the UIManager's; its own panels stay hidden until it shows them
            foreach (BaseUI panel in new BaseUI[] { hub.uiBattle, hub.uiBattleRank, hub.uiCasino }) Object.DestroyImmediate(panel.gameObject);
            hub.uiBattle = screens.Find(UIScreen.EventBattle.ToString()).GetComponent<UIEventBattle>();
            hub.uiBattleRank = screens.Find(UIScreen.EventRank.ToString()).GetComponent<UIEventBattleRank>();
            hub.uiCasino = casino;
            Object.DestroyImmediate(hub.uIBattlePass.gameObject);
            hub.uIBattlePass = screens.Find(UIScreen.EventBattlePass.ToString()).GetComponent<UIBattlePass>();
            OnClick(Prefab.Child(hub.gameObject, "BattlePassBtn").transform, hub.showUIBattlePass);
            Object.DestroyImmediate(hub.uIEventEndDlg.gameObject);
            hub.uIEventEndDlg = popups.Find(UIPopup.BattlePassEnd.ToString()).GetComponent<UIEventEndDlg>();
            foreach (BaseUI panel in new BaseUI[] { hub.battlePassLevelDlg, hub.uiBattleReward }) panel.gameObject.SetActive(false);
            OnClick(Prefab.Child(hub.gameObject, "RankBtn").transform, hub.showUIEventBattleRank);
            OnClick(hub.racingCasino, () => hub.enterRacingPanel(10001));
            Prefab.Child(hub.racingCasino.gameObject, "Lock");
            foreach (string mail in new[] { "New", "Unread", "Read" }) Prefab.Child(hub.mailBtn.gameObject, mail);
            OnClick(hub.uiBattleReward.claimBtn.transform, hub.uiBattleReward.onClaimReward);
            hub.activeRewardFlagList = new Transform[9];
            for (int i = 0; i < hub.activeRewardFlagList.Length; i++) hub.activeRewardFlagList[i] = Prefab.Child(hub.gameObject, "Flags/Flag" + i).transform;
            hub.activeRewardItemList = new Transform[hub.activeRewardSet.Length];
            for (int i = 0; i < hub.activeRewardItemList.Length; i++)
            {
                GameObject item = Prefab.Child(hub.gameObject, "BgReward_" + (i + 1));
                foreach (string child in new[] { "ActiveTips/Get", "ActiveTips/Num", "Halo" }) Prefab.Child(item, child);
                hub.activeRewardItemList[i] = item.transform;
            }
            Prefab.Wire(hub, "commonClick", System.Array.ConvertAll(hub.activeRewardItemList, t => t.name));
        }
    }
}
