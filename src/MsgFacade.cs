// The game's message bus: sendMsg hands a message to every registered MsgMediator.
using System;
using System.Collections.Generic;

public static class MsgFacade
{
    private static List<MsgMediator> mediators = new List<MsgMediator>();

    public static void registorMediator(MsgMediator mediator)
    {
        if (mediator != null && !mediators.Contains(mediator))
        {
            mediators.Add(mediator);
        }
    }

    public static void removeMediator(MsgMediator mediator)
    {
        mediators.Remove(mediator);
    }

    public static void sendMsg(MsgType msgId, object body = null, Action action1 = null, Action action2 = null)
    {
        //发送过程中可能有接收者注销自己，所以遍历副本; 已销毁的界面不再接收
        mediators.RemoveAll(m => m is UnityEngine.Object obj && obj == null);
        MsgMediator[] receivers = mediators.ToArray();
        for (int i = 0; i < receivers.Length; i++)
        {
            if (mediators.Contains(receivers[i]))
            {
                receivers[i].handleMsg(msgId, body, action1, action2);
            }
        }
    }
}
