using System;
using System.Collections.Generic;

/// <summary>
/// 云端的玩家数据 (用户表 + 事件表)
/// </summary>
public class ParsePlayer
{
    public int index;

    public string uid;
    public string fbUid;
    public string name;
    public string avatarUrl;
    public int defAvatar;
    public int brandIdx;
    public string countryCode;
    public bool subscribed;
    public bool battlePassVip;
    public bool isRevenge;

    public string carName;
    public string realCarName;
    public int accLv;
    public int handleLv;
    public int topSpdLv;
    public int nosSpdLv;

    public int colorIdx;
    public int tailIdx;
    public int wheelIdx;
    public int bumpersFIdx;
    public int bumpersRIdx;
    public int decalIdx;
    public int exhaustIdx;
    public int hoodIdx;
    public int licenseIdx;
    public int sideSkirtsIdx;
    public int nitroFxIdx;

    public string trackFileUrl;
    public int time;
    public int curEventMatchIdx;
    public int likeNum;
    public int curEventScore;

    const string USER_TABLE_TAG = "U2689_";
    const string EVENT_TABLE_TAG = "E2689_";

    public ParsePlayer()
    {
    }

    //排行榜上的玩家, index: 名次, isRevenge: 要复仇的对手, isMe: 自己 (同 UIEventPlayerInfo.updatePlayerEventInfo)
    public ParsePlayer(EvvaraUserTable userTable, int index, bool isRevenge = false, bool isMe = false)
    {
        this.index = index;
        this.isRevenge = isRevenge;
        uid = userTable.uid;
        fbUid = userTable.fbUid;
        name = userTable.name;
        avatarUrl = userTable.avatarUrl;
        defAvatar = userTable.defAvatar;
        brandIdx = userTable.brandIdx;
        countryCode = userTable.country;
        subscribed = userTable.subscribed;
        battlePassVip = userTable.battlePassVip;
        curEventScore = userTable.rankScore;
    }

    public void setEventTable(EvvaraEventTable eventTable)
    {
        if (eventTable == null)
        {
            return;
        }
        carName = eventTable.carName;
        realCarName = eventTable.realCarName;
        time = eventTable.time;
        accLv = eventTable.accLv;
        handleLv = eventTable.handleLv;
        topSpdLv = eventTable.topSpdLv;
        nosSpdLv = eventTable.nosSpdLv;
        colorIdx = eventTable.colorIdx;
        tailIdx = eventTable.tailIdx;
        wheelIdx = eventTable.wheelIdx;
        bumpersFIdx = eventTable.bumpersFIdx;
        bumpersRIdx = eventTable.bumpersRIdx;
        decalIdx = eventTable.decalIdx;
        exhaustIdx = eventTable.exhaustIdx;
        hoodIdx = eventTable.hoodIdx;
        licenseIdx = eventTable.licenseIdx;
        sideSkirtsIdx = eventTable.sideSkirtsIdx;
        nitroFxIdx = eventTable.nitroFxIdx;
        trackFileUrl = eventTable.trackFile;
        curEventMatchIdx = eventTable.curEventMatchIdx;
        likeNum = eventTable.likeNum;
        curEventScore = eventTable.score;
    }

    //保存订阅状态到用户表
    public void saveSubscribedInfo()
    {
        subscribed = LocalDB.subscribed;
        Dictionary<string, string> userDic = new Dictionary<string, string>();
        userDic[XGlobal.ParseUserData.subscribed.ToString()] = subscribed ? "1" : "0";
        saveTable(USER_TABLE_TAG, userDic, null);
    }

