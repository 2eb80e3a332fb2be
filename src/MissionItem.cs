/*
 * Shows one mission, an achievement or a daily task, as a list row built from game config and
 * local save data, and lets the player claim its reward. updateState stores the id, index and
 * content type, picks the mission set, reads saved progress and the claimed flag from LocalDB, and
 * switches texts, icons and buttons to match. onGetReward works from the id and type kept by the
 * last updateState call, so updateState must run first. It grants the good, sends animation and
 * count messages, logs analytics, saves the claimed flag and then calls updateState again to
 * redraw the row.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class MissionItem : MonoBehaviour
{
    public Transform iconContent;
    public Text numTxt;
    public Text nameTxt;
    public Text describTxt;
    public Text progressTxt;
    public Image progressFill;
    public Transform progressBarContent;

    public GameObject gettedObj;
    
    public GameObject completeObj;
    public GameObject getRewardBtn;
    public GameObject noCompleteBtn;

    /// <summary>
    /// Recomputed from saved data on each updateState call.
    /// </summary>
    [HideInInspector]
    public bool completed;
    [HideInInspector]
    public bool rewardGetted;
    private int itemId;
    private int itemIndex;
    /// <summary>
    /// While this is None, both methods read the achievements table and set no name or description
    /// terms.
    /// </summary>
    private MissionDlg.ContentType type = MissionDlg.ContentType.None;

    public void onGetReward()
    {
        // Claims are ignored while the mission dialog is auto scrolling.
        if (MissionDlg.autoScrolling)
        {
            return;
        }

        string m_typeEvent = "Achievement";
        XGlobal.GoodSource m_source = XGlobal.GoodSource.Achievement;
        string trackEventName = "achievements_collect_reward";
        // The achievements entry is looked up for every type first, and it is replaced only for
        // daily tasks.
        XGameConfigs.MissionSet set = XGameConfigs.instance.achievements[itemId];
        int saveKey = set.saveKey;//本地存储，用于标记奖励是否被领取
        if (type == MissionDlg.ContentType.DailyTask)
        {
            set = XGameConfigs.instance.dailyTasks[itemId];
            saveKey = set.saveKey;//本地存储，用于标记奖励是否被领取
            m_typeEvent = "DailyTask";
            trackEventName = "daily_tasks_collect_reward";
            m_source = XGlobal.GoodSource.DailyTask;
        }
        else
        {
            // The unlock event is sent only for non-daily missions, at claim time, with an id made
            // of the mission type and its save key.
            XGlobal.TrackEvent_Firebase("unlock_achievement", "achievement_id," + set.type + "_" + set.saveKey);  
        }
        //飞金币
        if (set.good.goodType == XGlobal.GoodType.Gold)
            MsgFacade.sendMsg(MsgType.PlayCoinsAnimation, new CoinsAnimationData(fly_type.Coin, numTxt.transform.position));
        //飞钻石
        else if (set.good.goodType == XGlobal.GoodType.Diamond)
            MsgFacade.sendMsg(MsgType.PlayCoinsAnimation, new CoinsAnimationData(fly_type.Gem, numTxt.transform.position));

        XGlobal.getGood(set.good, m_source);
        XGlobal.TrackEvent_Firebase(trackEventName);
        XGlobal.TrackEvent_Ivy("Task", m_typeEvent, "Claim", 1);
        MsgFacade.sendMsg(MsgType.UpdateNums);
        // The claimed flag is saved before the refresh, so updateState reads it as claimed and
        // hides the claim button.
        LocalDB.updateMissionRewardGetted(set.type, type, saveKey, true);
        updateState(itemId, itemIndex, type);
    }

    public void updateState(int id, int index, MissionDlg.ContentType tp)
    {
        this.itemId = id;
        this.itemIndex = index;
        this.type = tp;
        XGameConfigs.MissionSet set = XGameConfigs.instance.achievements[id];
        int saveKey = set.saveKey;//用于本地存储标记是否领取奖励
        if (tp == MissionDlg.ContentType.DailyTask)
        {
            set = XGameConfigs.instance.dailyTasks[id];
            saveKey = set.saveKey;//用于本地存储标记是否领取奖励
        }
        XGameConfigs.MissionType missionType = set.type;
        int progress = LocalDB.getMissionProgress(missionType, tp);
        XGlobal.GoodData good = set.good;

        if (tp == MissionDlg.ContentType.DailyTask)
        {
            // Terms are a prefix plus the 1-based id, so id 0 uses the prefix followed by "1".
            nameTxt.GetComponent<Localize>().SetTerm(LanguageTerm.每日任务.ToString() + (id + 1).ToString());
            describTxt.GetComponent<Localize>().SetTerm(LanguageTerm.DailyTask.ToString() + (id+1).ToString());
        }
        else if (tp == MissionDlg.ContentType.Achieve)
        {
            nameTxt.GetComponent<Localize>().SetTerm(LanguageTerm.成就.ToString() + (id + 1).ToString());
            describTxt.GetComponent<Localize>().SetTerm(LanguageTerm.成就描述.ToString() + (id + 1).ToString());
            if (set.type == XGameConfigs.MissionType.TotalCar || set.type == XGameConfigs.MissionType.FullLevelCar)
            {
                // Only these two mission types fill the description's VALUE parameter with the
                // target count.
                describTxt.GetComponent<LocalizationParamsManager>().SetParameterValue("VALUE", set.completeNum.ToString());
            }
        }
        // The shown count is capped at the target: progress 12 of 10 shows "10/10", and progress 3
        // shows "3/10".
        progressTxt.text = progress <= set.completeNum ? progress + "/" + set.completeNum : set.completeNum + "/" + set.completeNum;
        rewardGetted = LocalDB.isMissionRewardGetted(missionType, tp, saveKey);
        completed = progress >= set.completeNum;
        if( progressFill != null )
        {
            // The float cast keeps the ratio fractional, so 3 of 10 gives 0.3 and not integer 0.
            progressFill.fillAmount = (float)progress / set.completeNum;
        }
        if( progressBarContent != null )
        {
            progressBarContent.gameObject.SetActive( !rewardGetted );
        }
        numTxt.gameObject.SetActive( !rewardGetted );
        progressTxt.gameObject.SetActive( !rewardGetted );
        // While the reward is unclaimed, exactly one of these two buttons shows, picked by
        // completion. Once it is claimed, neither shows.
        noCompleteBtn.SetActive(!rewardGetted && !completed);
        getRewardBtn.SetActive(completed && !rewardGetted);

        if (rewardGetted)
        {
            iconContent.gameObject.SetActive(false);
            gettedObj.SetActive(true);
        }
        else
        {
            iconContent.gameObject.SetActive(true);
            for (int i=0; i<iconContent.childCount; i++)
            {
                // Only the icon child whose object name equals the good type's enum name is shown,
                // for example a child named "Gold" for gold rewards.
                iconContent.GetChild(i).gameObject.SetActive(good.goodType.ToString().Equals(iconContent.GetChild(i).gameObject.name));
            }
            numTxt.text = XGlobal.instance.getGoodDescription(good);
            gettedObj.SetActive(false);
            ButtonEx button = getRewardBtn.GetComponent<ButtonEx>();
            if (button != null)
            {
                // Re-evaluates the button's interactive state after the row changes.
                button.updateBtnInteractiveState();
            }
        }
    }
    
}
