/*
 * Drives the activity match dialog, which shows a row of reward slots, one per activity level,
 * plus the player's win and failure marks and a list of cars to race with. On show it reads the
 * shared activity match data, builds the reward slots and lays them out, then builds the car list
 * and picks a car. RefreshUI and OnCarItemClick both set the start button's visibility, and
 * OnCarItemClick runs later, so its result wins. Win and failure counts are kept twice, as real
 * values and as already-shown values; the gap between them decides whether the win or fail
 * animation plays and whether the new-reward tip opens. Button clicks arrive through OnClick by
 * GameObject name and lead to racing, diamond replays, free or battle-pass joins, or the garage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIActivityMatchDlg : BaseUI {



    [SerializeField] Transform rewardItemContent;
    [SerializeField] Transform failedInfoFlagContent;

    [SerializeField] Text winCountTxt;
    [SerializeField] Animator winCountTxtAnimator;

    [SerializeField] I2.Loc.Localize matchTypeTxtLoc;

    [SerializeField] Transform joinBtnContent;
    [SerializeField] Transform playBtnContent;
    [SerializeField] Transform startRacingBtn;
    [SerializeField] Transform replayBtn;
    
    [SerializeField] Transform joinFreeBtnTrans;
    [SerializeField] Transform joinDiamondBtnTrans;
    [SerializeField] Transform joinDiamond_BlackBtnTrans;
    [SerializeField] Transform joinVipBtnTrans;
    [SerializeField] Button buyCarBtn;
    [SerializeField] Transform completeBtn;

    [SerializeField] Transform failedFlagContent;

    [SerializeField] Transform carItemContent;
    [SerializeField] Transform noCarFlag;

    [SerializeField] Text winCountProgressTxt;
    [SerializeField] RectTransform progressBarRect;

    /// <summary>
    /// Taken from XGlobal on every show; all refresh methods read it, so it must be set before
    /// InitUI runs.
    /// </summary>
    private ActivityMatchData curActivityMatchData;
    /// <summary>
    /// Holds a car index as used by the game config, not a position in canUseCar or carItems.
    /// </summary>
    private int curSelectCarIdx;

    /// <summary>
    /// Reward slots are pooled: the list only grows, and slots beyond the current level count are
    /// hidden, not destroyed.
    /// </summary>
    private List<ActivityMatchRewardItem> items = new List<ActivityMatchRewardItem>();
    /// <summary>
    /// Car indices that may be shown for this activity; carItems[i] displays canUseCar[i].
    /// </summary>
    private List<int> canUseCar = new List<int>();
    private List<CarRenderHelper> carItems = new List<CarRenderHelper>();

    #region 跳转方法
    /***
* title : show
* desc : 出现界面,刷新界面
* param :
* return :
*/
    public override void show(System.Action showCompleteEvent, System.Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, data);

        // Starts from the car the player last raced with; InitCanUseCarUI replaces it if that car
        // is not allowed here.
        curSelectCarIdx = LocalDB.curCarIdx;

        curActivityMatchData = XGlobal.instance.activityMatchData;
        InitUI();
        RefreshUI();
        InitCanUseCar();
        InitCanUseCarUI();
        CheckFailedDotting();
        RefreshWinCountUI();

        // Runs last so the failure marks reflect the stored shown count before it is moved up to
        // the real count.
        RefreshFailedFlag();
    }

    public override void Occupied(string uiName)
    {
        base.Occupied(uiName);
        // The first child holds the visible panel; it is hidden while another UI occupies this one
        // and shown again on release.
        if (transform.GetChild(0).gameObject.activeSelf)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }

    }

    public override void ReleaseOccupied()
    {
        base.ReleaseOccupied();
        if (!transform.GetChild(0).gameObject.activeSelf)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    #endregion

    #region - 初始化方法 - 
    private void InitUI()
    {
        // Grows the pool first so items[i] exists for every level index used below.
        ExtendRewardItem();

        ActivityMatchRewardItem item;
        for (int i = 0; i < curActivityMatchData.activityLevels.Count; i++)
        {
            item = items[i];
            item.gameObject.SetActive(true);
            item.Init(curActivityMatchData, curActivityMatchData.activityLevels[i], i);
        }
        for (int i = curActivityMatchData.activityLevels.Count; i < items.Count; i++)
        {
            item = items[i];
            item.gameObject.SetActive(false);
        }
        // Lays out every pooled slot, hidden ones included, using the first slot's width and
        // height.
        SortItemGameobject();
    }

    private void RefreshUI()
    {
        matchTypeTxtLoc.SetTerm(XGlobal.instance.GetMatchLanguageTerm(curActivityMatchData.GetCurMatch().type).ToString());

        bool needBuyReplay = curActivityMatchData.CheckNeedBuyReplay();
        bool activityIsComplete = curActivityMatchData.CheckActivityIsComplete();
        bool freePlayState = curActivityMatchData.CheckFreePlayState();
        bool battlePassVipState = LocalDB.battlePassVipState;

        // Either the join panel or the play panel is shown, never both: join when free play is
        // available or a replay must be bought, play otherwise.
        joinBtnContent.gameObject.SetActive(freePlayState || needBuyReplay);
        playBtnContent.gameObject.SetActive(!freePlayState && !needBuyReplay);

        joinFreeBtnTrans.gameObject.SetActive(freePlayState);
        // Inside the join panel, free play shows the free and VIP buttons; a needed replay shows
        // VIP plus one diamond button, the black variant for battle-pass VIP players.
        joinVipBtnTrans.gameObject.SetActive(freePlayState || needBuyReplay);
        joinDiamondBtnTrans.gameObject.SetActive(!freePlayState && needBuyReplay && !battlePassVipState);
        joinDiamond_BlackBtnTrans.gameObject.SetActive(!freePlayState && needBuyReplay && battlePassVipState);

        // Shows real wins over level count, for example "3/5".
        winCountProgressTxt.text = curActivityMatchData.GetWinCount() + "/" + curActivityMatchData.activityLevels.Count;

        startRacingBtn.gameObject.SetActive(!needBuyReplay && !activityIsComplete);
        matchTypeTxtLoc.transform.parent.gameObject.SetActive(!activityIsComplete);
        joinDiamondBtnTrans.Find("Num_Text").GetComponent<Text>().text = curActivityMatchData.replayDiamond.ToString();
        joinDiamond_BlackBtnTrans.Find("Num_Text").GetComponent<Text>().text = curActivityMatchData.replayDiamond.ToString();

        completeBtn.gameObject.SetActive(activityIsComplete);
    }

    private void RefreshFailedFlag()
    {
        int showFailedCount = curActivityMatchData.GetFailedCount_Show();

        // Each child's first child is an X mark; marks at positions below the shown fail count are
        // on, for example shown 1 turns on only mark 0.
        for (int i = 0; i < failedFlagContent.childCount; i++)
        {
            failedFlagContent.GetChild(i).GetChild(0).gameObject.SetActive(showFailedCount > i);
        }

        int realFailedCount = curActivityMatchData.GetFailedCount();
        // With shown 1 and real 2, mark 1 appears through PlayFailedAnimation, and the shown count
        // is raised at once, so reopening the dialog does not replay it.
        if (realFailedCount > showFailedCount)
        {
            PlayFailedAnimation();

            curActivityMatchData.UpdateFailedCount_Show(realFailedCount);
        }
    }

    private void RefreshWinCountUI()
    {
        int winCount = curActivityMatchData.GetWinCount();
        // The shown count is read before it is updated, so the text and reward range below use the
        // old value.
        int showWinCount = curActivityMatchData.GetWinCount_Show();
        if (winCount > showWinCount)
        {
            curActivityMatchData.UpdateWinCount_Show(winCount);
            PlayWinAnimation();
            //新赢下的关卡的奖励
            GetGoodTip.GetGoodTipDataPack pack = new GetGoodTip.GetGoodTipDataPack();
            pack.goodSource = XGlobal.GoodSource.Activity;
            // Grants only the newly won levels: shown 2 and real 4 give GetRange(2, 2), the
            // rewards of levels three and four.
            pack.goods = curActivityMatchData.activityLevels.GetRange(showWinCount, winCount - showWinCount).ConvertAll(l => new XGlobal.GoodData(l.reward));
            UIManager.Instance.ShowUI(UIType.Tip, UITip.GetGood.ToString(), pack);
        }
        else
        {
            curActivityMatchData.UpdateWinCount_Show(winCount);
        }
        // Starts at the old value; PlayWinAnimation later switches it to the real count.
        winCountTxt.text = showWinCount.ToString();

        // An empty tween serves as a short timer, so the bar is sized after this delay rather than
        // immediately; zero wins gives index -1 and an empty bar.
        Go.to(this, 0.02f, new GoTweenConfig()).setOnCompleteHandler(c =>
        {
            SetProgressBar(winCount - 1);
        });
    }
    #endregion

    #region - 物品栏排序 -
    private void SortItemGameobject()
    {
        // Fixed 50-unit margins; the first slot's center sits at leftSpace plus half a slot width.
        float leftSpace = 50;
        float rightSpace = 50;

        float itemWidth = items[0].GetComponent<RectTransform>().rect.size.x;

        float parentWidth = rewardItemContent.GetComponent<RectTransform>().rect.size.x;

        float dirtySpace = parentWidth - leftSpace - rightSpace - itemWidth;
        // Example: parent 800 and slot 100 leave 600 to split; with 4 slots the step is 200,
        // giving centers 100, 300, 500 and 700.
        float interval = dirtySpace / (items.Count - 1);

        float startPosX = leftSpace + itemWidth / 2;

        float posY = items[0].GetComponent<RectTransform>().anchoredPosition.y;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(startPosX + i * interval, posY);
        }
    }
    #endregion

    #region - 播放动画 -
    private void PlayWinAnimation()
    {
        // Waits 0.5 seconds, restarts the WinNum_In animation from its first frame, then after
        // another 0.6 seconds shows the real win count.
        Go.to(this, 0.5f, new GoTweenConfig()).setOnCompleteHandler(c =>
        {
            winCountTxtAnimator.Play("WinNum_In", 0, 0);
            Go.to(this, 0.6f, new GoTweenConfig()).setOnCompleteHandler(b =>
            {
                winCountTxt.text = curActivityMatchData.GetWinCount().ToString();
            });
        });
    }

    private void PlayFailedAnimation()
    {
        // Read now, before the delay, so the marks end at the count from when the dialog was
        // refreshed.
        int realFailedCount = curActivityMatchData.GetFailedCount();

        Go.to(this, 0.6f, new GoTweenConfig()).setOnCompleteHandler(c =>
        {
            for (int i = 0; i < failedFlagContent.childCount; i++)
            {
                // Only marks whose state differs are touched, so X_In plays only on newly added
                // failures.
                if (failedFlagContent.GetChild(i).GetChild(0).gameObject.activeSelf != realFailedCount > i)
                {
                    failedFlagContent.GetChild(i).GetChild(0).gameObject.SetActive(realFailedCount > i);

                    if (realFailedCount > i)
                    {
                        failedFlagContent.GetChild(i).GetChild(0).GetComponent<Animator>().Play("X_In");
                    }
                }
            }

        });
    }

    private void SetProgressBar(int targetItemIdx)
    {
        // Out of range, as with no wins, the bar width becomes zero.
        if (targetItemIdx < 0 || targetItemIdx >= items.Count)
        {
            progressBarRect.sizeDelta = new Vector2(0, progressBarRect.sizeDelta.y);
        }
        else
        {
            float tarPosX = items[targetItemIdx].GetComponent<RectTransform>().anchoredPosition.x;
            // On the last slot the bar fills the full parent width instead of stopping at that
            // slot's center.
            if (targetItemIdx == items.Count - 1)
            {
                tarPosX = progressBarRect.parent.GetComponent<RectTransform>().rect.size.x;
            }

            progressBarRect.sizeDelta = new Vector2(tarPosX, progressBarRect.sizeDelta.y);
        }
    }
    #endregion

    #region 创建可用物品
    private void ExtendRewardItem()
    {

        // Creates only the missing slots; the pool never shrinks.
        int needCount = curActivityMatchData.activityLevels.Count - items.Count;
        if (needCount > 0)
        {
            ActivityMatchRewardItem item;
            for (int i = 0; i < needCount; i++)
            {
                item = XUtils.Tools.instantiateUI(XGamePrefabs.instance.ActivityMatchRewardItem, rewardItemContent).GetComponent<ActivityMatchRewardItem>();
                items.Add(item);
            }
        }
    }
    #endregion


    #region - 车辆选择方法 -
    /// <summary>
    /// 初始化可用车辆
    /// </summary>
    private void InitCanUseCar()
    {
        canUseCar.Clear();

        List<int> needCars = curActivityMatchData.needCars;

        // With no required cars, every configured car that has a standard entry is allowed, by its
        // config index.
        if (needCars == null || needCars.Count <= 0)
        {
            for (int i = 0; i < XGameConfigs.instance.cars.Count; i++)
            {
                if (XGameConfigs.instance.cars[i].standard != null)
                {
                    canUseCar.Add(i);
                }
            }
        }
        else //在此判定是否指定了车辆
        {
            // Required cars are copied as given, in their listed order, without checks.
            for (int i = 0; i < needCars.Count; i++)
            {
                canUseCar.Add(needCars[i]);
            }
        }
    }

    /// <summary>
    /// 根据可用车辆列表刷新UI
    /// </summary>
    private void InitCanUseCarUI()
    {
        // Makes sure there is one car item per allowed car and hides the spare items.
        ExtendCarItems();

        Button cameBtn;
        string carName;
        XUser.CarData carData;
        float curCarPerformance;

        bool needMaintain = false;
        bool maintaining = false;
        bool canUse = false;

        Color performanceColor;

        float needPerformance = curActivityMatchData.GetCurMatch().needPerformance;

        for (int i = 0; i < canUseCar.Count; i++)
        {
            // Copied into a variable declared inside the loop so each click listener captures its
            // own car index, not the loop counter.
            int idx = canUseCar[i];
            cameBtn = carItems[i].GetComponent<Button>();
            carName = XGlobal.instance.getCarNameByIdx(canUseCar[i]);

            // Listeners are cleared first because items are reused on every show, and stacked
            // listeners would fire repeatedly.
            cameBtn.onClick.RemoveAllListeners();
            cameBtn.onClick.AddListener(() => { OnCarItemClick(idx); });

            carItems[i].renderingCar(canUseCar[i], new ModParameter()
            {
                bumpersFIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.BumpersF),
                bumpersRIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.BumpersR),
                colorIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.COLOR),
                decalIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.Decal),
                exhaustIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.Exhaust),
                hoodIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.Hood),
                sideSkirtsIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.SideSkirts),
                tailIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.TAIL),
                wheelIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.WHEEL),
                licenseIdx = LocalDB.getCarCurState(carName, LocalDB.UpStateCar.License),
                licenseStr = XGlobal.getPlayerName()
            });

            //车辆可用性计算
            needMaintain = LocalDB.getCarReducedMaintainNum(carName) >= XGlobal.XReadOnly.MAX_MAINTAIN_NUM;
            // A started maintenance counts even if the reduced count is below the limit; the car
            // is then usable only once maintenance has finished.
            maintaining = LocalDB.getCarStartMaintainTime(carName) > 0;

            canUse = false;
            if (maintaining)
            {
                canUse = XGlobal.instance.isCarMaintainComplete(idx);
            }
            else
            {
                canUse = !needMaintain;
            }

            // Unusable cars get a mask and a disabled button.
            cameBtn.transform.Find("MainTainMask").gameObject.SetActive(!canUse);
            cameBtn.interactable = canUse;

            //车辆规定性能比较
            carData = XUser.instance.GetCarData(idx);
            curCarPerformance = XGlobal.instance.calcCarPerformance(idx, carData.realAccLevel,
                carData.realNosSpeedLevel, carData.realTopSpeedLevel, carData.realHandleLevel, false);
            cameBtn.transform.Find("BG/CarScore").GetComponent<Text>().text = curCarPerformance.ToString();

            performanceColor = Color.red;

            // Example with a requirement of 100: 100 or more is green, 90 to 99 is yellow, below
            // 90 is red; StartRacing uses the same bands to pick the AI type.
            if (curCarPerformance >= needPerformance)
            {
                performanceColor = Color.green;
            }
            else if (curCarPerformance + 10 >= needPerformance)
            {
                performanceColor = Color.yellow;
            }

            cameBtn.transform.Find("BG/CarScore").GetComponent<Text>().color = performanceColor;

            cameBtn.transform.Find("CarName").GetComponent<Text>().text = carData.carName;

            cameBtn.transform.Find("Select").gameObject.SetActive(curSelectCarIdx == idx);
            cameBtn.transform.Find("Lock").gameObject.SetActive(!LocalDB.isCarUnlocked(idx, carName));
        }

        noCarFlag.gameObject.SetActive(canUseCar.Count == 0);

        int canUseIdx = XGlobal.instance.GetCanUseCar(canUseCar);

        // Keeps the current car if it is allowed; otherwise takes XGlobal's pick, and if that
        // returns a negative value, the last allowed car.
        if (!canUseCar.Contains(curSelectCarIdx))
        {
            if (canUseIdx >= 0)
            {
                OnCarItemClick(canUseIdx);
            }
            else
            {
                OnCarItemClick(canUseCar[canUseCar.Count - 1]);
            }
        }
        else
        {
            // Called even when the car is unchanged so the start and buy buttons match that car.
            OnCarItemClick(curSelectCarIdx);
        }
    }
    /// <summary>
    /// 创建车辆物品
    /// </summary>
    private void ExtendCarItems()
    {
        // Car items also grow only; items past the allowed count are hidden below.
        int needCountCarItem = canUseCar.Count - carItems.Count;
        if (needCountCarItem > 0)
        {
            for (int i = 0; i < needCountCarItem; i++)
            {
                carItems.Add(XUtils.Tools.instantiateUI(XGamePrefabs.instance.uiMatchDetailCarItem, carItemContent).GetComponent<CarRenderHelper>());
            }
        }

        for (int i = 0; i < carItems.Count; i++)
        {
            carItems[i].gameObject.SetActive(i < canUseCar.Count);
        }
    }

    private void OnCarItemClick(int carIdx)
    {
        curSelectCarIdx = carIdx;

        string carName = XGlobal.instance.getCarNameByIdx(carIdx);
        // Selection marks follow the car index, so a car listed twice shows two marks.
        for (int i = 0; i < canUseCar.Count; i++)
        {
            carItems[i].transform.Find("Select").gameObject.SetActive(curSelectCarIdx == canUseCar[i]);
        }

        bool needMaintain = false;
        bool maintaining = false;
        bool canUse = false;

        // Same usability rule as in InitCanUseCarUI, applied to the clicked car.
        needMaintain = LocalDB.getCarReducedMaintainNum(carName) >= XGlobal.XReadOnly.MAX_MAINTAIN_NUM;
        maintaining = LocalDB.getCarStartMaintainTime(carName) > 0;

        canUse = false;
        if (maintaining)
        {
            canUse = XGlobal.instance.isCarMaintainComplete(carIdx);
        }
        else
        {
            canUse = !needMaintain;
        }

        bool unlocked = LocalDB.isCarUnlocked(carIdx, carName);

        // Racing needs the car to be in the allowed list, unlocked and not blocked by maintenance.
        startRacingBtn.GetComponent<Button>().interactable = canUseCar.Contains(curSelectCarIdx) ? unlocked && canUse : false;

        //开启或关闭开始比赛按钮
        bool needBuyReplay = curActivityMatchData.CheckNeedBuyReplay();
        bool activityIsComplete = curActivityMatchData.CheckActivityIsComplete();
        // Overrides the visibility RefreshUI set, adding the unlock condition; a locked car shows
        // the buy button instead.
        startRacingBtn.gameObject.SetActive(unlocked && !needBuyReplay && !activityIsComplete);
        buyCarBtn.gameObject.SetActive(!unlocked);
    }
    #endregion

    #region 比赛方法
    public void OnClick(GameObject go)
    {
        // Dispatch relies on the clicked object's name, so renaming a button in the scene breaks
        // its case here.
        switch (go.name)
        {
            //比赛参加
            case "Button_play":
                StartRacing();
                break;

            //购买比赛次数
            case "Button_replay":
            case "Btn_JoinDiamond":
                BuyReplay();
                break;

            case "Btn_JoinDiamond_Black":
                break;

            //到车库解锁
            case "Button_Unlock":
                UIManager.Instance.ShowUI(UIType.Screen, UIScreen.Garage.ToString());
                // Opens the garage on the selected car so the player can unlock it there.
                CarView.Instance.updateCurCar(curSelectCarIdx);
                break;

            case "Btn_JoinFree":
                // Spends the free entry, then joins and redraws the buttons.
                curActivityMatchData.UpdateFreePlayState(false);
                curActivityMatchData.JoinActivity();
                RefreshUI();
                break;

            case "Btn_JoinBPRree":
                // Players without battle-pass VIP are sent to the purchase popup; VIP players join
                // using free play if it is available, otherwise by clearing their failures.
                if (!LocalDB.battlePassVipState)
                {
                    UIManager.Instance.ShowUI(UIType.Popup, UIPopup.BattlePassBilling.ToString());
                }
                else
                {
                    if (curActivityMatchData.CheckFreePlayState())
                    {
                        curActivityMatchData.UpdateFreePlayState(false);
                    }
                    else
                    {
                        curActivityMatchData.ResetFailedCount();
                    }
                    curActivityMatchData.JoinActivity();
                    RefreshUI();
                    // Redraws the marks after ResetFailedCount so the X marks clear.
                    RefreshFailedFlag();
                }
                break;
            default:
                break;
        }
    }

    private void StartRacing()
    {
        // Saved first because the performance check below reads LocalDB.curCarIdx.
        LocalDB.updateCurCarIdx(curSelectCarIdx);

        XGameConfigs.Match matchConfigData = XGlobal.instance.activityMatchData.GetCurMatch();

        string sceneName = matchConfigData.scene;
        string rangeCarABName = XGameConfigs.instance.getSceneABName(sceneName);
        int sceneIdx = UnityEngine.SceneManagement.SceneUtility.GetBuildIndexByScenePath(sceneName);

        bool checkABIsDownload = false;
        //是AB包内资源或者关卡资源
        if (sceneIdx >= 0)
        {
            //无需检测关卡 直接检测车辆资源
            checkABIsDownload = true;
        }
        else
        {
            // Scenes outside the build are checked by the asset bundle name the config gives for
            // the scene.
            string[] downloadABNames = new string[1];
            downloadABNames[0] = rangeCarABName;

            checkABIsDownload = AssetBundleTool.Instance.CheckABAllDownloaded(downloadABNames);
        }

        if (!checkABIsDownload)
        {
            string[] needDownloadABNames = new string[1];
            needDownloadABNames[0] = rangeCarABName;

            // Without a bundle name there is nothing to download, so it logs an error and stops.
            if (string.IsNullOrEmpty(needDownloadABNames[0]))
            {
                Debug.LogError("sceneABName is  Null!!!!");
                return;
            }

            // Passes the match config so the download tip can continue from this match.
            DownloadABDlg.DownloadData downloadData = new DownloadABDlg.DownloadData()
            {
                carConfigData = matchConfigData,
                rangeCarABNamesArray = needDownloadABNames
            };

            UIManager.Instance.ShowUI(UIType.Tip, UITip.AssetBundleTip.ToString(), downloadData);
        }
        else
        {
            XUser.CarData carData = XUser.instance.GetCarData(LocalDB.curCarIdx);
            XGlobal.curCarPerformance = XGlobal.instance.calcCarPerformance(LocalDB.curCarIdx, carData.realAccLevel,
                carData.realNosSpeedLevel, carData.realTopSpeedLevel, carData.realHandleLevel, false);

            // The car's performance against the requirement picks the AI: at or above it Fool, up
            // to 10 below it Normal, further below Crazy.
            if (XGlobal.curCarPerformance >= matchConfigData.needPerformance)
            {
                XGlobal.curMatchAiType = XGlobal.AiType.Fool;
            }
            else if (XGlobal.curCarPerformance + 10 >= matchConfigData.needPerformance)
            {
                XGlobal.curMatchAiType = XGlobal.AiType.Normal;
            }
            else
            {
                XGlobal.curMatchAiType = XGlobal.AiType.Crazy;
            }

            XGlobal.eventRacing = false;
            XGlobal.gameType = XGlobal.GameType.Activity;
            // The race attempt is counted before the RaceNow message is sent.
            curActivityMatchData.AddTotalCount(1);
            MsgFacade.sendMsg(MsgType.RaceNow);
        }
    }

    private void BuyReplay()
    {
        bool needBuyReplay = curActivityMatchData.CheckNeedBuyReplay();
        // Does nothing unless the activity currently needs a bought replay.
        if (!needBuyReplay)
        {
            return;
        }

        int replayDiamond = curActivityMatchData.replayDiamond;
        if (LocalDB.diamond >= replayDiamond)
        {
            // Deducts diamonds, clears failures and tells listeners the totals changed before
            // redrawing.
            LocalDB.updateDiamond(-replayDiamond, false);
            curActivityMatchData.ResetFailedCount();
            MsgFacade.sendMsg(MsgType.UpdateNums);

            RefreshUI();
            RefreshFailedFlag();

            XGlobal.TrackEvent_Spend_Diamonds("ReplayActivity", replayDiamond);
        }
        else
        {
            // Too few diamonds opens the shop on its no-diamond tab instead.
            UIManager.Instance.ShowUI(UIType.Popup, UIPopup.Shop.ToString(), ShopDlg.ShopTabState.NoDiamond);
        }
    }
    #endregion

    private void CheckFailedDotting()
    {
        // Runs FailedDotting only when a replay is needed and the dotting state check also passes;
        // it is checked on each show.
        if (XGlobal.instance.activityMatchData.CheckNeedBuyReplay()
            && XGlobal.instance.activityMatchData.CheckActivityMatchFailedDotiingState())
        {
            XGlobal.instance.activityMatchData.FailedDotting();
        }
    }

    //关闭悬浮状态
    public override bool CanBack()
    {
        // Closes every open reward intro and returns false if it closed at least one, so that back
        // press is used up by closing them; otherwise it returns true.
        bool result = true;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].goodIntro.active)
            {
                items[i].goodIntro.switchState();

                if (result == true)
                {
                    result = false;
                }
            }
        }

        return result;
    }
}
