using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 活动比赛进度条上的一关: 它的奖励, 已赢过的打勾, 当前关标记; 点它打开奖励说明
/// </summary>
public class ActivityMatchRewardItem : MonoBehaviour
{
    public Image rewardIcon;
    public Text rewardNumTxt;
    public GameObject gotFlag;
    public GameObject curFlag;
    public GoodIntro goodIntro;

    public void Init(ActivityMatchData data, ActivityMatchData.ActivityLevel level, int idx)
    {
        int winCount = data.GetWinCount();
        rewardIcon.sprite = XGlobal.instance.getGoodSprite(level.reward);
        rewardNumTxt.text = XGlobal.instance.getGoodDescription(level.reward);
        gotFlag.SetActive(idx < winCount);
        curFlag.SetActive(idx == winCount);
    }

    public void onClick()
    {
        goodIntro.switchState();
    }
}