    //保存整个用户表
    public void saveAllUserInfo()
    {
        Dictionary<string, string> userDic = new Dictionary<string, string>();
        userDic[XGlobal.ParseUserData.uid.ToString()] = LocalDB.uniqueCloudUid;
        userDic[XGlobal.ParseUserData.fbUid.ToString()] = fbUid ?? string.Empty;
        userDic[XGlobal.ParseUserData.name.ToString()] = name ?? string.Empty;
        userDic[XGlobal.ParseUserData.avatarUrl.ToString()] = avatarUrl ?? string.Empty;
        userDic[XGlobal.ParseUserData.defAvatar.ToString()] = defAvatar.ToString();
        userDic[XGlobal.ParseUserData.brand.ToString()] = brandIdx.ToString();
        userDic[XGlobal.ParseUserData.country.ToString()] = countryCode ?? string.Empty;
        userDic[XGlobal.ParseUserData.subscribed.ToString()] = subscribed ? "1" : "0";
        userDic[XGlobal.ParseUserData.battlePassVip.ToString()] = battlePassVip ? "1" : "0";
        saveTable(USER_TABLE_TAG, userDic, null);
    }

    //保存事件表 "E2689_" + rankTag (赛道文件除外, 见 saveUserTrackFile), 成功后 callback(matchIdx)
    public void saveAllEventInfo(Action<int> callback, string rankTag, int matchIdx)
    {
        Dictionary<string, string> eventDic = new Dictionary<string, string>();
        eventDic[XGlobal.ParseEventData.uid.ToString()] = LocalDB.uniqueCloudUid;
        eventDic[XGlobal.ParseEventData.dataTag.ToString()] = EVENT_TABLE_TAG + rankTag;
        eventDic[XGlobal.ParseEventData.carName.ToString()] = carName ?? string.Empty;
        eventDic[XGlobal.ParseEventData.time.ToString()] = time.ToString();
        eventDic[XGlobal.ParseEventData.accLv.ToString()] = accLv.ToString();
        eventDic[XGlobal.ParseEventData.handleLv.ToString()] = handleLv.ToString();
        eventDic[XGlobal.ParseEventData.topSpdLv.ToString()] = topSpdLv.ToString();
        eventDic[XGlobal.ParseEventData.nosSpdLv.ToString()] = nosSpdLv.ToString();
        eventDic[XGlobal.ParseEventData.colorIdx.ToString()] = colorIdx.ToString();
        eventDic[XGlobal.ParseEventData.tailIdx.ToString()] = tailIdx.ToString();
        eventDic[XGlobal.ParseEventData.wheelIdx.ToString()] = wheelIdx.ToString();
        eventDic[XGlobal.ParseEventData.bumpersFIdx.ToString()] = bumpersFIdx.ToString();
        eventDic[XGlobal.ParseEventData.bumpersRIdx.ToString()] = bumpersRIdx.ToString();
        eventDic[XGlobal.ParseEventData.decalIdx.ToString()] = decalIdx.ToString();
        eventDic[XGlobal.ParseEventData.exhaustIdx.ToString()] = exhaustIdx.ToString();
        eventDic[XGlobal.ParseEventData.hoodIdx.ToString()] = hoodIdx.ToString();
        eventDic[XGlobal.ParseEventData.licenseIdx.ToString()] = licenseIdx.ToString();
        eventDic[XGlobal.ParseEventData.sideSkirtsIdx.ToString()] = sideSkirtsIdx.ToString();
        eventDic[XGlobal.ParseEventData.nitroFxIdx.ToString()] = nitroFxIdx.ToString();
        eventDic[XGlobal.ParseEventData.curEvtMchIdx.ToString()] = matchIdx.ToString();
        eventDic[XGlobal.ParseEventData.score.ToString()] = curEventScore.ToString();
        saveTable(EVENT_TABLE_TAG + rankTag, eventDic, () =>
        {
            if (callback != null)
            {
                callback(matchIdx);
            }
        });
    }

