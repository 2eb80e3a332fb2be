using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 比赛界面: HUD, 比赛结束后的结算界面
/// </summary>
public class GameUI : MonoBehaviour, MsgMediator
{
    public static GameUI instance;

    /// <summary>
    /// 暂停中
    /// </summary>
    public static bool gamePaused;
    /// <summary>
    /// 已开赛
    /// </summary>
    public static bool isReady;
    /// <summary>
    /// 比赛结束
    /// </summary>
    public static bool levelComplete;

    /// <summary>
    /// 比赛中的提示, tips按此顺序
    /// </summary>
    public enum TipType
    {
        BarrelRoll,
        CityBreak,
        DriftDis,
        FlatSpin,
        FlyTime,
        KnockDown,
        PerfectNitro,
        SafeDrive
    }

    public GameObject[] tips;
    public Text lapTxt;
    public Text rankTxt;
    public Text driftDisTxt;
    public Text flyTimeTxt;
    public Text safeCountTxt;
    public Image nitroBar;
    public Button nitroBtn;
    public GameObject nitro1Bg;
    public GameObject nitro2Bg;
    public GameObject reverseTip;
    public Text guideTxt;
    public Camera uiCamera;

    public InnerGameGuideManager innerGuideManager;
    public RaceOverDlg raceOverDlg;
    public RatingDlg ratingDlg;
    public EventRatingDlg eventRatingDlg;
    public SpinLotteryDlg spinLotteryDlg;

    /// <summary>
    /// 本局刷新了最好成绩
    /// </summary>
    public bool newRecording;
    /// <summary>
    /// 本局名次 (计时赛按时间星级), RaceOverDlg算出, 结算奖励用
    /// </summary>
    public int raceRank;

    //本局统计, 结算时使用
    public int barrelRollCount;
    public int cityBreakCount;
    public int flatSpinCount;
    public int knockDownCount;
    public int perfectNitroCount;
    public int safeDriveCount;
    public int brushPastCount;
    public int perfectDrift;
    public float totalDriftDis;
    public float totalFlyTime;
    public float reduceMaintainNum;

    void Awake()
    {
        instance = this;
        gamePaused = false;
        isReady = false;
        levelComplete = false;
        MsgFacade.registorMediator(this);
    }

    void Start()
    {
        updateLap(0);
    }

    void OnDestroy()
    {
        MsgFacade.removeMediator(this);
    }

    public void handleMsg(MsgType msgId, object body, Action action1, Action action2)
    {
        switch (msgId)
        {
            case MsgType.ShowRatingDlg:
                ratingDlg.show(null, null);
                break;
            case MsgType.ShowSpinLotteryDlg:
                spinLotteryDlg.goSpinLotteryPanel();
                break;
            case MsgType.BackToGarage:
                UILoading.LoadGarageLevel("Garage");
                break;
            case MsgType.RestartGame:
                UILoading.LoadGameLevel(XGlobal.instance.curCfgMatch.scene);
                break;
            case MsgType.ShowGuidePost:
                innerGuideManager.showGuidePost((GuidePostType)body, true);
                break;
            case MsgType.HideGuidePost:
                innerGuideManager.showGuidePost((GuidePostType)body, false);
                break;
            case MsgType.UpdateCarMaintainNum:
                LocalDB.updateCarReducedMaintainNum(RaceScene.instance.playerCarEngine.carName, (float)body);
                break;
        }
    }

    public void resetTip(TipType type, bool show)
    {
        GameObject tip = tips[(int)type];
        tip.SetActive(false);
        tip.SetActive(show);
    }

    public void updateNitroBar(float value, bool tween)
    {
        float fill = value / XGlobal.XReadOnly.MAX_NITRO;
        Go.killAllTweensWithTarget(nitroBar);
        if (tween)
        {
            Go.to(nitroBar, 0.3f, new GoTweenConfig().floatProp("fillAmount", fill));
        }
        else
        {
            nitroBar.fillAmount = fill;
        }
    }

    /// <summary>
    /// 有氮气时才能点氮气按钮
    /// </summary>
    public void updateNitroBarState()
    {
        nitroBtn.interactable = RaceScene.instance.playerCarEngine.getTotalNitro() > 0f;
    }

    public void showNitro1Bg(bool state)
    {
        nitro1Bg.SetActive(state);
    }

    public void showNitro2Bg(bool state)
    {
        nitro2Bg.SetActive(state);
    }

    public void updateDriftDis(float dis)
    {
        driftDisTxt.text = (int)dis + "m";
    }

    public void updateFlyTime(float time)
    {
        flyTimeTxt.text = time.ToString("F1") + "s";
    }

    public void updateSafeCount(int count)
    {
        safeCountTxt.text = "x" + count;
    }

    public void addDriftPoint(int num)
    {
        perfectDrift += num;
    }

    public void updateLap(int curLap)
    {
        int lap = XGlobal.instance.curCfgMatch.lap;
        lapTxt.text = Mathf.Min(curLap + 1, lap) + "/" + lap;
    }

    public void updateRankIdx(int idx, bool changed)
    {
        rankTxt.text = idx.ToString();
        if (changed)
        {
            rankTxt.gameObject.SetActive(false);
            rankTxt.gameObject.SetActive(true);
        }
    }

    public void updateReverseState(bool state)
    {
        reverseTip.SetActive(state);
    }

    public void setUICamState(bool state)
    {
        uiCamera.enabled = state;
    }

    public void showGuide(GuideItem.GuideType type, float autoHideDelayTime)
    {
        guideTxt.gameObject.SetActive(true);
        guideTxt.GetComponent<I2.Loc.Localize>().SetTerm(type.ToString());
        if (autoHideDelayTime > 0)
        {
            StartCoroutine(DelayInvoke.start(hideGuide, autoHideDelayTime));
        }
    }

    /// <summary>
    /// 引导步骤完成, 引导结束后不再强制引导
    /// </summary>
    public void hideGuide()
    {
        guideTxt.gameObject.SetActive(false);
        if (GuideItem.curGuideType != GuideItem.GuideType.None)
        {
            GuideItem.lastGuideType = GuideItem.curGuideType;
            GuideItem.curGuideType = GuideItem.GuideType.None;
            GuideItem.forceGuiding = GuideItem.lastGuideType != GuideItem.GuideType.GuideEnd;
        }
    }

    public void showCompleteFx(Transform[] fxs)
    {
        foreach (Transform fx in fxs)
        {
            fx.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 比赛结束: 停车声, 结束特效, 然后结算 (赛事比赛由EventRatingDlg结算)
    /// </summary>
    public void gameOver()
    {
        if (levelComplete)
            return;
        levelComplete = true;
        RaceScene.instance.playerCarEngine.gameOver();
        XCarCamera.instance.showCompleteFx();
        StartCoroutine(DelayInvoke.start(() =>
        {
            if (XGlobal.eventRacing)
            {
                eventRatingDlg.show(null, null);
            }
            else
            {
                raceOverDlg.show(null, null);
            }
        }, 2f));
    }

    /// <summary>
    /// 结算后回车库
    /// </summary>
    public void gameSettle(string tag)
    {
        XGlobal.TrackEvent_Firebase(tag);
        UILoading.LoadGarageLevel("Garage");
    }
}
