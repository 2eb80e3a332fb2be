/*
 * Downloads, caches and unloads AssetBundles, with the main bundle's manifest as the name index.
 * Awake sets the remote, bundled and save directories. Init reads the version table from the SDK's
 * extra data and then loads the main bundle and its manifest. CheckMainABAsync guards that load
 * with mainABDownstate. LoadABByNamesAsync and GetABSizeByNamesAsync resolve short names to full
 * "name@suffix" names through GetABFullName and hand them to AssetBundleGroup objects cached by
 * group name. GetPrefabByName reads assets from bundles already held in downloadHandlerCache. The
 * remaining methods scan the save directory for files that share a bundle's name prefix before
 * '@'.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// ////////////
/// AssetBundleTool主要管理AssetBundle,以及相关资源的下载,加载和卸载等管理.
/// ////////////
/// </summary>
public class AssetBundleTool : MonoBehaviour
{
    /// <summary>
    /// Number of LoadAssetAsync calls GetPrefabByName has in flight; it is raised before each load
    /// and lowered after it, and caps parallel asset loads.
    /// </summary>
    private int curLoadingPrefabCount = 0;

    /// <summary>
    /// Public counter that none of the methods shown here read or change.
    /// </summary>
    [HideInInspector]
    public int curCheckingSizeCount = 0;

    /// <summary>
    /// Singleton reference, set in Awake or by the lazy Instance getter.
    /// </summary>
    private static AssetBundleTool instance = null;

    /// <summary>
    /// 本地AssetBundle资源目录
    /// </summary>
    [HideInInspector]
    public string abLocalPath = null;

    /// <summary>
    /// 远程AssetBundle资源目录
    /// </summary>
    [HideInInspector]
    public string abRemotePath = null;
    /// <summary>
    /// 用于保存AssetBundle资源目录
    /// </summary>
    [HideInInspector]
    public string abSavePath = null;

    /// <summary>
    /// 缓存AssetBundle连接
    /// </summary>
    [HideInInspector]
    public Dictionary<string, UnityWebRequest> webRequestCache = new Dictionary<string, UnityWebRequest>(32);

    /// <summary>
    /// 缓存AssetBundle下载或加载的记录:Key AssetBundle完整名称;Value AssetBundle下载或加载的记录
    /// </summary>
    [HideInInspector]
    public Dictionary<string, AssetBundleDownloadHelper> downloadHandlerCache = new Dictionary<string, AssetBundleDownloadHelper>(32);
    /// <summary>
    /// Per-bundle records for size checks, kept apart from downloadHandlerCache so that a size
    /// query never counts as a loaded bundle.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, AssetBundleDownloadHelper> abSizeHandlerCache = new Dictionary<string, AssetBundleDownloadHelper>(32);

    /// <summary>
    /// 缓存AssetBundle下载组
    /// </summary>
    [HideInInspector]
    public Dictionary<string, AssetBundleGroup> downloadABGroupCache = new Dictionary<string, AssetBundleGroup>(32);
    /// <summary>
    /// Size-check groups keyed by group name; GetABSizeByNamesAsync reuses or replaces entries
    /// according to their allCheckedState.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, AssetBundleGroup> abSizeGroupCache = new Dictionary<string, AssetBundleGroup>(32);


    /// <summary>
    /// 主AssetBundle
    /// </summary>
    [HideInInspector]
    public AssetBundle mainAB = null;

    /// <summary>
    /// 主AssetBundle.Manifest
    /// </summary>
    [HideInInspector]
    public AssetBundleManifest mainManifest = null;

    /// <summary>
    /// 所有的AssetBundle名称
    /// </summary>
    [HideInInspector]
    public List<string> allAssetBundleNames = new List<string>(56);

    /// <summary>
    /// Version name to version-code list, as parsed from the extra data; a value may hold several
    /// codes separated by commas.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, string> curAbVersionDic = new Dictionary<string, string>(16);
    /// <summary>
    /// Cached result of CurABVersion; it stays null until a table entry matches the app's version
    /// code.
    /// </summary>
    private string _curABVersion = null;
    /// <summary>
    /// Guards the main bundle load: None means not loaded or failed, Downloading means a load is in
    /// progress, Downloaded means the manifest is ready.
    /// </summary>
    private ABDownloadState mainABDownstate = ABDownloadState.None;
    
    /// <summary>
    /// Out target for the version-code parse, which runs again on every VersionCode read.
    /// </summary>
    private int _versionCode = -1;
    /// <summary>
    /// -1 marks the app id as not yet read. A failed parse stores 0, which stops further attempts.
    /// </summary>
    private int appId = -1;

    /// <summary>
    /// Together with lastDownloadingCancelGroupName, this lets a cancel that arrives before a group
    /// exists still stop that group's start.
    /// </summary>
    private string lastDownloadingStartGroupName = null;

    private string lastDownloadingCancelGroupName = null;

    /// <summary>
    /// Keeps a single instance alive across scenes and sets up the paths the other methods build
    /// file names from.
    /// </summary>
    void Awake ()
    {
        // A second object carrying this component is destroyed at once, so the first instance and
        // its caches stay in charge.
        if (instance != null && instance.gameObject != this.gameObject)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        instance = this;
        // Keeps the tool loaded across scene changes, so bundles and cache dictionaries outlive
        // any single scene.
        DontDestroyOnLoad(this);

        //初始化AssetBundle资源目录
        abRemotePath = Environment.GetEnvironmentVariable("GAME_CDN_URL") ?? "http://127.0.0.1:5055/cdn/";
        // Bundles shipped with the app; the path is fixed to the Android subfolder.
        abLocalPath = Application.streamingAssetsPath + "/Android/";
        //AssetBundle下载后的保存路径
        abSavePath = Application.persistentDataPath + "/abCache/";
        // If the cache folder can't be created, downloads go to the root of persistentDataPath
        // instead, so later file checks still have a writable base.
        try
        {
            if (!Directory.Exists(abSavePath))
            {
                Directory.CreateDirectory(abSavePath);
            }
        }
        catch (Exception ex)
        {
            abSavePath = Application.persistentDataPath + "/";
            Debug.LogError("ABTool Create Path Error:::\n" + ex.StackTrace);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Turns off per-frame callbacks. The component is used as a singleton and coroutine host,
        // not as an updating behaviour.
        enabled = false;
    }

    #region 公用接口
    /// <summary>
    /// Lazily creates a GameObject carrying this component. Adding the component runs Awake, which
    /// also sets instance.
    /// </summary>
    public static AssetBundleTool Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject tmpStore = new GameObject("AssetBundleTool", new Type[] { typeof(AssetBundleTool) });
                instance = (AssetBundleTool)tmpStore.GetComponent(typeof(AssetBundleTool));
            }
            return instance;
        }
    }

    /// <summary>
    /// The extra data must be parsed first, because CheckMainABAsync builds the main bundle name
    /// from CurABVersion.
    /// </summary>
    public void Init(Action completeaction)
    {
	    parseABData(RiseSdk.Instance.GetExtraData());
        StartCoroutine(CheckMainABAsync(() =>
        {
            if (completeaction != null)
            {
                completeaction.Invoke();
            }
            ULog.LogError("abVersion:::" + CurABVersion);
        }));
    }

    //解析init给的透传参数
    public void parseABData(string data)
    {
        if(string.IsNullOrEmpty(data)){
            return;
        }
        ULog.LogInfo("extra data:::" + data);
        ULog.LogError("version code:::" + VersionCode);
        Dictionary<string,object> dic = RiseJson.Deserialize(data) as Dictionary<string,object>;
        if(dic.ContainsKey("ABVersion")){
            // The value goes through serialize and deserialize twice to turn it into a plain
            // string-keyed dictionary whatever form the JSON reader produced.
            var obj = RiseJson.Deserialize(RiseJson.Serialize(dic["ABVersion"]));
            if(obj != null){
                try{
                    Dictionary<string,object> abVDict = RiseJson.Deserialize(RiseJson.Serialize(obj)) as Dictionary<string,object>;
                    // The table is replaced, not merged. If an exception occurs partway through,
                    // the entries copied before it remain.
                    curAbVersionDic.Clear();
                    foreach (var item in abVDict)
                    {
                        curAbVersionDic.Add(item.Key,item.Value.ToString());
                    }
                    // Clears the cached version and reads the property once, so the new table is
                    // resolved right away.
                    _curABVersion = null;
                    var abv = CurABVersion;
                }catch(Exception e){
                    ULog.LogError("XGlobal, ABVersionData error:\n" + e.Message + "\n" + e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Picks the version name whose entry lists the app's version code. For example, with
    /// {"v3":"1,34,28","v2":"27"} and version code 34, "v3" is returned. If nothing matches, the
    /// suffix after '@' in XGlobal.instance.LocalAbName is used, and "v1" is the last fallback.
    /// </summary>
    public string CurABVersion
    {
        get
        {
            //use abVersion abversionDic
            if(string.IsNullOrEmpty(_curABVersion) && curAbVersionDic.Count > 0){
                var versionCodeStr = VersionCode.ToString();
                foreach (var item in curAbVersionDic)
                {
                    if(!string.IsNullOrEmpty(item.Value) && !string.IsNullOrEmpty(item.Key)){
                        //if version code has "," like:"1,34,28,99",need parse vc string
                        if(item.Value.Contains(",")){
                            string[] abVC = item.Value.Split(',');
                            for(int i = 0 ,len = abVC.Length;i < len;i++){
                                if(versionCodeStr.Equals(abVC[i])){
                                    _curABVersion = item.Key;
                                    break;
                                }
                            }
                        }else{
                            if(versionCodeStr.Equals(item.Value)){
                                _curABVersion = item.Key;
                            }
                        }
                        //has find abVersion
                        if(!string.IsNullOrEmpty(_curABVersion)){
                            // The first matching entry in dictionary enumeration order wins.
                            break;
                        }
                    }
                }
            }
            
            if(!string.IsNullOrEmpty(_curABVersion)){
                return _curABVersion;
            }
            
            //if use xglobal ab version
            string[] splitStr = XGlobal.instance.LocalAbName.Split('@');
            // For example, a LocalAbName of "Android@v5" yields "v5". A name without '@', or with
            // nothing after it, falls through to "v1".
            if(splitStr.Length > 1 && !string.IsNullOrEmpty(splitStr[1])){
                Debug.LogError("use xglobal ab version");
                return splitStr[1];
            }
            return "v1";
        }
    }
    
    /// <summary>
    /// Parses config slot 8 on every read. A missing or non-numeric value parses as 0.
    /// </summary>
    private int VersionCode
    {
        get
        {
            Int32.TryParse(RiseSdk.Instance.GetConfig(8),out _versionCode);
            return _versionCode;
        }
    }

	/// <summary>
	/// Config slot 1 is parsed once. A failed parse leaves 0, which is not below zero, so the parse
	/// is never retried.
	/// </summary>
	private int AppId {
		get{
			if (appId < 0) {
				Int32.TryParse (RiseSdk.Instance.GetConfig(1),out appId);
			}
			return appId;
		}
	}

	/// <summary>
	/// Makes sure the main bundle and its manifest are loaded, then calls completeAction. A call
	/// made while the state is Downloading calls no callback; the public entry points return early
	/// in that state instead.
	/// </summary>
	IEnumerator CheckMainABAsync(Action completeAction)
	{
		if (mainABDownstate == ABDownloadState.None)
		{
	        // A main bundle already held in memory skips the download and goes straight to loading
	        // the manifest, for example when an earlier manifest load left the state at None.
	        if (mainAB == null)
	        {
	            mainABDownstate = ABDownloadState.Downloading;
	            AssetBundleDownloadHelper helper = new AssetBundleDownloadHelper();
                // The bundle name is "Android@" plus the resolved version, for example
                // "Android@v3". The success callback stores the loaded bundle in mainAB.
                yield return StartCoroutine(helper.LoadABByNameAsync("Android@" + CurABVersion, () => { mainAB = helper.ab; }, null, null, true, 10));
	            // The state drops back to None whether or not the load worked. Only a loaded
	            // manifest below moves it on to Downloaded.
	            mainABDownstate = ABDownloadState.None;
	        }

            if (mainAB != null)
            {
                if (mainManifest == null)
                {
                    mainManifest = mainAB.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                    allAssetBundleNames.Clear();
                    // Every name lookup depends on this list. Until it is filled, GetABFullName
                    // and GetABFullNames return null.
                    allAssetBundleNames.AddRange(mainManifest.GetAllAssetBundles());
                }
                if (mainManifest != null)
                {
                    mainABDownstate = ABDownloadState.Downloaded;
                }
                else
                {
                    mainABDownstate = ABDownloadState.None;
                }
            }
            // The callback runs even when the main bundle failed to load, so callers must test
            // mainManifest themselves, as LoadABByNamesAsync and GetABSizeByNamesAsync do.
            if (completeAction != null)
            {
                completeAction();
            }
        }
        else if (mainABDownstate == ABDownloadState.Downloaded)
        {
            if (completeAction != null)
            {
                completeAction();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Loads one asset from a bundle that must already sit in downloadHandlerCache under its full
    /// name. completeAction receives the asset, or null for a missing bundle, a missing name or a
    /// failed request.
    /// </summary>
    public IEnumerator GetPrefabByName(string abName, string objName, Action<UnityEngine.Object> completeAction)
    {
        string curName = GetABFullName(abName);
        if (!string.IsNullOrEmpty(curName) && !string.IsNullOrEmpty(objName) && downloadHandlerCache.ContainsKey(curName) && downloadHandlerCache[curName].ab != null)
        {
            //避免同时加载过多的prefab, 加载时,发生卡顿现象
            while (curLoadingPrefabCount > 2)
            {
                // With the test "> 2", at most three asset loads run at once. Further callers wait
                // one frame at a time until a slot frees.
                yield return null;
            }
            curLoadingPrefabCount++;

            AssetBundleRequest abr = null;
            try
            {
                // A throw here leaves abr null. The counter is still lowered below, and the
                // callback gets null.
                abr = downloadHandlerCache[curName].ab.LoadAssetAsync(objName);
            }
            catch (Exception exc)
            {
                Debug.LogError("AssetBundle.LoadAssetAsync ERROR:::abName, " + abName + ":::objName, " + objName + "\n" + exc.StackTrace + "\n" + exc.Message);
            }

            yield return abr;

            curLoadingPrefabCount--;

            if (abr != null)
            {
                if (completeAction != null)
                {
                    completeAction(abr.asset);
                }
            }
            else
            {
                Debug.LogError("AssetBundle.LoadAssetAsync ERROR, AssetBundleRequest is NULL:::abName, " + abName + ":::objName, " + objName);
                if (completeAction != null)
                {
                    completeAction(null);
                }
            }
        }
        else
        {
            // Builds a log line saying which precondition failed: an unresolved name, no cache
            // entry, or an entry whose bundle is null.
            string notFindStr = string.Empty;
            bool findKey = false;
            if (!string.IsNullOrEmpty(curName))
            {
                findKey = downloadHandlerCache.ContainsKey(curName);
                notFindStr = ", HandlerCache Contains " + curName + " is: " + findKey;
            }
            string notFindAb = string.Empty;
            if (findKey)
            {
                notFindAb = ", Handler.ab == NULL is: " + (downloadHandlerCache[curName].ab == null);
            }
            Debug.LogError("GetPrefabByName ERROR, FullABName: " + curName + notFindStr + notFindAb + ":::abName, " + abName + ":::objName, " + objName);
            if (completeAction != null)
            {
                completeAction(null);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Starts or reuses the download group named abGroupName. startSuccessAction gets the group, or
    /// null if it could not start; completeAction gets true when the group finishes without
    /// failure. A reused running group gets only startSuccessAction.
    /// </summary>
    public void LoadABByNamesAsync(string[] abNames, string abGroupName, Action<AssetBundleGroup> startSuccessAction, Action<bool> completeAction, bool autoLoad, int timeoutSecond = 15)
    {
        try
        {
            ULog.LogError(abNames[0] + "---" + abGroupName);
            lock (downloadABGroupCache)
            {
                // While the main bundle is loading, the request is turned away with a null group
                // and completeAction is never called.
                if (mainABDownstate == ABDownloadState.Downloading)
                {
                    if (startSuccessAction != null)
                    {
                        startSuccessAction(null);
                    }
                    return;
                }

                if (downloadABGroupCache.ContainsKey(abGroupName))
                {
                    AssetBundleGroup curGroup = downloadABGroupCache[abGroupName];
                    if (curGroup == null)
                    {
                        downloadABGroupCache.Remove(abGroupName);
                    }
                    else if (curGroup.downFailed || (autoLoad && !curGroup.autoLoaded))
                    {
                        downloadABGroupCache.Remove(abGroupName);
                    }
                    else
                    {
                        if (startSuccessAction != null)
                        {
                            startSuccessAction(curGroup);
                        }
                        //如果正常下载中，则直接返回
                        return;
                    }
                }
                // Recorded before the asynchronous manifest check, so that a ForceStopDownloading
                // call for this group during that wait can be detected in the callback.
                lastDownloadingStartGroupName = abGroupName;
                // Shared failure path: a null group for the start callback and false for the
                // completion callback.
                Action failedAction = () =>
                {
                    if (startSuccessAction != null)
                    {
                        startSuccessAction(null);
                    }
                    if (completeAction != null)
                    {
                        completeAction(false);
                    }
                };


                StartCoroutine(CheckMainABAsync(() =>
                {
                    if (mainManifest != null)
                    {
                        // A pending cancel whose group is now cached is carried out here: that
                        // group is stopped and dropped from the cache.
                        if (!string.IsNullOrEmpty(lastDownloadingCancelGroupName) && downloadABGroupCache.ContainsKey(lastDownloadingCancelGroupName))
                        {
                            AssetBundleGroup lastCancelGroup = downloadABGroupCache[lastDownloadingCancelGroupName];
                            if (lastCancelGroup != null)
                            {
                                lastCancelGroup.ForceStopDownloading();
                            }
                            downloadABGroupCache.Remove(lastDownloadingCancelGroupName);
                        }
                        // A cancel recorded for this same group before it existed aborts the
                        // start. For example, after LoadABByNamesAsync("shop") and
                        // ForceStopDownloading("shop") during the manifest wait, both names equal
                        // "shop", so they are cleared and failedAction runs instead of a download.
                        if (!string.IsNullOrEmpty(lastDownloadingStartGroupName) && !string.IsNullOrEmpty(lastDownloadingCancelGroupName)
                            && lastDownloadingStartGroupName.Equals(lastDownloadingCancelGroupName) && lastDownloadingCancelGroupName.Equals(abGroupName))
                        {
                            lastDownloadingStartGroupName = null;
                            lastDownloadingCancelGroupName = null;
                            //fail
                            failedAction();
                        }
                        else
                        {
                            // Short names that can't be resolved are dropped. If none resolve, the
                            // list is null and the request fails.
                            List<string> tmpList = GetABFullNames(abNames);
                            if (tmpList != null)
                            {
                                AssetBundleGroup tmpGroup = new AssetBundleGroup();
                                tmpGroup.LoadAB(tmpList, abGroupName, autoLoad, timeoutSecond);
                                if (startSuccessAction != null)
                                {
                                    startSuccessAction(tmpGroup);
                                }
                                // A coroutine polls the group and turns its downFailed flag into a
                                // success value for completeAction.
                                StartCoroutine(tmpGroup.CheckGroupDownloadProgress((bool downFailed) =>
                                {
                                    if (completeAction != null)
                                    {
                                        completeAction(!downFailed);
                                    }
                                }));
                            }
                            else
                            {
                                failedAction();
                            }
                        }
                    }
                    else
                    {
                        failedAction();
                    }
                }));
            }
        }
        catch (Exception exc)
        {
            Debug.LogError("LoadABByNamesAsync ERROR:::abGroupName, " + abGroupName + "\n" + exc.StackTrace + "\n" + exc.Message);
        }
    }

    /// <summary>
    /// Queries the download size of the named bundles as a group. completeAction gets a success
    /// flag and the total size. forceCheck throws away any earlier result for the group.
    /// </summary>
    public void GetABSizeByNamesAsync(string[] abNames, string abGroupName, Action<AssetBundleGroup> startSuccessAction, Action<bool, int> completeAction, bool forceCheck, int timeoutSecond = 15)
    {
        try
        {
            lock (abSizeGroupCache)
            {
                // As with downloads, a request made during the main bundle load gets a null group
                // and no completion call.
                if (mainABDownstate == ABDownloadState.Downloading)
                {
                    if (startSuccessAction != null)
                    {
                        startSuccessAction(null);
                    }
                    return;
                }

                if (abSizeGroupCache.ContainsKey(abGroupName))
                {
                    AssetBundleGroup curGroup = abSizeGroupCache[abGroupName];
                    if (curGroup == null)
                    {
                        abSizeGroupCache.Remove(abGroupName);
                    }
                    else if (curGroup.allCheckedState == CheckABSizeState.CheckFailed || forceCheck)
                    {
                        abSizeGroupCache.Remove(abGroupName);
                    }
                    else
                    {
                        // A finished check answers at once with the stored total and starts no new
                        // work.
                        if (curGroup.allCheckedState == CheckABSizeState.CheckSuccess)
                        {
                            //当前组已经Check过
                            if (startSuccessAction != null)
                            {
                                startSuccessAction(curGroup);
                            }
                            if (completeAction != null)
                            {
                                completeAction(true, curGroup.GetCheckedABTotalSize());
                            }
                            return;
                        }
                        else if (curGroup.allCheckedState == CheckABSizeState.Checking)
                        {
                            if (startSuccessAction != null)
                            {
                                startSuccessAction(curGroup);
                            }
                            // A check still in progress gets a second waiter, so this caller is
                            // answered when the same check ends.
                            StartCoroutine(curGroup.CheckGetABSizeComplete(completeAction));
                            return;
                        }
                    }
                }

                // Any other state, or no cached group, falls through to a new size check once the
                // manifest is available.
                StartCoroutine(CheckMainABAsync(() =>
                {
                    if (mainManifest != null)
                    {
                        // Unresolvable names are skipped. An empty result reports (false, 0).
                        List<string> tmpList = GetABFullNames(abNames);
                        if (tmpList != null)
                        {
                            AssetBundleGroup tmpGroup = new AssetBundleGroup();
                            tmpGroup.GetABSize(tmpList, abGroupName, forceCheck, timeoutSecond);
                            if (startSuccessAction != null)
                            {
                                startSuccessAction(tmpGroup);
                            }
                            StartCoroutine(tmpGroup.CheckGetABSizeComplete((bool success, int size) =>
                            {
                                if (completeAction != null)
                                {
                                    completeAction(success, size);
                                }
                            }));
                        }
                        else
                        {
                            if (startSuccessAction != null)
                            {
                                startSuccessAction(null);
                            }
                            if (completeAction != null)
                            {
                                completeAction(false, 0);
                            }
                        }
                    }
                    else
                    {
                        if (startSuccessAction != null)
                        {
                            startSuccessAction(null);
                        }
                        if (completeAction != null)
                        {
                            completeAction(false, 0);
                        }
                    }
                }));
            }
        }
        catch (Exception exc)
        {
            Debug.LogError("LoadABByNamesAsync ERROR:::abGroupName, " + abGroupName + "\n" + exc.StackTrace + "\n" + exc.Message);
        }
    }

    /// <summary>
    /// Expects the full bundle name, the key used by downloadHandlerCache. Unload(false) frees the
    /// bundle but keeps assets already loaded from it. An entry whose bundle is null stays in the
    /// cache.
    /// </summary>
    public void UnloadNormalAB(string abName)
    {
        AssetBundleDownloadHelper curHelperd = null;
        if (downloadHandlerCache.ContainsKey(abName))
        {
            curHelperd = downloadHandlerCache[abName];
            if (curHelperd != null && curHelperd.ab != null)
            {
                curHelperd.ab.Unload(false);
                downloadHandlerCache.Remove(abName);
            }
        }
    }

    /// <summary>
    /// Frees the bundle and forgets its group, so a later LoadABByNamesAsync for that group starts
    /// a new download instead of reusing the old group.
    /// </summary>
    public void UnloadSceneAb(string abName, string abGroupName)
    {
        UnloadNormalAB(abName);
        if (downloadABGroupCache.ContainsKey(abGroupName))
        {
            downloadABGroupCache.Remove(abGroupName);
        }
    }

    /// <summary>
    /// Returns null when the group was never started or has been removed.
    /// </summary>
    public AssetBundleGroup GetABDownloadGroup(string groupname) { 
        if (downloadABGroupCache.ContainsKey(groupname)) {
            return downloadABGroupCache[groupname];
        }
        return null;
    }

    /// <summary>
    /// Reports 0 for an unknown group, the same value as a group that has not started.
    /// </summary>
    public float GetABDownloadGroupProgress(string groupname) {
        if (downloadABGroupCache.ContainsKey(groupname)) {
            return downloadABGroupCache [groupname].GetGroupDownloadProgress ();
        }
        return 0;
    }

    /// <summary>
    /// Classifies the bundles on disk as newest, willupdate or willdownload. An empty manifest
    /// list, meaning the main bundle is not loaded, always gives willdownload.
    /// </summary>
    public AbGroupWillDownState GetABDownloadGroupIsUpdate(string[] abnames)
    {
        //表示没有请求基准ab包
        if (allAssetBundleNames.Count <= 0)
        {
            return AbGroupWillDownState.willdownload;
        }
        string tmpPath = string.Empty;
        bool isExist = false;
        bool allExist = true;
        for (int j = 0; j < abnames.Length; j++)
        {
            // A name the manifest doesn't know resolves to null, so the path is just the save
            // folder and File.Exists is false for it.
            string tmpName = GetABFullName(abnames[j]);
            tmpPath = abSavePath + tmpName;
            isExist = File.Exists(tmpPath);
            if (!isExist)
            {
                allExist = false;
                // A missing current file combined with any saved file sharing its prefix before
                // '@' means an older build is on disk. The method returns willupdate at the first
                // such case.
                if (tmpName != null && tmpName.Contains("@"))
                {
                    DirectoryInfo direction = new DirectoryInfo(abSavePath);
                    FileInfo[] files = direction.GetFiles();

                    for (int i = 0; i < files.Length; i++)
                    {
                        string[] tmps = tmpName.Split("@".ToCharArray());
                        if (files[i].Name.StartsWith(tmps[0] + "@"))
                        {
                            //表示存在旧版本ab包 需要更新
                            return AbGroupWillDownState.willupdate;
                        }
                    }
                }
            }
        }
        // isExist holds only the last name's result, while allExist covers all of them. An empty
        // abnames array leaves isExist false, which gives willdownload.
        if (isExist && allExist)
        {
            return AbGroupWillDownState.newest;
        }
        return AbGroupWillDownState.willdownload;
    }

    /// <summary>
    /// True only when every resolvable name is either bundled (its full name contains "streaming")
    /// or saved in abSavePath. Unresolvable names are skipped, and if none resolve the result is
    /// false.
    /// </summary>
    public bool CheckABAllDownloaded(string[] abNames) {
        string curElement = null;
        List<string> abFullNameList = GetABFullNames(abNames);
        if(abFullNameList == null || abFullNameList.Count < 1) {
            return false;
        }
        bool tmpResult = true;
        string localABPath = null;
        for (int i = 0, len = abFullNameList.Count; i < len; i++ ) {
            curElement = abFullNameList [i];
            localABPath = abSavePath + curElement;
            tmpResult = tmpResult && (curElement.Contains("streaming") || (File.Exists (localABPath)));
            if(!tmpResult) {
                break;
            }
        }
        return tmpResult;
    }

    /// <summary>
    /// Maps a short name to its manifest name by an exact match or by the prefix name + "@". "ui"
    /// matches "ui@3f2a" but not "ui_main@3f2a". The first hit in manifest order is returned, and
    /// the result is null before the manifest is loaded.
    /// </summary>
    public string GetABFullName(string abName) {
        if (string.IsNullOrEmpty (abName) || allAssetBundleNames.Count <= 0) {
            return null;
        }
        for (int i = 0; i < allAssetBundleNames.Count; i++) {
            if (allAssetBundleNames[i].Equals(abName) || allAssetBundleNames[i].StartsWith(abName + "@")) {
                return allAssetBundleNames[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves each name and keeps only the hits, in input order. An empty result is returned as
    /// null, not as an empty list.
    /// </summary>
    public List<string> GetABFullNames(string[] abNames) {
        if (abNames == null || abNames.Length <= 0 || allAssetBundleNames.Count <= 0) {
            return null;
        }
        string curFullABName = null;
        List<string> tmpList = new List<string>(16);
        for (int i = 0, len = abNames.Length; i < len; i++ ) {
            curFullABName = GetABFullName (abNames [i]);
            if (!string.IsNullOrEmpty (curFullABName)) {
                tmpList.Add (curFullABName);
            }
        }
        if (tmpList.Count > 0) {
            return tmpList;
        }
        return null;
    }

    /// <summary>
    /// Records the cancel first. If the group already exists, the group is stopped and both names
    /// are cleared. Otherwise the name stays pending, so the next manifest callback in
    /// LoadABByNamesAsync can abort the matching start.
    /// </summary>
    public void ForceStopDownloading(string abGroupName) {
        //重点:记录cancel的abGroupName,如果cancel和start的abgrouname一样,则启动,反之不启动
        lastDownloadingCancelGroupName = abGroupName;
        AssetBundleGroup curGroup = null;
        if (downloadABGroupCache.ContainsKey (abGroupName)) {
            lastDownloadingStartGroupName = null;
            lastDownloadingCancelGroupName = null;
            curGroup = downloadABGroupCache [abGroupName];
            if (curGroup != null) {
                curGroup.ForceStopDownloading ();
            }
        }
    }

    /// <summary>
    /// 检测单个AB是否有旧版本
    /// </summary>
    /// <param name="abName">Ab name.</param>
    public bool CheckHasOldFile(string abName) {
        if (!string.IsNullOrEmpty(abName)) {
            // A short name is resolved first. A full name containing '@' is used as is.
            if(!abName.Contains("@")) {
                abName = GetABFullName(abName);
            }

            try {
                DirectoryInfo direction = new DirectoryInfo(abSavePath);
                if(direction != null && direction.Exists) {
                    bool tmpResult = false;
                    FileInfo curFile = null;
                    FileInfo[] files = direction.GetFiles();
                    // Only the part before '@' is compared, so any saved file of that bundle
                    // counts, the current version included.
                    string[] tmps = abName.Split ('@');
                    if (files != null && tmps.Length > 1 && !string.IsNullOrEmpty(tmps[0])) {
                        string tmpStr = tmps[0];
                        for (int i = 0, len = files.Length; i < len; i++) {
                            curFile = files[i];
                            if (curFile != null && curFile.Name.StartsWith (tmpStr + "@")) {
                                tmpResult = true;
                                break;
                            }
                        }
                    }
                    curFile = null;
                    files = null;
                    return tmpResult;
                } else {
                    Debug.LogError("CheckHasOldFile ERROR:::" + abSavePath + " not exists");
                }
                direction = null;
            }
            catch (Exception exc) {
                Debug.LogError("CheckHasOldFile ERROR:::" + abName + "\n" + exc.StackTrace + "\n" + exc.Message);
            }
        }
        // False also covers a missing save folder and a name that can't be resolved.
        return false;
    }

    /// <summary>
    /// 检测多个AB是否有旧版本
    /// </summary>
    /// <param name="abNames">Ab names.</param>
    public bool[] CheckHasOldFiles(string[] abNames) {
        // Resolves short names in place, so the caller's array holds full names afterwards.
        // Entries that can't be resolved become null.
        if (abNames != null && abNames.Length > 0) {
            for (int j = 0, tmpLen = abNames.Length; j < tmpLen; j++ ) {
                if (!string.IsNullOrEmpty(abNames[j])) {
                    if(!abNames[j].Contains("@")) {
                        abNames[j] = GetABFullName(abNames[j]);
                    }
                }
            }

            try {
                DirectoryInfo direction = new DirectoryInfo(abSavePath);
                if (direction != null && direction.Exists) {
                    bool[] tmpResult = null;
                    // One flag per input name, in the same order. Null entries and names without
                    // '@' stay false.
                    tmpResult = new bool[abNames.Length];

                    FileInfo curFile = null;
                    FileInfo[] files = direction.GetFiles();
                    string[] tmps = null;
                    if (files != null) {
                        string tmpStr = null;
                        string curName = null;
                        for (int i = 0, len = abNames.Length; i < len; i++ ) {
                            tmpResult[i] = false;
                            curName = abNames[i];
                            if (!string.IsNullOrEmpty(curName)) {
                                tmps = curName.Split ('@');
                                if (tmps != null && tmps.Length > 1) {
                                    if (!string.IsNullOrEmpty (tmpStr = tmps [0])) {
                                        for (int j = 0, tmpLen = files.Length; j < tmpLen; j++ ) {
                                            curFile = files [j];
                                            if (curFile != null && curFile.Name.StartsWith(tmpStr + "@")) {
                                                tmpResult [i] = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    curFile = null;
                    files = null;

                    return tmpResult;
                } else {
                    Debug.LogError("CheckHasOldFiles ERROR:::" + abSavePath + " not exists");
                }
                direction = null;
            } catch (Exception exc) {
                Debug.LogError("CheckHasOldFiles ERROR:::\n" + exc.StackTrace + "\n" + exc.Message);
            }
        }
        // Null is returned for a null or empty input, a missing save folder, or an exception.
        return null;
    }

    /// <summary>
    /// 删除旧的ab包
    /// </summary>
    /// <param name="abName">Ab name.</param>
    public void DeleteOldAB(string abName) {
        // Needs a full name with '@'. A short name does nothing.
        if(!string.IsNullOrEmpty(abName) && abName.Contains("@")) {
            try {
                DirectoryInfo direction = new DirectoryInfo(abSavePath);
                if(direction != null && direction.Exists) {
                    FileInfo curFile = null;
                    FileInfo[] files = direction.GetFiles();
                    string[] tmps = abName.Split ('@');
                    if (files != null && tmps.Length > 1 && !string.IsNullOrEmpty(tmps[0])) {
                        string tmpStr = tmps[0];
                        for (int i = 0, len = files.Length; i < len; i++) {
                            curFile = files[i];
                            // Deletes every saved file that shares the prefix before '@',
                            // including a file for the current version if one is present.
                            if (curFile != null && curFile.Name.StartsWith (tmpStr + "@")) {
                                curFile.Delete ();
                                ULog.LogError("Deleted Old AB:::" + curFile.Name);
                            }
                        }
                    }
                }else{
                    Debug.LogError("DeleteOldAB ERROR:::" + abSavePath + " not exists");
                }
            }
            catch (Exception exc) {
                Debug.LogError("DeleteOldAB ERROR:::" + abName + "\n" + exc.StackTrace + "\n" + exc.Message);
            }
        }
    }
    
	#endregion

}
