using System;
using UnityEngine;

/// <summary>
/// 车库场景: 接收开赛等消息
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

    void OnDestroy()
    {
        MsgFacade.removeMediator(this);
    }

    public void handleMsg(MsgType msgId, object body, Action action1, Action action2)
    {
        switch (msgId)
        {
            case MsgType.ShowDriverInfoDlg:
                UIManager.Instance.ShowUI(UIType.Popup, "DriverInfo");
                break;
            default:
                break;
        }
    }
}