    //上传压缩的赛道记录, 再把文件地址存进事件表 "E2689_" + rankTag 的 trackFile + matchIdx
    public void saveUserTrackFile(byte[] data, string rankTag, int matchIdx)
    {
        if (data == null || data.Length <= 0)
        {
            ULog.LogError("ParsePlayer.saveUserTrackFile, no track data");
            return;
        }
        EvvaraCloud.Instance.UploadTrackFileAES(answer =>
        {
            string fileUrl = getAnswerData(answer) as string;
            if (string.IsNullOrEmpty(fileUrl))
            {
                ULog.LogError("ParsePlayer.saveUserTrackFile, upload failed: " + answer);
                return;
            }
            trackFileUrl = fileUrl;
            Dictionary<string, string> eventDic = new Dictionary<string, string>();
            eventDic[XGlobal.ParseEventData.curEvtMchIdx.ToString()] = matchIdx.ToString();
            eventDic[XGlobal.ParseEventData.trackFile.ToString() + matchIdx] = fileUrl;
            saveTable(EVENT_TABLE_TAG + rankTag, eventDic, null);
        }, LocalDB.serverTime, LocalDB.uniqueCloudUid, LocalDB.deviceCloudUid, EVENT_TABLE_TAG + rankTag, matchIdx, data);
    }

    //取自己在当前赛事 (对赌时是这场对赌) 的事件表: 车, 赛道记录; excludeSelf: 不用表里的积分覆盖自己的 (积分以存档为准). 请求有回答后回调
    public void fetchCurEventParseObj(Action successAction, bool excludeSelf)
    {
        string rankTag = EVENT_TABLE_TAG + (XGlobal.eventType == XGlobal.EventType.Casino
            ? XGlobal.instance.casinoMatchList[XGlobal.curCasinoIdx].newRankTag : XGameConfigs.instance.battlePassEvent.eventInfo.eventTag);
        EvvaraCloud.Instance.RequestAllJsonDataAES(answer =>
        {
            if (answer == null)
            {
                return;
            }
            int score = curEventScore;
            setEventTable(EvvaraEventTable.createEventTable(uid, rankTag, answer));
            if (excludeSelf)
            {
                curEventScore = score;
            }
            if (successAction != null)
            {
                successAction();
            }
        }, LocalDB.serverTime, uid, LocalDB.deviceCloudUid, rankTag, 1, 15);
    }

    //本地的战令积分同步到赛事 "E2689_" + 赛事tag 的排行榜, 成功后回调
    public void syncEventTableScore(Action successAction)
    {
        string rankTag = EVENT_TABLE_TAG + XGameConfigs.instance.battlePassEvent.eventInfo.eventTag;
        curEventScore = LocalDB.getEventScore(rankTag);
        EvvaraCloud.Instance.SubmitScoreAES(answer =>
        {
            if (getAnswerData(answer) != null && successAction != null)
            {
                successAction();
            }
        }, LocalDB.serverTime, LocalDB.uniqueCloudUid, LocalDB.deviceCloudUid, rankTag, curEventScore);
    }

    //点赞数存进这个玩家在事件表 "E2689_" + eventTag 中的数据
    public void saveEventLikeNumInfo(Action successAction, string eventTag)
    {
        Dictionary<string, string> eventDic = new Dictionary<string, string>();
        eventDic[XGlobal.ParseEventData.likeNum.ToString()] = likeNum.ToString();
        saveTable(EVENT_TABLE_TAG + eventTag, eventDic, successAction, uid);
    }

    private void saveTable(string tableTag, Dictionary<string, string> dataDic, Action successAction, string tableUid = null)
    {
        EvvaraCloud.Instance.SaveJsonDataAES(answer =>
        {
            if (getAnswerData(answer) == null)
            {
                ULog.LogError("ParsePlayer.saveTable " + tableTag + " failed: " + answer);
                return;
            }
            if (successAction != null)
            {
                successAction();
            }
        }, LocalDB.serverTime, tableUid ?? LocalDB.uniqueCloudUid, LocalDB.deviceCloudUid, tableTag, RiseJson.Serialize(dataDic));
    }

    //{"status":1,"data":..} 的 data, 失败时 null
    private static object getAnswerData(string answer)
    {
        Dictionary<string, object> dic = RiseJson.Deserialize(answer) as Dictionary<string, object>;
        if (dic != null && dic.ContainsKey("status") && dic["status"] is long && (long)dic["status"] == 1 && dic.ContainsKey("data"))
        {
            return dic["data"];
        }
        return null;
    }
}
