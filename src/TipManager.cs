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
    /// 领取奖励: 发放金币和钻石, 然后回调
    /// </summary>
    public static void showTip(TipMode mode, List<XGlobal.GoodsData> reward, bool save, Action action)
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
        NoticeManager.SetNotice(UINoticeType.Normal, mode.ToString());
        if (action != null)
        {
            action();
        }
    }
}
