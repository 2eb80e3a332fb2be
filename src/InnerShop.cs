/*
 * Runs the in-game shop popup, where each button is identified by its name: some swap diamonds for
 * gold, some start a billing call, and one grants diamonds for watching a rewarded video. When
 * shown, it records a message to send after the hide animation, finds the timer label under
 * freeCoinBtn and refreshes the free-diamond button. After an ad pays out,
 * checkRewardAdsFreeCoinState works out the remaining cooldown from the stored start time. Update
 * then counts that value down each frame and calls the check again when it reaches zero. The
 * countdown flag and remaining seconds are shared between these three methods.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// 内部商店界面
/// </summary>
public class InnerShop : BasePopupUI
{
    // 购物标签枚举
    public enum ShopTabState
    {
        None,       // 无
        Diamond,    // 钻石
        Vip,        // VIP
        CarGift     // 车辆礼包
    }

	// 隐藏后发送的消息
	private MsgType hideMsg = MsgType.UpdateNums;

    // 免费钻石倒计时
    private bool rewardAdsFreeCoinCountingDown = false;

	// 免费金币时间
    private Text rewardAdsFreeCoinTimeTxt = null;

	// 免费金币剩余时间
	private float rewardAdsFreeCoinRemainTime = 0;

    /// <summary>
    /// Must contain children named FreeCoinTime, TextFree, VideoMask, FreeDiamond and
    /// New/FreeCoinCount, plus a Button, because show and the state check look them up by path.
    /// </summary>
    public Transform freeCoinBtn;       // 钻石界面的免费按钮
	public Transform diamondContent;	// 钻石的列表内容

	/// <summary>
    ///   显示的时候调用（如果需要数据才会有data）
    /// </summary>
    public override void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);
		// 数据判空
        if (data == null)
        {
            // A null argument resets to UpdateNums, which HideAnimationEnd treats as nothing extra
            // to send; an argument that is not a MsgType leaves the previous value in place.
            hideMsg = MsgType.UpdateNums;
        }
        else if (data is MsgType)
        {
            hideMsg = (MsgType)data;
        }
		// 获取免费金币时间对象
        rewardAdsFreeCoinTimeTxt = freeCoinBtn.Find("FreeCoinTime").GetComponent<Text>();
		// 检查免费金币状态
        checkRewardAdsFreeCoinState();
    }

    /// <summary>
    ///   位移动画播放结束后调用
    /// </summary>
    public override void ShowAnimationEnd()
    {
        base.ShowAnimationEnd();
    }

    /// <summary>
    ///   隐藏的时候调用
    /// </summary>
    public override void hide(Action hideCompleteEvent)
    {
        base.hide(hideCompleteEvent);
    }

    /// <summary>
    ///   位移动画隐藏之后调用
    /// </summary>
    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();

		// 是否更新金额
		if (hideMsg != MsgType.UpdateNums) {
			// Only a message other than UpdateNums is sent. It is then reset, so a later show
			// without data does not send it again.
			MsgFacade.sendMsg (hideMsg);
			hideMsg = MsgType.UpdateNums;
		}
    }

    /// <summary>
    /// 按钮点击事件总入口
    /// </summary>
    public void commonClick(GameObject btn)
    {
        // Cases match the exact GameObject names of the clicked buttons, so renaming a button in
        // the scene stops its case from running.
        switch (btn.name)
        {
            case "Box 1": // 5钻石买2500金币
                // With fewer than 5 diamonds nothing happens: no balance change, message or
                // tracking.
                if (LocalDB.diamond >= 5)
                {
                    // Both balance updates pass false, and the UpdateNums message sent right after
                    // them is what refreshes the number displays.
                    LocalDB.updateDiamond(-5, false);
					LocalDB.updateGold(2500, false);
                    MsgFacade.sendMsg(MsgType.UpdateNums);
                    XGlobal.TrackEvent_Spend_Diamonds("ShopBuyCoin1", 5);
                    XGlobal.TrackEvent_Earn_Gold("ShopBuyCoin1", 2500);
                }
                break;
            case "Box 2":
                // Boxes 2-4 and 6-8 hand off to XGlobal.DoBilling with indices 1 to 6 in box
                // order; this method does not handle the purchase result.
                XGlobal.DoBilling(1);
                break;
            case "Box 3":
                XGlobal.DoBilling(2);
                break;
            case "Box 4":
                XGlobal.DoBilling(3);
                break;
            case "Box 5": // 50钻石买25000金币
                if (LocalDB.diamond >= 50)
                {
                    LocalDB.updateDiamond(-50, false);
					LocalDB.updateGold(25000, false);
                    MsgFacade.sendMsg(MsgType.UpdateNums);
                    XGlobal.TrackEvent_Spend_Diamonds("ShopBuyCoin2", 50);
                    XGlobal.TrackEvent_Earn_Gold("ShopBuyCoin2", 25000);
                }
                break;
            case "Box 6":
                XGlobal.DoBilling(4);
                break;
            case "Box 7":
                XGlobal.DoBilling(5);
                break;
            case "Box 8":
                XGlobal.DoBilling(6);
                break;
            case "BtnClose":// 关闭按钮
                hide(null);
                break;
            case "FreeCoinBtn": // 免费金币按钮
				// 强制引导阶段直接退出
				if (LocalDB.curUIForceGuideIdx >= 0) {
					// While a forced-guide step is active (index 0 or above), the free button does
					// nothing, not even the click statistic.
					break;
				}

				// 统计点击广告次数
                XGlobal.statisticsRewardAdClick();

                // The click is counted before ad availability is checked. With no ad ready, the
                // network notice shows and a failure is tracked. With an ad ready but the used
                // count already at the configured count, the click does nothing more.
                if (RiseSdk.Instance.HasRewardAd())
                {
					// The reward callback flies gem icons from the button, adds the configured
					// diamonds and stores the cooldown start. It then sets the countdown flag and
					// reruns the state check, so the button disables at once.
					if (LocalDB.rewardAdsFreeCoinCount < XGlobal.garage_diamond_video_config.count)
					{
						// 显示奖励广告
						XGlobal.showRewardAd(delegate
						{
							// 金币动画
							MsgFacade.sendMsg (MsgType.PlayCoinsAnimation, new CoinsAnimationData(fly_type.Gem, btn.transform.position, 3));
							// 加钻石
							LocalDB.updateDiamond(XGlobal.garage_diamond_video_config.diamonds, false);
							// 追踪
							XGlobal.TrackEvent_Ivy("AD_Video", "Shop_Diamond", "Success");
							// 开始获取金币时间
							LocalDB.startRewardAdsFreeCoinTime();
							// 开始倒计时
							rewardAdsFreeCoinCountingDown = true;
							// 检查状态
							checkRewardAdsFreeCoinState();
							// 发送消息刷新UI
							MsgFacade.sendMsg(MsgType.UpdateNums);
						});
					}
                }
				else
				{
					// 网络断开提示
					NoticeManager.SetNotice (UINoticeType.NetWorking);
					XGlobal.TrackEvent_Ivy("AD_Video", "Shop_Diamond", "Failed");
				}
				break;
        }
    }

    /// <summary>
    ///    检查免费钻石状态
    /// </summary>
    private void checkRewardAdsFreeCoinState()
    {
		// Remaining grants are the configured count minus the used count, floored at zero; e.g. a
		// count of 5 with 7 used gives 0, not -2.
		int curLeftCount = XGlobal.garage_diamond_video_config.count - LocalDB.rewardAdsFreeCoinCount;

        if (curLeftCount < 0)
        {
            curLeftCount = 0;
        }

		// 获取当前时间戳（秒）转换成float类型
		var currentSeconds = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0)).Ticks) / TimeSpan.TicksPerSecond;
        // t is the number of whole seconds since the stored cooldown start, with the current time
        // taken in seconds from a 1970 epoch converted to local time.
        float t = currentSeconds - LocalDB.getRewardAdsFreeCoinStartTime ();

        // Example: cd 300 with 120 seconds elapsed leaves 180; a start time older than cd gives a
        // negative value.
        rewardAdsFreeCoinRemainTime = XGlobal.garage_diamond_video_config.cd - t;

        // With no grants left, the countdown is off whatever the time. Otherwise it turns on only
        // if more than 0.01 s remain, and a smaller remainder leaves the flag as it was; Update
        // clears the flag itself before calling here.
        if (curLeftCount <= 0)
        {
            rewardAdsFreeCoinCountingDown = false;
        }
        else if (rewardAdsFreeCoinRemainTime > 0.01f)
        {
            rewardAdsFreeCoinCountingDown = true;
        }

		// The button stays visible in every state. TextFree and VideoMask swap with the countdown,
		// and the button is clickable only when no countdown runs and at least one grant remains.
		if (freeCoinBtn != null) 
		{
			freeCoinBtn.gameObject.SetActive (true);

			freeCoinBtn.Find ("TextFree").gameObject.SetActive (!rewardAdsFreeCoinCountingDown);
			freeCoinBtn.Find ("VideoMask").gameObject.SetActive (rewardAdsFreeCoinCountingDown);

			freeCoinBtn.Find ("FreeDiamond").gameObject.SetActive (true);
			freeCoinBtn.GetComponent<Button> ().targetGraphic = freeCoinBtn.Find ("FreeDiamond").GetComponent<Image>();
			freeCoinBtn.Find ("New/FreeCoinCount").GetComponent<Text> ().text = curLeftCount.ToString();
			freeCoinBtn.GetComponent<Button> ().interactable = !rewardAdsFreeCoinCountingDown && curLeftCount > 0;
		}

		if (rewardAdsFreeCoinTimeTxt != null) 
		{
			rewardAdsFreeCoinTimeTxt.gameObject.SetActive (rewardAdsFreeCoinCountingDown);
		}
    }

    /// <summary>
    ///     在引擎层面自动调用
    /// </summary>
    private void Update()
    {
		// 注意，此处有个detaTime一定是滞后的，所以在时间特别短的倒计时上可能会对不上
        if (rewardAdsFreeCoinCountingDown)
        {
            // The remainder is reduced by frame delta rather than reread from the clock, so it can
            // drift from the stored start time until the next state check.
            rewardAdsFreeCoinRemainTime -= Time.deltaTime;

			if (rewardAdsFreeCoinTimeTxt != null) {
				// Seconds become milliseconds before formatting; e.g. 61.5 s is passed as 61500.
				rewardAdsFreeCoinTimeTxt.text = XUtils.Tools.convertToHourTime ((int)(rewardAdsFreeCoinRemainTime * 1000));
			}

			// 时间到
			if (rewardAdsFreeCoinRemainTime < 0.01f)
			{
				// The flag is cleared before the check, so a remainder below 0.01 cannot keep the
				// countdown running; the check then re-enables the button if grants remain.
				rewardAdsFreeCoinCountingDown = false;
				checkRewardAdsFreeCoinState ();
			}
        }
    }
}
