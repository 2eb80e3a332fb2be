using System;
using UnityEngine;

/// <summary>
/// 车库场景: 打开车库界面, 接收开赛等消息
/// </summary>
public class GarageScene : MonoBehaviour, MsgMediator
{
    /// <summary>
    /// 从赛事界面进入比赛
    /// </summary>
    public static bool enterEventFlag;

    void Awake()
    {
        MsgFacade.registorMediator(this);
    }

    /// <summary>
    /// 开赛前的赛事等级, 回来后比较是否升级
    /// </summary>
    static int eventLevelBeforeRace;

    void Start()
    {
        //从比赛回到车库 (首个场景由标题界面打开车库)
        if (Application.loadedLevelName == XGlobal.XReadOnly.GARAGE_SCENE_NAME)
        {
            UIManager.Instance.ShowUI(UIType.Screen, UIScreen.Garage.ToString());
            //从赛事界面进的比赛: 回到赛事界面, 赢了并升级时显示战令升级
            if (enterEventFlag)
            {
                UIManager.Instance.ShowUI(UIType.Popup, "EventRacing");
                if (XGlobal.lastGameState == XGlobal.LastGameState.EventSuccess && getEventTotalLevel() > eventLevelBeforeRace)
                {
                    ((EventRacingDlg)UIManager.Instance.GetUI("EventRacing")).shoBattlePassLevelUp();
                }
                XGlobal.lastGameState = XGlobal.LastGameState.None;
            }
        }
    }

    static int getEventTotalLevel()
    {
        return XGlobal.instance.getEventTotalLevel(LocalDB.getEventScore("E2689_" + XGameConfigs.instance.battlePassEvent.eventInfo.eventTag), true);
    }

    void OnDestroy()
    {
        MsgFacade.removeMediator(this);
    }

    public void handleMsg(MsgType msgId, object body, Action action1, Action action2)
    {
        switch (msgId)
        {
            case MsgType.ShowGuideScene:
                //新手引导比赛: 第一关的配置, 引导场景
                XGlobal.eventRacing = false;
                XGlobal.gameType = XGlobal.GameType.Normal;
                XGlobal.curBigLv = 0;
                XGlobal.curSubLv = 0;
                XGlobal.instance.curCfgMatch = XGameConfigs.instance.matchLevels[0].matches[0];
                UILoading.LoadGameLevel(XGlobal.XReadOnly.GUIDE_SCENE);
                break;
            case MsgType.RaceNow:
                //赛事比赛的配置由赛事界面设置
                if (!XGlobal.eventRacing)
                {
                    XGlobal.instance.curCfgMatch = XGlobal.gameType == XGlobal.GameType.Activity
                        ? XGlobal.instance.activityMatchData.GetCurMatch()
                        : XGameConfigs.instance.matchLevels[XGlobal.curBigLv].matches[XGlobal.curSubLv];
                }
                //赛事界面只在赛事比赛后回来
                enterEventFlag &= XGlobal.eventRacing;
                if (XGlobal.eventRacing)
                {
                    eventLevelBeforeRace = getEventTotalLevel();
                }
                UILoading.LoadGameLevel(XGlobal.instance.curCfgMatch.scene);
                break;
            case MsgType.ShowDriverInfoDlg:
                UIManager.Instance.ShowUI(UIType.Popup, "DriverInfo");
                break;
            default:
                break;
        }
    }
}
