using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战令的一个小段: 分数线, 免费奖励和VIP奖励 (达到后各领一次), 检查点和当前等级标记
/// </summary>
public class BattlePassItem : MonoBehaviour
{
    public class BattlePassItemData
    {
        public int level;
        public int score;
        public bool isVip;
    }

    [NonSerialized]
    public UIBattlePass uiBattlePass;
    [NonSerialized]
    public XGameConfigs.EventLevelType level;
    [NonSerialized]
    public XGameConfigs.EventLowLevel LowLevel;

    public Text scoreTxt;
    public GoodIntro freeItemIntro;
    public GoodIntro vipItemIntro;
    public GameObject freeGot;
    public GameObject vipGot;
    public GameObject vipLock;
    public GameObject checkPoint;
    public GameObject curLevelFlag;

    string eventTag
    {
        get { return XGameConfigs.instance.battlePassEvent.eventInfo.eventTag; }
    }

    public void updateItem()
    {
        scoreTxt.text = LowLevel.score.ToString();
        freeGot.SetActive(LocalDB.getBattlePassRewardState(eventTag, (int)level, LowLevel.score, false));
        vipGot.SetActive(LocalDB.getBattlePassRewardState(eventTag, (int)level, LowLevel.score, true));
        vipLock.SetActive(!LocalDB.battlePassVipState);
    }

    public void setCheckPointState(bool state)
    {
        checkPoint.SetActive(state);
    }

    public void setCurLevelState(bool isCurrent, bool tween)
    {
        curLevelFlag.SetActive(isCurrent);
    }

    public void onClick(GameObject go)
    {
        switch (go.name)
        {
            case "FreeReward":
                claimReward(false, LowLevel.baseReward, freeItemIntro);
                break;
            case "VipReward":
                claimReward(true, LowLevel.advancedReward, vipItemIntro);
                break;
        }
    }

    //达到分数线且没领过的奖励领进存档 (VIP奖励要先买战令VIP), 否则显示奖励说明
    void claimReward(bool isVip, XGlobal.GoodData reward, GoodIntro intro)
    {
        if (uiBattlePass.score < LowLevel.score || LocalDB.getBattlePassRewardState(eventTag, (int)level, LowLevel.score, isVip))
        {
            intro.switchState();
            return;
        }
        if (isVip && !LocalDB.battlePassVipState)
        {
            UIManager.Instance.ShowUI(UIType.Popup, UIPopup.BattlePassBilling.ToString());
            return;
        }
        LocalDB.updateBattlePassRewardState(eventTag, (int)level, LowLevel.score, isVip);
        GetGoodTip.GetGoodTipDataPack pack = new GetGoodTip.GetGoodTipDataPack();
        pack.goodSource = XGlobal.GoodSource.BattlePass;
        pack.goods = new List<XGlobal.GoodData> { new XGlobal.GoodData(reward) };
        pack.body = new BattlePassItemData { level = (int)level, score = LowLevel.score, isVip = isVip };
        UIManager.Instance.ShowUI(UIType.Tip, UITip.GetGood.ToString(), pack);
        updateItem();
    }
}
