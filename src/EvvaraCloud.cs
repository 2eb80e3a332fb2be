// The game's own backend client: its requests go to the game server at RiseSdk.Instance.GetConfig(2) through
// EvvaraHttpHelper. The server's time; the size of a file on the CDN; the event leaderboards (submit a score, the
// player's rank, the list around the player, the players within a score range); the cloud tables of the players (user table "U2689_", event tables
// "E2689_<tag>"), saved and read by uid; the upload of a ghost-track file.
using System;
using System.Collections.Generic;

public class EvvaraCloud
{
    public static EvvaraCloud Instance = new EvvaraCloud();

    string ServerUrl
    {
        get { return RiseSdk.Instance.GetConfig(2); }
    }

    //服务器时间 (秒), 返回纯数字文本; 失败时 null
    public void RequestServerSecTime(Action<string> listener, int timeoutSecond)
    {
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/index/gettime", listener, null, null, timeoutSecond);
    }

    //size of a CDN file, answered as {"status":1,"data":bytes}
    public void RequestCDNFileSizeAES(Action<string> listener, string fileUrl, int timeoutSecond)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["url"] = fileUrl;
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Cdn/getFileSize", listener, dic, null, timeoutSecond);
    }

    //提交排行榜分数, times: 排行榜保留的秒数; 返回 {"status":1,"data":名次}
    public void SubmitScoreAES(Action<string> listener, long serverTime, string uniqueUid, string deviceUid, string rankTag, int score, int times = 0)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uniqueUid, deviceUid);
        dic["rankTag"] = rankTag;
        dic["score"] = score.ToString();
        dic["times"] = times.ToString();
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Rank/submitScore", listener, dic);
    }

    //玩家在排行榜上的名次(从1开始), 返回 {"status":1,"data":名次}, 未上榜时名次为 -1
    public void RequestUserRankAES(Action<string> listener, long serverTime, string uniqueUid, string deviceUid, string rankTag)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uniqueUid, deviceUid);
        dic["rankTag"] = rankTag;
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Rank/getUserRank", listener, dic);
    }

    //玩家前后各 upCount / downCount 名, 按名次排列: {"status":1,"data":[{"uid":"..","score":分数}, ...]}
    public void RequestRankListAroundUser(Action<string> listener, long serverTime, string uniqueUid, string deviceUid, string rankTag, int upCount, int downCount)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uniqueUid, deviceUid);
        dic["rankTag"] = rankTag;
        dic["up"] = upCount.ToString();
        dic["down"] = downCount.ToString();
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Rank/getListAroundUser", listener, dic);
    }

    //分数在 minScore..maxScore 之间的玩家, 按 order 排列, 最多 count 个: {"status":1,"data":[{"uid":"..","score":分数}, ...]}
    public void RequestRankListWithScoreAES(Action<string> listener, long serverTime, string uniqueUid, string deviceUid, string rankTag, RankOrder order, int minScore, int maxScore, int count, int tryCount, int timeoutSecond)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uniqueUid, deviceUid);
        dic["rankTag"] = rankTag;
        dic["order"] = order.ToString();
        dic["min"] = minScore.ToString();
        dic["max"] = maxScore.ToString();
        dic["count"] = count.ToString();
        makeRequest(ServerUrl + "/Rank/getListByScore", listener, dic, tryCount, timeoutSecond);
    }

    //uids (逗号分隔) 在表 tableTag 中的数据, 按 uids 的顺序: {"status":1,"data":{"uid":{表数据}, ...}}; 没有数据的 uid 不在其中
    public void RequestAllJsonDataAES(Action<string> listener, long serverTime, string uids, string deviceUid, string tableTag, int tryCount, int timeoutSecond)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uids, deviceUid);
        dic["tableTag"] = tableTag;
        makeRequest(ServerUrl + "/Table/getAllJsonData", listener, dic, tryCount, timeoutSecond);
    }

    //把 jsonData (一个 JSON 对象) 中的字段存进玩家在表 tableTag 中的数据, 返回 {"status":1}
    public void SaveJsonDataAES(Action<string> listener, long serverTime, string uniqueUid, string deviceUid, string tableTag, string jsonData)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uniqueUid, deviceUid);
        dic["tableTag"] = tableTag;
        dic["data"] = jsonData;
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Table/saveJsonData", listener, dic);
    }

    //上传压缩的赛道记录文件, 返回 {"status":1,"data":"文件的下载地址"}
    public void UploadTrackFileAES(Action<string> listener, long serverTime, string uniqueUid, string deviceUid, string rankTag, int matchIdx, byte[] fileData)
    {
        Dictionary<string, string> dic = getBaseDic(serverTime, uniqueUid, deviceUid);
        dic["rankTag"] = rankTag;
        dic["matchIdx"] = matchIdx.ToString();
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Track/upload", listener, dic, fileData);
    }

    //a request failed: there is one server, so nothing to change to
    public void ChangeServer(string failedUrl)
    {
        ULog.LogError("EvvaraCloud request failed:::" + failedUrl);
    }

    Dictionary<string, string> getBaseDic(long serverTime, string uid, string deviceUid)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["time"] = serverTime.ToString();
        dic["uid"] = uid;
        dic["deviceUid"] = deviceUid;
        return dic;
    }

    //失败(null)时再试, 最多 tryCount 次
    void makeRequest(string url, Action<string> listener, Dictionary<string, string> dic, int tryCount, int timeoutSecond)
    {
        EvvaraHttpHelper.Instance.MakeRequest(url, data =>
        {
            if (data == null && tryCount > 1 && !XGlobal.serverCrashed)
            {
                makeRequest(url, listener, dic, tryCount - 1, timeoutSecond);
                return;
            }
            if (listener != null)
            {
                listener(data);
            }
        }, dic, null, timeoutSecond);
    }
}
