/*
 * Expands a list of AssetBundle names with their manifest dependencies and runs an
 * AssetBundleDownloadHelper per name, either to query sizes (GetABSize) or to download and load
 * them (LoadAB). Each entry point registers the group by name in a tool cache, so a repeat call
 * with the same group name does nothing. CheckGetABSizeComplete and CheckGroupDownloadProgress
 * poll the tool's per-name helper caches every third frame. Byte counts are pushed by the helpers
 * through ABDownloadingCallBack. ForceStopDownloading marks the group failed and passes the cancel
 * to each cached helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Networking;

public class AssetBundleGroup
{
	private AssetBundleTool abTool = AssetBundleTool.Instance;
	/// <summary>
	/// Requested names come first, each followed by its dependencies, with empty names and
	/// duplicates skipped.
	/// </summary>
	private List<string> dependencies = new List<string>(32);

	/// <summary>
	/// Set by a helper's DownloadFailed or by ForceStopDownloading. It ends
	/// CheckGroupDownloadProgress early.
	/// </summary>
	public bool downFailed;
	public CheckABSizeState allCheckedState;
	
	/// <summary>
	/// -1 means not counted yet, and GetGroupDownloadedCount computes it on first use.
	/// </summary>
	private int downloadedCount = -1;

	public bool autoLoaded;

	private float groupProgress;
	private string groupName;

	private int checkedTotalABSize;

	private int totalDownloadedABSize = 0;
	/// <summary>
	/// A negative time means no earlier sample, so the first GetDownloadingSpeed call returns 0.
	/// </summary>
	private float lastCheckSpeedTime = -1f;
	private int lastCheckSpeedDownloadSize = 0;

	private bool downloadingCancel = false;
	
	public void LoadAB(List<string> abNames, string abGroupName, bool autoLoad, int timeoutSecond)
	{
		lock (abTool.downloadABGroupCache)
		{
			groupName = abGroupName;
			autoLoaded = autoLoad;
			// Once cancelled, the group refuses new loads and only reports failure.
			if (downloadingCancel)
			{
				downFailed = true;
				return;
			}
			if (!abTool.downloadABGroupCache.ContainsKey(abGroupName))
			{
				abTool.downloadABGroupCache.Add(abGroupName, this);
				dependencies.Clear();
				string abStr = null;
				string[] ds = null;
				for (int i = 0, count = abNames.Count; i < count; i++)
				{
					abStr = abNames[i];
					if (!string.IsNullOrEmpty(abStr) && !dependencies.Contains(abStr))
						dependencies.Add(abStr);
					ds = abTool.mainManifest.GetAllDependencies(abStr);
					if (ds != null)
					{
						for (int j = 0, count2 = ds.Length; j < count2; j++)
						{
							abStr = ds[j];
							if (!string.IsNullOrEmpty(abStr) && !dependencies.Contains(abStr))
								dependencies.Add(abStr);
						}
					}
				}

				lock (abTool.downloadHandlerCache)
				{
					AssetBundleDownloadHelper abHelper = null;
					for (int i = 0, count = dependencies.Count; i < count; i++)
					{
						abStr = dependencies[i];
						if (abTool.downloadHandlerCache.ContainsKey(abStr))
						{
							abHelper = abTool.downloadHandlerCache[abStr];
							// A helper that ran with autoLoad false was marked Downloaded without
							// a bundle. It is dropped so a new helper really loads the bundle.
							// Helpers in any other state are reused.
							if (autoLoad && !abHelper.autoLoaded && abHelper.abDownloadState ==
							    ABDownloadState.Downloaded && abHelper.ab == null)
							{
								abTool.downloadHandlerCache.Remove(abStr);
							}
						}

						if (!abTool.downloadHandlerCache.ContainsKey(abStr))
						{
							// The new helper reports failures to this group and byte deltas to
							// ABDownloadingCallBack. It is given no completion callback.
							abTool.StartCoroutine(new AssetBundleDownloadHelper().LoadABByNameAsync(abStr, null, ABDownloadingCallBack, this, autoLoad, timeoutSecond));
						}
					}
				}
			}
		}
	}

	public void GetABSize(List<string> abNames, string abGroupName, bool forceCheck, int timeoutSecond)
	{
		lock (abTool.abSizeGroupCache)
		{
			groupName = abGroupName;
			if (!abTool.abSizeGroupCache.ContainsKey(abGroupName))
			{
				abTool.abSizeGroupCache.Add(abGroupName, this);
				dependencies.Clear();
				allCheckedState = CheckABSizeState.Checking;
				string abStr = null;
				string[] ds = null;
				for (int i = 0, count = abNames.Count; i < count; i++)
				{
					abStr = abNames[i];
					if (!string.IsNullOrEmpty(abStr) && !dependencies.Contains(abStr))
						dependencies.Add(abStr);
					ds = abTool.mainManifest.GetAllDependencies(abStr);
					if (ds != null)
					{
						for (int j = 0, count2 = ds.Length; j < count2; j++)
						{
							abStr = ds[j];
							if (!string.IsNullOrEmpty(abStr) && !dependencies.Contains(abStr))
								dependencies.Add(abStr);
						}
					}
				}

				lock (abTool.abSizeHandlerCache)
				{
					for (int i = 0, count = dependencies.Count; i < count; i++)
					{
						abStr = dependencies[i];
						if (abTool.abSizeHandlerCache.ContainsKey(abStr))
						{
							// Cached results are kept unless forceCheck is set or the earlier
							// query failed.
							if (forceCheck || abTool.abSizeHandlerCache[abStr].abSizeCheckedState ==
							    CheckABSizeState.CheckFailed)
							    abTool.abSizeHandlerCache.Remove(abStr);
						}
						
						if (!abTool.abSizeHandlerCache.ContainsKey(abStr))
							abTool.StartCoroutine(new AssetBundleDownloadHelper().GetABSizeByNameAsync(abStr, null, this, timeoutSecond));
					}
				}
			}
		}
	}

	/// <summary>
	/// Get total size of checked AssetBundles which in the list.
	/// </summary>
	public IEnumerator CheckGetABSizeComplete(Action<bool, int> completeAction)
	{
		// Returns false and 0 right away when GetABSize has not filled the list.
		if (dependencies == null || dependencies.Count < 1)
		{
			if (completeAction != null)
				completeAction(false, 0);
			yield break;
		}

		int totalSize = 0;
		bool allChecked = false;
		int checkedCount = 0;
		string abStr = null;
		int checkedSuccessCount = 0;
		AssetBundleDownloadHelper abSizeHandler = null;
		while (!allChecked)
		{
			yield return null;
			
			yield return null;
			
			yield return null;

			totalSize = 0;
			checkedCount = 0;
			checkedSuccessCount = 0;
			
			for (int i = 0; i < dependencies.Count; i++)
			{
				abStr = dependencies[i];
				if (abTool.abSizeHandlerCache.ContainsKey(abStr))
				{
					abSizeHandler = abTool.abSizeHandlerCache[dependencies[i]];
					if (abSizeHandler != null)
					{
						if (abSizeHandler.abSizeCheckedState == CheckABSizeState.CheckSuccess)
						{
							checkedCount++;
							checkedSuccessCount++;
							totalSize += abSizeHandler.abSize;
						}
						else if (abSizeHandler.abSizeCheckedState == CheckABSizeState.CheckFailed)
						{
							// Failed checks count as finished and add their abSize, which stays 0
							// on failure.
							checkedCount++;
							totalSize += abSizeHandler.abSize;
						}
					}
				}
			}

			// The loop ends only when every name has a cached helper in CheckSuccess or
			// CheckFailed. For example, sizes 100, 0 (shipped) and one failure give a total of 100
			// and CheckFailed.
			if (checkedCount >= dependencies.Count)
			{
				allChecked = true;
			}
		}

		checkedTotalABSize = totalSize;
		if (checkedSuccessCount >= dependencies.Count)
			allCheckedState = CheckABSizeState.CheckSuccess;
		else
			allCheckedState = CheckABSizeState.CheckFailed;
		
		if (completeAction != null)
			completeAction(allCheckedState == CheckABSizeState.CheckSuccess, checkedTotalABSize);
		
		yield return null;
	}

	/// <summary>
	/// Polls every third frame until all bundles are Downloaded or the group failed. The callback
	/// receives downFailed, so true means failure.
	/// </summary>
	public IEnumerator CheckGroupDownloadProgress(Action<bool> completeAction)
	{
		while (groupProgress < 1f)
		{
			yield return null;
			
			yield return null;
			
			yield return null;

			GetGroupDownloadProgress();
			if (downFailed)
				break;
		}
		
		if (completeAction != null)
			completeAction(downFailed);
		
		yield return null;
	}
	
	public float GetGroupDownloadProgress()
	{
		if (dependencies.Count < 1)
			return groupProgress = 1f;
		
		downloadedCount = CheckGroupDownloadedCount();
		// For example, 3 of 4 bundles Downloaded gives 0.75.
		groupProgress = 1f * downloadedCount / dependencies.Count;
		
		return groupProgress;
	}

	private int CheckGroupDownloadedCount()
	{
		int downloadedCount = 0;
		for (int i = 0; i < dependencies.Count; i++)
		{
			if (abTool.downloadHandlerCache.ContainsKey(dependencies[i]) && 
			    abTool.downloadHandlerCache[dependencies[i]].abDownloadState == ABDownloadState.Downloaded)
			    downloadedCount++;
		}
		
		return downloadedCount;
	}

	public int GetGroupDownloadedCount()//下载好的AB包数量
	{
		if (downloadedCount < 0)
			downloadedCount = CheckGroupDownloadedCount();
		return downloadedCount;
	}

	public int GetGroupTotalDownloadingCount()//AB包总数量
	{
		return dependencies.Count;
	}

	public int GetCheckedABTotalSize()//需下载/解压的AB包总大小
	{
		return checkedTotalABSize;
	}

	private void ABDownloadingCallBack(int downloadedDeltaSize)
	{
		totalDownloadedABSize += downloadedDeltaSize;
	}

	//已经下载/解压的AB包总大小
	public int GetTotalDownloadedSize()
	{
		return totalDownloadedABSize;
	}

	/// <summary>
	/// Bytes per second since the previous call. For example, 50000 new bytes in 0.5 s gives
	/// 100000. It returns 0 on the first call or when no new bytes came in.
	/// </summary>
	public float GetDownloadingSpeed()
	{
		float speed = 0f;
		float delta_time = UnityEngine.Time.realtimeSinceStartup - lastCheckSpeedTime;
		int delta_size = totalDownloadedABSize - lastCheckSpeedDownloadSize;
		if (lastCheckSpeedTime > 0 && delta_size > 0 && delta_time > 0)
		{
			speed = 1f* delta_size / delta_time;
		}

		lastCheckSpeedDownloadSize = totalDownloadedABSize;
		lastCheckSpeedTime = UnityEngine.Time.realtimeSinceStartup;

		return speed;
	}

	/// <summary>
	/// Also true for bundles marked Downloaded without being loaded, when autoLoad was false.
	/// </summary>
	public bool CheckABDownloaded(string abName)
	{
		var fullNaem = abTool.GetABFullName(abName);
		if (!string.IsNullOrEmpty(fullNaem))
		{
			return abTool.downloadHandlerCache.ContainsKey(fullNaem) &&
			       abTool.downloadHandlerCache[fullNaem].abDownloadState == ABDownloadState.Downloaded;
		} else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Cancels only helpers already in downloadHandlerCache. Later LoadAB calls are refused through
	/// downloadingCancel.
	/// </summary>
	public void ForceStopDownloading()
	{
		downloadingCancel = true;
		downFailed = true;
		AssetBundleDownloadHelper abHelper = null;
		string abStr = null;
		for (int i = 0, count = dependencies.Count; i < count; i++)
		{
			abStr = dependencies[i];
			if (abTool.downloadHandlerCache.ContainsKey(abStr))
			{
				abHelper = abTool.downloadHandlerCache[abStr];
				if (abHelper != null)
					abHelper.ForceStopDownloading();
			}
		}	
		
		ABDownloadCancelDotting(groupName);
	}
	
	public void ABDownloadCancelDotting(string abName)
	{
		abName = abName.Replace('@', '_');


		XGlobal.TrackEvent_Ivy("DownloadAB", abName, "DownloadCancel");
	}

}
