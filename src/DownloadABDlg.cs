/*
 * Drives a popup that checks the size of, downloads and prepares asset bundles for either a car
 * range or a race scene, chosen by the type of the payload passed to show. show clears the
 * per-open fields and calls initState, which lays out the preview items and enters CheckingSize.
 * Every state change goes through setDownloadState, which toggles the tip widgets and, for
 * CheckingSize and DownloadComplete, starts the asynchronous size query or the post-download step.
 * The download button leads through onWantDownload to onStartDownload, whose group callback lets
 * Update poll progress every 0.3 seconds. For cars, completion loads prefabs before closing, while
 * scenes close directly; closing and the back key go through showCloseTip, which can hold the
 * dialog open or raise a cancel-confirmation panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadABDlg : BasePopupUI
{
	/// <summary>
	/// Untyped payload expected by show. rangeCarABNamesArray is cast to string[]. carConfigData
	/// selects the car path when it is an XGameConfigs.Car and the scene path when it is an
	/// XGameConfigs.Match; any other type leaves both paths unset.
	/// </summary>
	public class DownloadData
    {
        public object rangeCarABNamesArray;
        public object carConfigData;
    }

    /// <summary>
    /// States advance roughly in declaration order. None is the value before initState runs and
    /// after forceStopDownload closes the dialog. LoadingPrefab and LoadingComplete are entered
    /// only on the car path.
    /// </summary>
    public enum DownloadState
    {
        None,
        CheckingSize, 
        CheckSizeComplete,
        Downloading,
        DownloadComplete,
        LoadingPrefab,
        LoadingComplete,
    }

    /// <summary>
    /// Fraction from 0 to 1, drawn as the bar width. While Downloading it comes from the group's
    /// download progress; while LoadingPrefab it comes from the prefab-loading progress callback.
    /// </summary>
    private float progressValue;
    /// <summary>
    /// Bytes received so far as reported by the group, refreshed on each throttled Update tick.
    /// </summary>
    private int downloadedABSize;
    /// <summary>
    /// Group speed divided by 1024, and divided once more when the result is above 1000;
    /// downloadSpeedSuffix holds the matching KB or MB label.
    /// </summary>
    private float downloadSpeedValue;
    private string downloadSpeedSuffix;
    /// <summary>
    /// Set by show from the payload type; false selects the Firebase map-download events in
    /// onStartDownload.
    /// </summary>
    private bool isCar;
    /// <summary>
    /// Bar width at full progress: a progress of 0.4 with the default 100 gives a width of 40.
    /// </summary>
    [SerializeField]
    private float progressImgMaxWidth = 100f;

    /// <summary>
    /// Analytics label, holding the car range id for cars or the scene bundle name for scenes; when
    /// it is null or empty, the Ivy Show and DownloadClick events are skipped.
    /// </summary>
    private string dottingStr;

    [SerializeField]
    private Transform cancelDownloadPanel;
    /// <summary>
    /// Mirrors the cancel panel's active state. Only SetCancelDownloadPanelState writes it, and
    /// CanBack reads it so that back can close the panel.
    /// </summary>
    private bool cancelDownloadIsShow;

    [SerializeField]
    private Transform singleCarPanel;
    [SerializeField]
    private Transform rangeCarPanel;
    [SerializeField]
    private Transform scenePanel;
    [SerializeField]
    private Image sceneBg;
    [SerializeField]
    private Text sceneName;
    [SerializeField]
    private Transform closeBtn;
    [SerializeField]
    private Transform progressPanel;
    [SerializeField]
    private Transform downloadBtn;
    [SerializeField]
    private Text checkedABSizeTxt;
    [SerializeField]
    private Transform downloadBtnMaskBg;
    [SerializeField]
    private Transform tipPanelParent;
    [SerializeField]
    private Transform noWifiTipPanel;
    [SerializeField]
    private Transform downloadFailedPanel;
    [SerializeField]
    private RectTransform progressBar;
    [SerializeField]
    private Text progressTxt;
    [SerializeField]
    private Transform checkABSizeTip;
    [SerializeField]
    private Transform readyDownloadTip;
    [SerializeField]
    private I2.Loc.LocalizationParamsManager downloadingTipTxt;
    [SerializeField]
    private Transform downloadCompleteTip;
    [SerializeField]
    private CarABPreviewItem carABOriginPreviewItem;
    [SerializeField]
    private SceneABPreviewItem sceneABOriginPreviewItem;
    [SerializeField]
    private I2.Loc.LocalizationParamsManager noWifiTipABSizeTxt;
    /// <summary>
    /// Pool of car preview items, index-aligned with carRangeList. The first entry is the template
    /// placed in the scene, later entries are clones, and the pool never shrinks.
    /// </summary>
    private System.Collections.Generic.List<CarABPreviewItem> carPreviewItemList = new System.Collections.Generic.List<CarABPreviewItem>(16);
    /// <summary>
    /// Same pooling as the car list, aligned with the scene's road list.
    /// </summary>
    private System.Collections.Generic.List<SceneABPreviewItem> scenePreviewItemList = new System.Collections.Generic.List<SceneABPreviewItem>(16);
    /// <summary>
    /// Cars of the current range, fetched in initState; each index here matches the same index in
    /// carPreviewItemList.
    /// </summary>
    private System.Collections.Generic.List<XGameConfigs.Car> carRangeList;

    /// <summary>
    /// Bundle names passed in by the caller. The car path in setDownloadState and onStartDownload
    /// needs this to be non-null, and initState picks a panel from its length.
    /// </summary>
    private string[] carRangeABNames;
    /// <summary>
    /// One-element list holding the bundle name of the current scene, built in show.
    /// </summary>
    private string[] sceneABNames;
    private XGameConfigs.Car curCarConfigData;
    /// <summary>
    /// Download group for the current car range or scene, looked up by name on every
    /// setDownloadState call and also stored from the load callback. While it is null in
    /// Downloading, the ready tip shows instead of the progress text and Update does nothing.
    /// </summary>
    private AssetBundleGroup curDownloadingABGroup;
    private DownloadState downloadState = DownloadState.None;
    /// <summary>
    /// Total bytes from the size query; Update raises it to the downloaded size if that ever
    /// exceeds it.
    /// </summary>
    private int totalABSize;
    private float lastCheckTime;
    private string curSceneName;
    private XGameConfigs.Match curMatchData;
    /// <summary>
    /// Minimum real-time gap, in seconds, between progress refreshes in Update, measured against
    /// lastCheckTime.
    /// </summary>
    private float checkDownloadSpeedInterval = 0.3f;
    private bool mainCamLastState = true;

    /// <summary>
    /// Polls the active group while downloading and redraws the bar, the percent text and the size
    /// and speed parameters, throttled by checkDownloadSpeedInterval. While prefabs load, it only
    /// redraws the bar width from progressValue.
    /// </summary>
    void Update()
    {
        if(downloadState==DownloadState.Downloading)
        {
            if(curDownloadingABGroup!=null)
            {
                // Progress is read every frame, but the display refreshes only while progress is
                // under 0.99 and the interval has passed. The last stretch therefore leaves the
                // display unchanged until DownloadComplete resets it.
                progressValue = curDownloadingABGroup.GetGroupDownloadProgress();
                if (progressValue < 0.99f && Time.realtimeSinceStartup - lastCheckTime > checkDownloadSpeedInterval)
                {
                    //资源文件都下载一遍后，再加载预制体那感觉也有点卡，所以最终阶段的进度状态使用加载预制体的代码逻辑
                    downloadedABSize = curDownloadingABGroup.GetTotalDownloadedSize();

                    //计算赛道进度
                    if (curMatchData != null && totalABSize > 0)
                    {
                        // For scenes, the group's own progress is replaced by a byte ratio. For
                        // example, 15 MB of 60 MB gives 0.25, which draws a 25-unit bar at the
                        // default width and about 25 in the percent text.
                        progressValue = (float)downloadedABSize / totalABSize;
                        progressValue = Mathf.Clamp01(progressValue);
                    }

                    Vector2 sizeDelta = progressBar.sizeDelta;
                    sizeDelta.x = progressValue * progressImgMaxWidth;
                    progressBar.sizeDelta = sizeDelta;
                    progressTxt.text = System.Math.Round(progressValue, 2) * 100f + "%";
                    lastCheckTime = Time.realtimeSinceStartup;
                    // VALUE1 is the downloaded size in MB, rounded to two places: 5,242,880 bytes
                    // shows as 5MB.
                    downloadingTipTxt.SetParameterValue("VALUE1", System.Math.Round(1f * downloadedABSize / (1024*1024), 2) + "MB", true);
                    if(totalABSize>0)
                    {
                        // Keeps the shown total from falling below the downloaded amount when the
                        // size estimate was too small. When no total is known, VALUE2 is cleared
                        // instead.
                        if(totalABSize<downloadedABSize)
                        {
                            totalABSize = downloadedABSize;
                        }
                        downloadingTipTxt.SetParameterValue("VALUE2", "/" + System.Math.Round(1f * totalABSize/(1024 * 1024), 2) + "MB", true);
                    }
                    else
                    {
                        downloadingTipTxt.SetParameterValue("VALUE2", string.Empty,true);
                    }

                    downloadSpeedValue = curDownloadingABGroup.GetDownloadingSpeed() / 1024f;
                    // Switches unit above 1000. A raw speed of 2,097,152 becomes 2048 after the
                    // first division, then 2 with the MB suffix.
                    if (downloadSpeedValue > 1000)
                    {
                        downloadSpeedValue /= 1024;
                        downloadSpeedSuffix = "MB";
                    }
                    else
                    {
                        downloadSpeedSuffix = "KB";
                    }
                    downloadSpeedValue = (float)System.Math.Round(downloadSpeedValue, 2);
                    // After the texts, the per-car item states are refreshed from the group; this
                    // only has an effect on the car path.
                    downloadingTipTxt.SetParameterValue("VALUE3", "/" + downloadSpeedValue + downloadSpeedSuffix, true);

                    //赛车下载状态检测
                    checkCarABDownloadingState(false);
                }
            }
        }
        else if(downloadState==DownloadState.LoadingPrefab)
        {
            // Prefab loading writes progressValue through its callback in setDownloadState, so
            // here only the width follows it, every frame and without throttling.
            Vector2 sizeDelta = progressBar.sizeDelta;
            sizeDelta.x = progressValue * progressImgMaxWidth;
            progressBar.sizeDelta = sizeDelta;
        }
    }

    /// <summary>
    /// Updates the per-car preview items and does nothing unless a car range is loaded. With a
    /// group present, each item shows Downloaded or Downloading according to the group. With no
    /// group and initCheck set, each car's bundle is checked on its own, fully downloaded cars are
    /// hidden, and a new-version tip is set from CheckHasOldFiles. Indexing assumes
    /// carPreviewItemList holds at least as many items as carRangeList, which initState ensures
    /// before its call.
    /// </summary>
    void checkCarABDownloadingState(bool initCheck)
    {
        if (curCarConfigData != null && carRangeList!=null)
        {
            if(curDownloadingABGroup!=null)
            {
                for (int i = 0, icount = carRangeList.Count; i < icount; i++)
                {
                    if (curDownloadingABGroup.CheckABDownloaded(carRangeList[i].abName))
                    {
                        carPreviewItemList[i].setDownloadState(CarABPreviewItem.DownloadState.Downloaded);
                    }
                    else
                    {
                        carPreviewItemList[i].setDownloadState(CarABPreviewItem.DownloadState.Downloading);
                    }
                }
            }
            else if(initCheck)
            {
                string[] abNames = new string[carRangeList.Count];
                // Records which cars are already complete, so their old-file flag cannot raise the
                // new-version tip.
                bool[] notOldVersionDownloadArr = new bool[carRangeList.Count];
                for(int i=0,icount=carRangeList.Count;i<icount;i++)
                {
                    abNames[i] = carRangeList[i].abName;
                    if (AssetBundleTool.Instance.CheckABAllDownloaded(new string[] { carRangeList[i].abName }))
                    {
                        notOldVersionDownloadArr[i] = true;
                        carPreviewItemList[i].setDownloadState(CarABPreviewItem.DownloadState.Downloaded);
                        carPreviewItemList[i].gameObject.SetActive(false);
                        continue;
                    }
                    else
                    {
                        notOldVersionDownloadArr[i] = false;
                        carPreviewItemList[i].setDownloadState(CarABPreviewItem.DownloadState.NotDownloaded);
                    }
                }
                // All names are checked at once. A null or shorter result clears the tip for every
                // car past its end; for example, 3 results for 5 cars leave cars 3 and 4 without a
                // tip.
                bool[] isHasOldFileArr = AssetBundleTool.Instance.CheckHasOldFiles(abNames);
                int isHasOldFileArrLength = 0;
                if (isHasOldFileArr != null && isHasOldFileArr.Length > 0)
                {
                    isHasOldFileArrLength = isHasOldFileArr.Length;
                }
                for (int i = 0, icount = carRangeList.Count; i < icount; i++)
                {
                    if(i<isHasOldFileArrLength)
                    {
                        carPreviewItemList[i].setNewVersionTip(isHasOldFileArr[i] && !notOldVersionDownloadArr[i]);
                    }
                    else
                    {
                        carPreviewItemList[i].setNewVersionTip(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// data must be a non-null DownloadData, because the cast result is dereferenced; base.show
    /// receives null instead. All per-open fields are cleared first so nothing from an earlier car
    /// or scene carries over. initState then lays out the panels and starts the size check, and the
    /// Ivy Show event is sent when a label exists.
    /// </summary>
    public override void show(System.Action showCompleteEvent, System.Action hideCompleteEvent, object data = null)
    {
        base.show(showCompleteEvent, hideCompleteEvent, null);

        SetCancelDownloadPanelState(false);
        
        DownloadData downloadData = (DownloadData)data;
        object objRangeCarABNamesArray = downloadData.rangeCarABNamesArray;
        object objCarConfigData = downloadData.carConfigData;
        dottingStr = null;

        carRangeABNames = null;
        curCarConfigData = null;
        curSceneName = null;
        curMatchData = null;
        sceneABNames = null;
        if(objRangeCarABNamesArray!=null)
        {
            carRangeABNames = (string[])objRangeCarABNamesArray;
        }
        if (objCarConfigData != null)
        {
            if(objCarConfigData is XGameConfigs.Car)
            {
                curCarConfigData = (XGameConfigs.Car)objCarConfigData;
                dottingStr = curCarConfigData.carRangeId.ToString();
                isCar = true;
            }
            else if(objCarConfigData is XGameConfigs.Match)
            {
                curMatchData = (XGameConfigs.Match)objCarConfigData;
                curSceneName = curMatchData.scene;
                // A scene downloads a single bundle, whose name comes from the scene.
                sceneABNames = new string[1];
                sceneABNames[0] = XGameConfigs.instance.getSceneABName(curSceneName);
                dottingStr = sceneABNames[0];
                isCar = false;
            }
        }
        
        initState();

        if (!string.IsNullOrEmpty(dottingStr))
        {
            XGlobal.TrackEvent_Ivy("DownloadAB", dottingStr, "Show");
        }
    }

    public override void hide(System.Action hideCompleteEvent)
    {
        base.hide(hideCompleteEvent);
    }

    /// <summary>
    /// Resets the download bookkeeping, fills the preview list for the current car range or scene,
    /// and ends by entering CheckingSize, which starts the size query.
    /// </summary>
    void initState()
    {
        // The panel choice reads carRangeABNames even for scenes. The scene panel shows only when
        // a scene is set and exactly one name was passed; the single-car panel shows with no scene
        // and one name; the range panel shows with no scene and several names.
        singleCarPanel.gameObject.SetActive(string.IsNullOrEmpty(curSceneName) && carRangeABNames!=null && carRangeABNames.Length==1);
        rangeCarPanel.gameObject.SetActive(string.IsNullOrEmpty(curSceneName) && carRangeABNames != null && carRangeABNames.Length > 1);
        scenePanel.gameObject.SetActive(!string.IsNullOrEmpty(curSceneName) && carRangeABNames != null && carRangeABNames.Length == 1);
        // Clearing the group here makes the later checkCarABDownloadingState(true) call take its
        // initial-check branch.
        curDownloadingABGroup = null;
        totalABSize = 0;
        downloadedABSize = 0;
        downloadState = DownloadState.None;
        tipPanelParent.gameObject.SetActive(false);
        if (curCarConfigData != null)
        {
            carRangeList = XGlobal.instance.getCarListByCarRange(curCarConfigData.carRangeId);

            if (carRangeList!=null && carRangeList.Count > 0)
            {
                int originPanelCount = carPreviewItemList.Count;
                int curRangeCarCount = carRangeList.Count;
                CarABPreviewItem itemObj = null;
                // An empty pool adopts the template item as its first entry. Enough clones are
                // then added under the template's parent to reach the range size: 5 cars with 2
                // pooled items make 3 clones, while 5 cars with 8 items make none.
                if (originPanelCount <= 0)
                {
                    carPreviewItemList.Add(carABOriginPreviewItem);
                    originPanelCount = 1;
                }
                for (int i = curRangeCarCount - originPanelCount; i > 0; i--)
                {
                    itemObj = Instantiate(carABOriginPreviewItem, carABOriginPreviewItem.transform.parent);
                    carPreviewItemList.Add(itemObj);
                }
                for (int i = 0, icount = carPreviewItemList.Count; i < icount; i++)
                {
                    itemObj = carPreviewItemList[i];
                    if (i < curRangeCarCount)
                    {
                        // Cars whose display state is not Normal stay hidden, and pool items past
                        // the range size are hidden rather than destroyed.
                        itemObj.gameObject.SetActive(carRangeList[i].displayState==XGameConfigs.DisplayState.Normal);
                        itemObj.updateData(carRangeList[i]);
                        itemObj.setDownloadState(CarABPreviewItem.DownloadState.NotDownloaded);
                    }
                    else
                    {
                        itemObj.gameObject.SetActive(false);
                    }
                }

                // Runs after every item is bound, so hiding already-downloaded cars and setting
                // the tips override the defaults set in the loop.
                checkCarABDownloadingState(true);
            }
        }
        else if (curMatchData != null)
        {
            // The background sprite loads from Resources under RaceFieldTextures, using the name
            // XGlobal returns for the scene and road suffix.
            sceneBg.sprite = Resources.Load<Sprite>("RaceFieldTextures/" + XGlobal.instance.getSceneImgByMatch(curMatchData.scene, curMatchData.roadNameSuffix));
            sceneName.GetComponent<I2.Loc.Localize>().SetTerm(XGlobal.getSceneNameKey(curMatchData));

            XGlobal.RoadNameSprite[] roadList = XGlobal.instance.getRoadsBySceneName(curMatchData.scene, false);
            if (roadList!=null&& roadList.Length>0)
            {
                int originPanelCount = scenePreviewItemList.Count;
                int curSceneRoadCount = roadList.Length;
                SceneABPreviewItem itemObj = null;
                if (originPanelCount <= 0)
                {
                    scenePreviewItemList.Add(sceneABOriginPreviewItem);
                    originPanelCount = 1;
                }
                // Same pool growth as the car list, sized to the scene's road count; every road
                // within that count is shown.
                for (int i = curSceneRoadCount - originPanelCount; i > 0; i--)
                {
                    itemObj = Instantiate(sceneABOriginPreviewItem, sceneABOriginPreviewItem.transform.parent);
                    scenePreviewItemList.Add(itemObj);
                }
                for (int i = 0; i < scenePreviewItemList.Count; i++)
                {
                    itemObj = scenePreviewItemList[i];
                    if (i < curSceneRoadCount)
                    {
                        itemObj.gameObject.SetActive(true);
                        itemObj.updateData(curSceneName, roadList[i].roadSuffix);
                    }
                    else
                    {
                        itemObj.gameObject.SetActive(false);
                    }
                }
            }
        }

        setDownloadState(DownloadState.CheckingSize);
    }

    /// <summary>
    /// Single entry point for state changes. It records the previous state, toggles the tip widgets
    /// for the new state, clears the bar and percent text, then starts any work tied to the state.
    /// On both paths CheckingSize starts the async size query; for DownloadComplete, cars start
    /// prefab loading and scenes schedule the close. Several callbacks re-enter this method, so
    /// each call also looks up curDownloadingABGroup by name again.
    /// </summary>
    void setDownloadState(DownloadState state)
    {
        DownloadState lastState = downloadState;
        downloadState = state;

        checkABSizeTip.gameObject.SetActive(state == DownloadState.CheckingSize);
        // Downloading is entered twice: first with no group, which shows the ready tip, then again
        // from the load callback with a group, which shows the live progress text.
        readyDownloadTip.gameObject.SetActive(state == DownloadState.Downloading && curDownloadingABGroup == null);
        downloadingTipTxt.gameObject.SetActive(state == DownloadState.Downloading && curDownloadingABGroup != null);
        downloadCompleteTip.gameObject.SetActive(state == DownloadState.DownloadComplete || state == DownloadState.LoadingPrefab);
        downloadBtn.gameObject.SetActive(state == DownloadState.CheckingSize || state == DownloadState.CheckSizeComplete);
        downloadBtnMaskBg.gameObject.SetActive(state == DownloadState.CheckingSize);
        // The button stays visible but disabled while the size is being checked, and becomes
        // usable at CheckSizeComplete.
        downloadBtn.GetComponent<Button>().interactable = !(state == DownloadState.CheckingSize);

        progressPanel.gameObject.SetActive(state == DownloadState.Downloading || state == DownloadState.LoadingPrefab);
        Vector2 sizeDelta = progressBar.sizeDelta;
        sizeDelta.x = 0;
        progressBar.sizeDelta = sizeDelta;
        progressTxt.text = string.Empty;
        
        // The size text appears only once a positive total is known, so it stays hidden during the
        // first check and after a zero-size result.
        checkedABSizeTxt.gameObject.SetActive(totalABSize > 0);
        closeBtn.gameObject.SetActive(true);

        if (carRangeABNames!=null && curCarConfigData!=null)
        {
            // Car groups are keyed by the range id as text, the same name onStartDownload and
            // forceStopDownload use.
            curDownloadingABGroup = AssetBundleTool.Instance.GetABDownloadGroup(curCarConfigData.carRangeId.ToString());

            if (state == DownloadState.CheckingSize)
            {
                // When arriving from Downloading, which happens after a failed download, the size
                // query is asked for an asynchronous data init; the first check after initState
                // does not ask for it.
                bool needAsyncInitData = lastState == DownloadState.Downloading;
                AssetBundleTool.Instance.GetABSizeByNamesAsync(carRangeABNames, curCarConfigData.carRangeId.ToString(), null, (success, size) => {
                    // The callback stores the size in bytes, shows it in MB (10,485,760 bytes as
                    // 10 MB), and moves to CheckSizeComplete, which enables the download button.
                    totalABSize = size;
                    checkedABSizeTxt.text = System.Math.Round(1f * totalABSize / (1024 * 1024), 2) + " MB";
                    setDownloadState(DownloadState.CheckSizeComplete);
                }, needAsyncInitData, 5);
            }
            else if (state == DownloadState.DownloadComplete)
            {
                sizeDelta.x = 0;
                progressBar.sizeDelta = sizeDelta;
                progressTxt.text = string.Empty;
                
                //载入预制体
                XGlobal.instance.checkCarRangeABExist(curCarConfigData.carRangeId.ToString(), XGlobal.instance.getCarListByCarRange(curCarConfigData.carRangeId), null, (loadingPrefabProgress) =>
                {
                    // Feeds the prefab-loading progress into progressValue, which Update draws
                    // while the state is LoadingPrefab.
                    progressValue = loadingPrefabProgress;
                }, () => {                        
                    // On completion, after a 0.1 second delay, the complete tip is hidden and
                    // LoadingComplete is set. The close through onCloseDlg is scheduled 0.2
                    // seconds later, and CarRangeABDownloadComplete is sent right after scheduling
                    // it, before the close happens.
                    StartCoroutine(DelayInvoke.start(() => {
                        downloadCompleteTip.gameObject.SetActive(false);
                        setDownloadState(DownloadState.LoadingComplete);
                        StartCoroutine(DelayInvoke.start(() => {
                            onCloseDlg();
                        }, 0.2f));

                        //加载完成赛车ab包，发送加载完成消息
                        MsgFacade.sendMsg(MsgType.CarRangeABDownloadComplete, null, null, null);
                    }, 0.1f));
                });
                // Entered right after prefab loading starts. This keeps the progress panel and
                // complete tip visible and makes showCloseTip refuse to close.
                setDownloadState(DownloadState.LoadingPrefab);
            }
        }
        else if (curMatchData!=null)
        {
            // Scene groups are keyed by the scene's bundle name, the same name onStartDownload and
            // forceStopDownload use.
            string sceneABName = XGameConfigs.instance.getSceneABName(curMatchData.scene);
            curDownloadingABGroup = AssetBundleTool.Instance.GetABDownloadGroup(sceneABName);

            if (state == DownloadState.CheckingSize)
            {
                bool needAsyncInitData = lastState == DownloadState.Downloading;
                AssetBundleTool.Instance.GetABSizeByNamesAsync(sceneABNames, sceneABName, null, (success, size) => {
                    totalABSize = size;
                    checkedABSizeTxt.text = System.Math.Round(1f * totalABSize / (1024 * 1024), 2) + " MB";
                    setDownloadState(DownloadState.CheckSizeComplete);
                }, needAsyncInitData, 5);
            }
            else if (state == DownloadState.DownloadComplete)
            {
                sizeDelta.x = 0;
                progressBar.sizeDelta = sizeDelta;
                progressTxt.text = string.Empty;

                // Scenes need no prefab step: the dialog closes after 0.2 seconds, and
                // SceneDownloadComplete is sent right after the close call.
                StartCoroutine(DelayInvoke.start(() => {
                    onCloseDlg();
                    MsgFacade.sendMsg(MsgType.SceneDownloadComplete);
                }, 0.2f));
            }
        }
    }

    /// <summary>
    /// Download-button handler. No network shows the failed tip, a carrier data connection shows
    /// the no-Wi-Fi tip with the size to download, and any other reachability starts the download.
    /// The click is tracked whenever a label exists, whichever branch ran.
    /// </summary>
    public void onWantDownload()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            showDownloadFailedTip();
        }
        else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            showNoWifiTip();
        }
        else
        {
            onStartDownload();
        }   

        if (!string.IsNullOrEmpty(dottingStr))
        {
            XGlobal.TrackEvent_Ivy("DownloadAB", dottingStr, "DownloadClick");
        }
    }

    //调用下载ab包资源
    public void onStartDownload()
    {
        // Hides any tip and enters Downloading before a group exists, so the ready tip shows until
        // the load callback supplies one. The group names match those used by setDownloadState and
        // forceStopDownload, and only the car path asks for the asynchronous data init.
        tipPanelParent.gameObject.SetActive(false);
        setDownloadState(DownloadState.Downloading);

        string[] loadAbNames = null;
        string groupName = null;
        bool needAsyncInitData = false;
        int maxDownloadSpeedLimit = 888; //表示平均到多线程中，每个线程的网速限制,根据玩家网络情况，为节约玩家流量防止卡顿采用此策略
        if(!isCar)
        {
            XGlobal.TrackEvent_Firebase("download_new_map_start");
        }

        if (carRangeABNames != null && curCarConfigData != null)
        {
            loadAbNames = carRangeABNames;
            groupName = curCarConfigData.carRangeId.ToString();
            needAsyncInitData = true;
        }
        else if (curMatchData != null)
        {
            loadAbNames = sceneABNames;
            groupName = XGameConfigs.instance.getSceneABName(curMatchData.scene);
            needAsyncInitData = false;
        }
        // The first callback stores the group after a 0.1 second delay and re-enters Downloading;
        // this swaps the ready tip for the progress text and lets Update start polling. The final
        // callback moves to DownloadComplete on success. On failure it returns to CheckingSize,
        // which queries the size again, and shows the failed tip over it.
        AssetBundleTool.Instance.LoadABByNamesAsync(loadAbNames, groupName , (abGroup) => {
            //主要是为了让下载进度条等界面先起来，这样在下载过程中就不会看不到界面动态变化了
            StartCoroutine(DelayInvoke.start(() => {
                curDownloadingABGroup = abGroup;
                setDownloadState(DownloadState.Downloading);
            }, 0.1f));
        }, (success) => {
            if (success)
            {
                if(!isCar)
                {
                    XGlobal.TrackEvent_Firebase("download_new_map_success");
                }
                setDownloadState(DownloadState.DownloadComplete);
                if (curCarConfigData != null)
                {
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        XGlobal.TrackEvent_Ivy("DownloadAB", groupName, "DownloadSuccessful");
                    }
                    else if (!string.IsNullOrEmpty(dottingStr))
                    {
                        XGlobal.TrackEvent_Ivy("DownloadAB", dottingStr, "DownloadSuccessful");
                    }
                }
            }
            else
            {
                setDownloadState(DownloadState.CheckingSize);

                showDownloadFailedTip();

                if (curCarConfigData != null)
                {
                    if (!string.IsNullOrEmpty(groupName))
                    {
                        XGlobal.TrackEvent_Ivy("DownloadAB", groupName, "DownloadFailed");
                    }
                    else if (!string.IsNullOrEmpty(dottingStr))
                    {
                        XGlobal.TrackEvent_Ivy("DownloadAB", dottingStr, "DownloadFailed");
                    }
                }
            }
        }, needAsyncInitData, maxDownloadSpeedLimit);
    }

    /// <summary>
    /// Both tip dismissals only hide the shared tip overlay and leave the download state as it is.
    /// </summary>
    public void onCancelDownload()
    {
        tipPanelParent.gameObject.SetActive(false);
    }

    public void onCloseDownloadFailTip()
    {
        tipPanelParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes through onBack only when showCloseTip allows it; otherwise the cancel panel may have
    /// been raised instead.
    /// </summary>
    public void onCloseDlg()
    {
        if (!showCloseTip())
        {
            onBack();
        }
    }

    /// <summary>
    /// Back-key gate. An open cancel panel is closed and the back press is consumed; otherwise back
    /// is allowed only when showCloseTip permits a close, which can itself raise the cancel panel.
    /// </summary>
    public override bool CanBack()
    {
        if (cancelDownloadIsShow)
        {
            SetCancelDownloadPanelState(false);
            return false;
        }
        return !showCloseTip();
    }

    /// <summary>
    /// Returns true when closing must be held back. Downloading, and on the car path also
    /// DownloadComplete, raise the cancel panel and hold. LoadingPrefab holds without a panel.
    /// None, CheckingSize, CheckSizeComplete, LoadingComplete and the scene's DownloadComplete
    /// return false and allow the close.
    /// </summary>
    bool showCloseTip()
    {
        bool isShowCancelDownloadTip = false;
        if (curCarConfigData != null)
        {
            isShowCancelDownloadTip = downloadState != DownloadState.DownloadComplete && !(downloadState == DownloadState.Downloading);
        }
        else
        {
            isShowCancelDownloadTip = !(downloadState == DownloadState.Downloading);
        }
        if(!isShowCancelDownloadTip)
        {
            SetCancelDownloadPanelState(true);
        }

        isShowCancelDownloadTip = isShowCancelDownloadTip && !(downloadState == DownloadState.LoadingPrefab);
        return !isShowCancelDownloadTip;
    }

    void showDownloadFailedTip()
    {
        tipPanelParent.gameObject.SetActive(true);
        noWifiTipPanel.gameObject.SetActive(false);
        downloadFailedPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reuses the shared overlay with only the no-Wi-Fi panel active. Its size parameter is
    /// totalABSize in MB (31,457,280 bytes shows as 30MB), so it reflects the last size query.
    /// </summary>
    void showNoWifiTip()
    {
        tipPanelParent.gameObject.SetActive(true);
        noWifiTipPanel.gameObject.SetActive(true);
        downloadFailedPanel.gameObject.SetActive(false);
        noWifiTipABSizeTxt.SetParameterValue("VALUE", System.Math.Round(1f*totalABSize/(1048576),2)+"MB",true);
    }

    /// <summary>
    /// Stops the group named as in onStartDownload. Unless prefabs are loading, it then closes the
    /// dialog and resets the state to None; during LoadingPrefab the dialog stays open.
    /// </summary>
    public void forceStopDownload()
    {
        if(curCarConfigData!=null)
        {
            AssetBundleTool.Instance.ForceStopDownloading(curCarConfigData.carRangeId.ToString());
        }
        else if(curMatchData!=null)
        {
            AssetBundleTool.Instance.ForceStopDownloading(XGameConfigs.instance.getSceneABName(curMatchData.scene));
        }
        if (downloadState != DownloadState.LoadingPrefab)
        {
            onBack();
            // Setting None after onBack stops Update from polling the stopped group.
            downloadState = DownloadState.None;
        }       
    }

    void SetCancelDownloadPanelState(bool state)
    {
        cancelDownloadIsShow = state;
        cancelDownloadPanel.gameObject.SetActive(state);
    }

    /// <summary>
    /// Shared handler for the cancel panel's buttons, told apart by GameObject name. YesBtn calls
    /// forceStopDownload, NoBtn only hides the panel, and any other name is ignored.
    /// </summary>
    public void OnCancelDownloadClick(GameObject go)
    {
        if (go.name == "YesBtn")
        {
            forceStopDownload();
        }
        else if (go.name == "NoBtn")
        {
            SetCancelDownloadPanelState(false);
        }
    }
}
