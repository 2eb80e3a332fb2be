using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战令赛事排行榜: 从第一名到自己后面几名 (排行榜 -> 用户表 -> 赛事表); 自己那一行不在列表里显示时, 单独显示在下面
/// </summary>
public class UIEventBattleRank : BaseUI
{
    public LoopVerticalScrollRect verticalScroll;
    public UIEventBattleRankItem myExtraItem;
    public GameObject rankLoading;
    public GameObject rankFailed;

    const int downRankCount = 9;
    private List<ParsePlayer> rankPlayerList = new List<ParsePlayer>();
    private int myRankIdx = -1;
    private int showCount;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        rankPlayerList.Clear();
        myExtraItem.gameObject.SetActive(false);
        rankLoading.SetActive(true);
        rankFailed.SetActive(false);
        verticalScroll.totalCount = 0;
        verticalScroll.RefillCells();

        string eventTag = XGameConfigs.instance.battlePassEvent.eventInfo.eventTag;
        string rankTag = "E2689_" + eventTag;
        int showIdx = ++showCount;
        XGlobal.instance.queryMyselfRankIdx(rankTag, rankIdx =>
        {
            if (showIdx != showCount)
            {
                return;
            }
            myRankIdx = rankIdx;
            if (rankIdx < 1)
            {
                queryRankCompleted();
                return;
            }
            EvvaraCloud.Instance.RequestRankListAroundUser(rankData =>
            {
                if (showIdx != showCount)
                {
                    return;
                }
                List<EvvaraUserTable> userTables = EvvaraUserTable.createUserTableListByRankScore(rankData);
                if (userTables == null || userTables.Count == 0)
                {
                    queryRankCompleted();
                    return;
                }
                string uids = string.Join(",", userTables.ConvertAll(t => t.uid));
                EvvaraCloud.Instance.RequestAllJsonDataAES(userData =>
                {
                    EvvaraUserTable.setUserTableListByUserData(userTables, userData);
                    EvvaraCloud.Instance.RequestAllJsonDataAES(eventData =>
                    {
                        if (showIdx != showCount)
                        {
                            return;
                        }
                        List<EvvaraEventTable> eventTables = EvvaraEventTable.createEventTableList(eventTag, eventData) ?? new List<EvvaraEventTable>();
                        for (int i = 0; i < userTables.Count; i++)
                        {
                            EvvaraEventTable eventTable = eventTables.Find(t => t.uid == userTables[i].uid) ?? EvvaraEventTable.createEventTableByUid(userTables[i].uid, eventTag);
                            eventTable.score = userTables[i].rankScore;
                            ParsePlayer player = new ParsePlayer(userTables[i], i + 1);
                            player.setEventTable(eventTable);
                            rankPlayerList.Add(player);
                        }
                        queryRankCompleted();
                    }, LocalDB.serverTime, uids, LocalDB.deviceCloudUid, rankTag, 1, 15);
                }, LocalDB.serverTime, uids, LocalDB.deviceCloudUid, "U2689_", 1, 15);
            }, LocalDB.serverTime, LocalDB.uniqueCloudUid, LocalDB.deviceCloudUid, rankTag, rankIdx - 1, downRankCount);
        });
    }

    void queryRankCompleted()
    {
        if (!isShow)
        {
            return;
        }
        rankLoading.SetActive(false);
        rankFailed.SetActive(rankPlayerList.Count == 0);
        if (myRankIdx > 0)
        {
            myExtraItem.gameObject.SetActive(true);
            myExtraItem.updateData(XGlobal.instance.myselfPlayer, myRankIdx);
        }
        verticalScroll.totalCount = rankPlayerList.Count;
        verticalScroll.RefillCells();
    }

    public ParsePlayer getRankItemPlayer(int idx)
    {
        return idx >= 0 && idx < rankPlayerList.Count ? rankPlayerList[idx] : null;
    }

    /// <summary>
    /// 列表显示到自己那一行时, 不再单独显示自己
    /// </summary>
    public void updateMyExtraItemState(int rank)
    {
        if (rank == myRankIdx)
        {
            myExtraItem.gameObject.SetActive(false);
        }
    }
}
