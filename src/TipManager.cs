using System;
using System.Collections.Generic;

/// <summary>
/// 通用提示
/// </summary>
public static class TipManager
{
    public enum TipMode
    {
        ClaimReward
    }

    /// <summary>
    /// 领取奖励: 发放金币和钻石 (刷新顶栏), 提示 (content, 没有时提示模式名), 然后回调 action 和 closeAction
    /// </summary>
    public static void showTip(TipMode mode, List<XGlobal.GoodsData> reward, bool save, Action action, Action closeAction = null, string content = null)
    {
        foreach (XGlobal.GoodsData data in reward)
        {
            if (data.goodsId == XGlobal.GoodsId.Gold)
            {
                LocalDB.updateGold(data.goodsNum, save);
            }
            else if (data.goodsId == XGlobal.GoodsId.Diamond)
            {
                LocalDB.updateDiamond(data.goodsNum, save);
            }
        }
        MsgFacade.sendMsg(MsgType.UpdateNums);
        NoticeManager.SetNotice(UINoticeType.Normal, content ?? mode.ToString());
        if (action != null)
        {
            action();
        }
        if (closeAction != null)
        {
            closeAction();
        }
    }
}
