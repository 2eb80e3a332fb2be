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
}
