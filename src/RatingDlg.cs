using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 普通比赛的结算界面 (GameUI.ratingDlg): 本局名次的比赛奖励 (VIP 有加成), 本关的星级, 领取后回车库
/// </summary>
public class RatingDlg : BasePopupUI
{
    public GameObject goSpinLotteryBtn;
    public GameObject[] stars;
    public Text goldTxt;
    public Text diamondTxt;

    private int gold;
    private int diamond;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        XGameConfigs.Reward[] rewards = XGlobal.instance.curCfgMatch.rankRewards;
        int rank = GameUI.instance.raceRank;
        XGameConfigs.Reward reward = rank >= 1 && rank <= rewards.Length ? rewards[rank - 1] : new XGameConfigs.Reward();
        //VIP 的比赛奖励加成
        float vip = LocalDB.vipLv >= 0 ? XGlobal.instance.vipSet[LocalDB.vipLv].levelReward : 0f;
        gold = Mathf.RoundToInt(reward.gold * (1f + vip));
        diamond = Mathf.RoundToInt(reward.diamond * (1f + vip));
        goldTxt.text = "+" + gold;
        diamondTxt.text = "+" + diamond;

        int star = LocalDB.getSubLevelStar(XGlobal.curBigLv, XGlobal.curSubLv);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < star);
        }
        goSpinLotteryBtn.SetActive(!XGlobal.watchRewardADSuccess && XGlobal.spin_lottery_config);
    }

    public void onClick(GameObject obj)
    {
        switch (obj.name)
        {
            case "BtnNext":
                LocalDB.updateGold(gold);
                LocalDB.updateDiamond(diamond);
                hide();
                GameUI.instance.gameSettle("Chapter_Rating_Next");
                break;
            case "GoSpinLottery":
                MsgFacade.sendMsg(MsgType.ShowSpinLotteryDlg);
                break;
        }
    }
}
