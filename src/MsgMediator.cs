// The game's message receiver: an object registered with MsgFacade that handles the messages sent to all.
using System;

public interface MsgMediator
{
    void handleMsg(MsgType msgId, object body, Action action1, Action action2);
}
