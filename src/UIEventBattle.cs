using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战令赛事对战: 排行榜上自己前后、在赛事表里有赛道记录的玩家是对手; 选中的对手显示信息和车, 与他的赛道记录比赛
/// </summary>
public class UIEventBattle : BaseUI
{
    [Serializable]
    public class PosAngleSet
    {
        public Vector3 pos;
        public Vector3 angle;
    }

    public UIEventPlayerItem[] playerItems;
    public UIEventPlayerInfo opponentInfo;
    public PosAngleSet opponentCarSet;
    public GameObject waitMask;

    private List<ParsePlayer> opponentList = new List<ParsePlayer>();
    private ParsePlayer selectPlayer;
    private Transform opponentCar;
    private int requestIdx;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        XGlobal.eventType = XGlobal.EventType.BattlePassEvent;
        selectPlayer = null;
        opponentInfo.reset();
        refreshOpponents();
    }

    public override void hide(Action hideCompleteEvent = null)
    {
        base.hide(hideCompleteEvent);
        destroyOpponentCar();
    }

    /// <summary>
    /// 排行榜上自己前后的玩家 -> 用户表 -> 赛事表, 有赛道记录的才是对手
    /// </summary>
    void refreshOpponents()
    {
        int idx = ++requestIdx;
        opponentList.Clear();
        updatePlayerItems();
        waitMask.SetActive(true);
        string eventTag = XGameConfigs.instance.battlePassEvent.eventInfo.eventTag;
        string rankTag = "E2689_" + eventTag;
        EvvaraCloud.Instance.RequestRankListAroundUser(rankData =>
        {
            List<EvvaraUserTable> userTables = EvvaraUserTable.createUserTableListByRankScore(rankData);
            if (userTables != null)
            {
                userTables.RemoveAll(t => t.uid == LocalDB.uniqueCloudUid);
            }
            if (idx != requestIdx || userTables == null || userTables.Count == 0)
            {
                fetchCompleted(idx);
                return;
            }
            string uids = string.Join(",", userTables.ConvertAll(t => t.uid));
            EvvaraCloud.Instance.RequestAllJsonDataAES(userData =>
            {
                EvvaraUserTable.setUserTableListByUserData(userTables, userData);
                EvvaraCloud.Instance.RequestAllJsonDataAES(eventData =>
                {
                    List<EvvaraEventTable> eventTables = EvvaraEventTable.createEventTableList(eventTag, eventData);
                    for (int i = 0; idx == requestIdx && eventTables != null && i < userTables.Count; i++)
                    {
                        EvvaraEventTable eventTable = eventTables.Find(t => t.uid == userTables[i].uid);
                        if (eventTable != null && !string.IsNullOrEmpty(eventTable.trackFile))
                        {
                            ParsePlayer player = new ParsePlayer(userTables[i], i);
                            player.setEventTable(eventTable);
                            opponentList.Add(player);
                        }
                    }
                    fetchCompleted(idx);
                }, LocalDB.serverTime, uids, LocalDB.deviceCloudUid, rankTag, 1, 15);
            }, LocalDB.serverTime, uids, LocalDB.deviceCloudUid, "U2689_", 1, 15);
        }, LocalDB.serverTime, LocalDB.uniqueCloudUid, LocalDB.deviceCloudUid, rankTag, playerItems.Length, playerItems.Length);
    }

    void fetchCompleted(int idx)
    {
        if (idx != requestIdx || !isShow)
        {
            return;
        }
        waitMask.SetActive(false);
        //没有有赛道记录的对手时, 与AI假玩家比赛
        if (opponentList.Count == 0)
        {
            XGlobal.instance.dummyAIParsePlayer_New = XGlobal.instance.getDummyPlayer(DummyPlayerType.Middle, XGameConfigs.instance.battlePassEvent.eventInfo.eventTag);
            XGlobal.instance.dummyAIParsePlayer_New.curEventScore = XGlobal.instance.myselfPlayer.curEventScore;
            opponentList.Add(XGlobal.instance.dummyAIParsePlayer_New);
        }
        updatePlayerItems();
    }

    //前几个对手各占一项, 第一项选中
    void updatePlayerItems()
    {
        for (int i = 0; i < playerItems.Length; i++)
        {
            if (i < opponentList.Count)
            {
                playerItems[i].updatePlayerData(opponentList[i], i);
                playerItems[i].show(null, null);
            }
            else
            {
                playerItems[i].resetState();
                playerItems[i].gameObject.SetActive(false);
            }
        }
    }

    public void updateSelectPlayerUserInfo(ParsePlayer player)
    {
        selectPlayer = player;
        opponentInfo.updatePlayerUserInfo(player.name, player.avatarUrl, player.defAvatar, player.brandIdx, player.curEventScore,
            player.battlePassVip, player.subscribed, player.index);
    }

    public void updateSelectPlayerEventInfo(ParsePlayer player)
    {
        if (player != selectPlayer)
        {
            return;
        }
        opponentInfo.updatePlayerEventInfo(player.curEventScore, player.carName, player.accLv, player.nosSpdLv, player.topSpdLv,
            player.handleLv, player.isRevenge, false, player.realCarName);
        generateOpponentCar(player);
    }

    void generateOpponentCar(ParsePlayer player)
    {
        destroyOpponentCar();
        UnityEngine.Object carPrefab = XGameConfigs.instance.cars[XGlobal.instance.getCarIdxByName(player.carName, 0)].standard;
        if (carPrefab == null)
        {
            return;
        }
        opponentCar = XUtils.Tools.Instantiate(carPrefab, null, opponentCarSet.pos).transform;
        opponentCar.localEulerAngles = opponentCarSet.angle;
        XGlobal.setCarMod(LocalDB.UpStateCar.COLOR, player.colorIdx, opponentCar, true, player.carName);
    }

    public void destroyOpponentCar()
    {
        if (opponentCar != null)
        {
            Destroy(opponentCar.gameObject);
            opponentCar = null;
        }
    }

    public void onClick(GameObject go)
    {
        switch (go.name)
        {
            case "RaceBtn":
                startRacing();
                break;
        }
    }

    /// <summary>
    /// 与选中的对手比赛: 在他那场赛事比赛上, 他的赛道记录由 PlayerRecord.initOpponentData 读取
    /// </summary>
    void startRacing()
    {
        if (selectPlayer == null)
        {
            return;
        }
        XGlobal.instance.opponentPlayer = selectPlayer;
        XGlobal.eventRacing = true;
        XGlobal.eventType = XGlobal.EventType.BattlePassEvent;
        XGlobal.curEventMatchIdx = selectPlayer.curEventMatchIdx;
        XGlobal.instance.curCfgMatch = XGameConfigs.instance.battlePassEvent.eventMatches[XGlobal.curEventMatchIdx];
        MsgFacade.sendMsg(MsgType.RaceNow);
    }
}
