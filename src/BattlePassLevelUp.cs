using System;
using UnityEngine.UI;

/// <summary>
/// 战令升级: 比赛后升级时显示达到的等级
/// </summary>
public class BattlePassLevelUp : BasePopupUI
{
    public Image eventLevelImg;
    public Text levelTxt;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        int score = LocalDB.getEventScore("E2689_" + XGameConfigs.instance.battlePassEvent.eventInfo.eventTag);
        eventLevelImg.sprite = XGlobal.instance.getEventLevelIcon_Big(XGlobal.instance.getEventLevelType(score));
        levelTxt.text = XGlobal.instance.getEventTotalLevel(score, true).ToString("00");
    }
}
