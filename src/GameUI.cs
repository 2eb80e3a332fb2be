using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 比赛界面
/// </summary>
public class GameUI : MonoBehaviour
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
    public RatingDlg ratingDlg;
    public EventRatingDlg eventRatingDlg;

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

    public void hideGuide()
    {
        guideTxt.gameObject.SetActive(false);
    }

    public void showCompleteFx(Transform[] fxs)
    {
        foreach (Transform fx in fxs)
        {
            fx.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 比赛结束: 停车声, 结束特效
    /// </summary>
    public void gameOver()
    {
        if (levelComplete)
            return;
        levelComplete = true;
        RaceScene.instance.playerCarEngine.gameOver();
        XCarCamera.instance.showCompleteFx();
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
