using System.Collections;
using UnityEngine;

/// <summary>
/// 游戏启动: 第一个场景里的启动脚本, 创建玩家数据, 显示开始界面, 再向SDK取透传参数并同步服务器, 登录赛事云
/// </summary>
public class GameLoader : MonoBehaviour
{
    /// <summary>
    /// 本次运行第一次进入开始界面
    /// </summary>
    public static bool firstEnter = true;

    IEnumerator Start()
    {
        while (XGameConfigs.instance == null || XGlobal.instance == null)
        {
            yield return null;
        }

        new XUser();
        XGlobal.instance.requestRemoteConfig();

        //开始界面先显示, 它在Awake里注册消息, 才能收到下面的同步结果
        UIManager.Instance.ShowUI(UIType.Screen, UIScreen.MainMenu.ToString());
        firstEnter = false;
        yield return null;

        string extraData = RiseSdk.Instance.GetExtraData();
        ULog.Log("extra data: " + extraData);
        LocalDB.extraDataGetted = true;
        MsgFacade.sendMsg(MsgType.GetExtraDataSuccess, extraData);

        //同步服务器时间, 拿到后才算同步成功, 再登录赛事云
        LocalDB.requestTimeServer(10, () =>
        {
            LocalDB.eventSyncSuccess = true;
            MsgFacade.sendMsg(MsgType.SyncServerSuccess);
            XGlobal.instance.loginEvvaraCloud();
        });
    }
}
