// The game's own backend client: its requests go to the game server at RiseSdk.Instance.GetConfig(2) through
// EvvaraHttpHelper. So far only what the asset-bundle download calls: the size of a file on the CDN.
using System;
using System.Collections.Generic;

public class EvvaraCloud
{
    public static EvvaraCloud Instance = new EvvaraCloud();

    string ServerUrl
    {
        get { return RiseSdk.Instance.GetConfig(2); }
    }

    //size of a CDN file, answered as {"status":1,"data":bytes}
    public void RequestCDNFileSizeAES(Action<string> listener, string fileUrl, int timeoutSecond)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["url"] = fileUrl;
        EvvaraHttpHelper.Instance.MakeRequest(ServerUrl + "/Cdn/getFileSize", listener, dic, null, timeoutSecond);
    }

    //a request failed: there is one server, so nothing to change to
    public void ChangeServer(string failedUrl)
    {
        ULog.LogError("EvvaraCloud request failed:::" + failedUrl);
    }
}
