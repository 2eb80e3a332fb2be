/*
 * Offers a rewarded video when gold or diamonds run short. show casts its data to PriceType, and
 * UpdateUI shows the matching panel with the amount one video grants. WatchVideo credits that same
 * configured amount only from the ad's completion callback, then broadcasts UpdateNums, logs
 * success and hides the tip; if no ad is ready it shows a network notice and logs a failure.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static XGameConfigs;

public class NoMoneyTip : BaseTip
{
    [SerializeField]
    private Transform diamondLow;
    [SerializeField]
    private Text diamondNumTxt;

    [SerializeField]
    private Transform coinsLow;
    [SerializeField]
    private Text coinsTxt;

    /// <summary>
    /// Set from show's data; for any type other than Diamond or Gold both panels stay hidden and
    /// the video button only records the click.
    /// </summary>
    private PriceType noMoneyType;

    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
        noMoneyType = (PriceType)data;
        UpdateUI();
    }

    private void UpdateUI()
    {
        diamondLow.gameObject.SetActive(noMoneyType == PriceType.Diamond);
        coinsLow.gameObject.SetActive(noMoneyType == PriceType.Gold);
        switch (noMoneyType)
        {
            case PriceType.Diamond:
                diamondNumTxt.text = XGlobal.nomoney_diamond_video_config.ToString();
                break;
            case PriceType.Gold:
                coinsTxt.text = XGlobal.nomoney_gold_video_config.ToString();
                break;
        }
    }

    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "VideoBtn":
                WatchVideo();
                break;
            case "BtnClose":
                UIManager.Instance.HideUI(UIType.Tip, uiName);
                break;
        }
    }

    private void WatchVideo()
    {
        // The click is counted before ad availability is checked, so failed attempts are counted
        // too.
        XGlobal.statisticsRewardAdClick();
        if (noMoneyType == PriceType.Gold)
        {
            if (RiseSdk.Instance.HasRewardAd())
            {
                // The gold is credited inside the completion callback, so the tip stays open until
                // the ad finishes.
                XGlobal.showRewardAd(() => 
                {
                    LocalDB.updateGold(XGlobal.nomoney_gold_video_config);
                    MsgFacade.sendMsg(MsgType.UpdateNums);
                    XGlobal.TrackEvent_Ivy("AD_Video", "NoMoney_Coin", "Success", 0, 0, null);
                    UIManager.Instance.HideUI(UIType.Tip, uiName);
                });
            }
            else
            {
                NoticeManager.SetNotice(UINoticeType.NetWorking);
                XGlobal.TrackEvent_Ivy("AD_Video", "NoMoney_Coin", "Failed", 0, 0, null);
            }
        }
        else if (noMoneyType == PriceType.Diamond)
        {
            if (RiseSdk.Instance.HasRewardAd())
            {
                XGlobal.showRewardAd(()=> 
                {
                    LocalDB.updateDiamond(XGlobal.nomoney_diamond_video_config);
                    MsgFacade.sendMsg(MsgType.UpdateNums);
                    XGlobal.TrackEvent_Ivy("AD_Video", "NoMoney_Diamond", "Success", 0, 0, null);
                    UIManager.Instance.HideUI(UIType.Tip, uiName);
                });
            }
            else
            {
                NoticeManager.SetNotice(UINoticeType.NetWorking);
                XGlobal.TrackEvent_Ivy("AD_Video", "NoMoney_Diamond", "Failed", 0, 0, null);
            }
        }
    }
}
