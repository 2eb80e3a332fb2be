/// <summary>
/// AssetBundle download helper.
/// </summary>

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Handles one AssetBundle name. It either loads the bundle from a shipped or saved file, or
/// downloads it and then optionally loads it. It registers itself in the tool's shared caches so
/// that overlapping requests for the same name do the work once.
/// </summary>
public class AssetBundleDownloadHelper
{
	private AssetBundleTool abTool = AssetBundleTool.Instance;
	/// <summary>
	/// Shared by every helper: the number of file loads in flight. LoadABByNameAsync waits while it
	/// is above 2 and then increments it, so at most three local loads run at once on the
	/// main-thread coroutine loop.
	/// </summary>
	private static int curLoadingLocalABCount;
	
	public AssetBundle ab;

	/// <summary>
	/// Polled by AssetBundleGroup. DownloadFailed resets it to None, so Downloaded means the work
	/// finished without a recorded failure.
	/// </summary>
	public ABDownloadState abDownloadState = ABDownloadState.None;
	public CheckABSizeState abSizeCheckedState = CheckABSizeState.None;
	
	/// <summary>
	/// Filled by GetABSizeByNameAsync. It stays 0 for shipped or saved files and for failed size
	/// queries.
	/// </summary>
	public int abSize;
	public bool autoLoaded;

	/// <summary>
	/// Set only by ForceStopDownloading. It is checked only on the network path, once before
	/// sending and then once per frame while the request runs.
	/// </summary>
	private bool downloadingCancel = false;
	
	/// <summary>
	/// Writes to a ".tt" name first and then moves it to the final name, so the final path only
	/// exists once all bytes are written. Errors are logged and swallowed, so the caller still
	/// treats the download as successful.
	/// </summary>
	private void SaveABFile(string abName, byte[] bytes)
	{
		try
		{
			abTool.DeleteOldAB(abName);
			string dirPath = abTool.abSavePath;
			if (!System.IO.Directory.Exists(dirPath))
				System.IO.Directory.CreateDirectory(dirPath);
			// abSavePath is concatenated directly with the name, so it must end with a path
			// separator.
			System.IO.File.WriteAllBytes(dirPath + abName + ".tt", bytes);
			System.IO.File.Move(dirPath + abName + ".tt", dirPath + abName);
			ULog.LogInfo("AB File Saved:::" + abName);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("Save AB File Error:::abName, " + abName + "\n" + e.StackTrace + "\n" + e.Message);
		}
	}

	/// <summary>
	/// Coroutine that does work only for the first caller of a name; later calls with a name
	/// already in downloadHandlerCache just yield once. There are three paths: a network download
	/// when the file is neither shipped nor saved, a file load when autoLoad is set, or marking the
	/// bundle Downloaded without loading it. downloadingAction receives byte deltas. completeAction
	/// runs after each path, including failures, but not after a cancel.
	/// </summary>
	public IEnumerator LoadABByNameAsync(string abName, Action completeAction, Action<int> downloadingAction, AssetBundleGroup abGroup, bool autoLoad, int timeoutSecond)
	{
		lock (abTool.downloadHandlerCache)
		{
			// Recorded before the cache check, so AssetBundleGroup.LoadAB can find entries that
			// were marked Downloaded without a loaded bundle.
			autoLoaded = autoLoad;
			if (!abTool.downloadHandlerCache.ContainsKey(abName))
			{
				// Registering before the first yield makes a coroutine started later for the same
				// name see the entry and skip.
				abTool.downloadHandlerCache.Add(abName, this);
				abDownloadState = ABDownloadState.None;

				UnityWebRequest uwr = null;
				AsyncOperation ao = null;
				AssetBundleCreateRequest abcr = null;

				string remoteFilePath = abTool.abRemotePath + "Android@" + abTool.CurABVersion + "/" + abName;
				string localFilePath = abTool.abLocalPath + abName;
				string savedFilePath = abTool.abSavePath + abName;
				bool fileIsLocal = false;
				bool fileIsSaved = false;
				// Names containing "streaming", or equal to LocalAbName, are read from
				// abLocalPath, and the saved-file check is skipped for them.
				if (abName.Contains("streaming")  ||  abName.Equals(XGlobal.instance.LocalAbName))
				{
					fileIsLocal = true;
				}
				else
				{
					fileIsSaved = System.IO.File.Exists(savedFilePath);
				}
				ULog.LogInfo("startload:::" + abName + ", localPath:::" + localFilePath + ", isLocal:::" + fileIsLocal + ", savedPath:::" + savedFilePath + ", isSaved:::" + fileIsSaved);
				
				if (!fileIsLocal && !fileIsSaved)
				{
					lock (abTool.webRequestCache)
					{
						// A cached request is replaced only if it is null or finished with an
						// error or a non-200 code. A running or successful request sets uwr to
						// null, so this helper does no network work and only signals completion.
						if (abTool.webRequestCache.ContainsKey(abName))
						{
							uwr = abTool.webRequestCache[abName];
							if (uwr == null || (uwr.isDone && (uwr.isError || uwr.responseCode != 200)))
							{
								// Removing the entry first keeps the Add below from throwing on a
								// duplicate key.
								abTool.webRequestCache.Remove(abName);
								uwr = UnityWebRequest.Get(remoteFilePath);
							}
							else
							{
								uwr = null;
							}
						}
						else
						{
							uwr = UnityWebRequest.Get(remoteFilePath);
						}
						
						if (uwr != null)
							abTool.webRequestCache.Add(abName, uwr);
						abDownloadState = ABDownloadState.Downloading;
					}
					ULog.LogInfo("Downloading AB Remote Path::: " + remoteFilePath + ":::At Time:::" + Time.realtimeSinceStartup);
				}
				else if (autoLoad)
				{
					abDownloadState = ABDownloadState.Downloading;

					// A negative count is reset to 0 before the throttle check.
					if(curLoadingLocalABCount < 0){
						curLoadingLocalABCount = 0;
					}
					
					while (curLoadingLocalABCount > 2)
					{
						yield return null;
					}
					
					curLoadingLocalABCount++;
					
					// C# forbids yield inside a try that has a catch, so only the start of the
					// load is guarded. On an exception the slot is released and the failure is
					// recorded.
					try
					{
						if (fileIsLocal)
						{
							abcr = AssetBundle.LoadFromFileAsync(localFilePath);	
						}
						else
						{
							abcr = AssetBundle.LoadFromFileAsync(savedFilePath);
						}
					}
					catch (Exception e)
					{
						curLoadingLocalABCount--;
						DownloadFailed(abName, abGroup);
						ABLoadFailedDotting(abName);

						UnityEngine.Debug.LogError("AssetBundle.LoadFromFileAsync ERROR:::abName, " + abName + "\n" + e.StackTrace + "\n" + e.Message);
					}
					
					if (abcr != null)
					{
						while (!abcr.isDone)
						{
							yield return null;
						}
						
						// The state is set to Downloaded even when the bundle is null;
						// DownloadFailed then puts it back to None and drops the cache entry.
						curLoadingLocalABCount--;
						abDownloadState = ABDownloadState.Downloaded;
						ab = abcr.assetBundle;
						ULog.LogInfo("LoadFromFileAsync:::" + abName + ":::At Time:::" + Time.realtimeSinceStartup);
						
						if (ab == null)
						{
							DownloadFailed(abName, abGroup);
							ABLoadFailedDotting(abName);
						}
						else
						{
							ABLoadSuccessDotting(abName);
						}
					}
					else
					{
						curLoadingLocalABCount--;
						
						DownloadFailed(abName, abGroup);
						UnityEngine.Debug.LogError("Local File, BUT AssetBundleCreateRequest is NULL!!!abName, " + abName);
						ABLoadFailedDotting(abName);
					}
				}
				else
				{
					// The file exists and autoLoad is false, so nothing is loaded and ab stays
					// null.
					abDownloadState = ABDownloadState.Downloaded;
				}
				
				if (uwr != null)
				{
					if (EvvaraHttpHelper.totalRequestCount < 0)
					{
						EvvaraHttpHelper.totalRequestCount = 0;
					}
					// Throttle shared with EvvaraHttpHelper: waiting while the count is above 1
					// and then incrementing allows at most two requests at once.
					while (EvvaraHttpHelper.totalRequestCount > 1)
					{
						yield return null;
					}
					
					EvvaraHttpHelper.totalRequestCount++;

					// The request was added to webRequestCache above, so DownloadFailed, reached
					// through the cancel check, gives back the slot just taken.
					if (checkDownloadingCancel(abName, abGroup))
					{
						uwr.Dispose();
						yield break;
					}
					
					uwr.timeout = timeoutSecond;
					Dictionary<string, string> headerDics = null;
					ao = uwr.Send();
					if (ao != null)
					{
						int lastBytes = 0;
						int curBytes = 0;
						while (!ao.isDone)
						{
							// Headers are fetched again each frame until a value is returned. If
							// the request finishes before the first loop pass, headerDics stays
							// null and the length check below is skipped.
							if (headerDics == null)
							{
								headerDics = uwr.GetResponseHeaders();
							}
							if (downloadingAction != null)
							{
								// Reports only the growth since the last frame. For example, 1000
								// then 2500 downloaded bytes report 1000 and then 1500.
								curBytes = (int)uwr.downloadedBytes;
								downloadingAction(curBytes - lastBytes);
								lastBytes = curBytes;
							}
							
							if (checkDownloadingCancel(abName, abGroup))
							{
								uwr.Dispose();
								yield break;
							}
							yield return null;
						}

						if (downloadingAction != null)
						{
							downloadingAction((int)uwr.downloadedBytes - lastBytes);
						}
						
						// -1 means the length is unknown, and the size match is not required.
						int dataLength = -1;
						if (headerDics != null && headerDics.ContainsKey("Content-Length"))
						{
							string lengthStr = headerDics["Content-Length"];
							if (!string.IsNullOrEmpty(lengthStr))
								dataLength = int.Parse(lengthStr);
						}

						// For example, a Content-Length of 5000 with 4800 bytes received fails
						// here even with code 200.
						if (uwr.downloadedBytes > 0  &&
						    !uwr.isError  &&  uwr.responseCode == 200 &&
						    (dataLength < 0  ||  uwr.downloadedBytes == (ulong)dataLength))
						{
							ABDownloadSuccessDotting(abName);
							if (autoLoad)
							{
								try
								{
									abcr = AssetBundle.LoadFromMemoryAsync(uwr.downloadHandler.data);
								}
								catch (Exception e)
								{
									UnityEngine.Debug.LogError("AssetBundle.LoadFromMemoryAsync ERROR:::abName, " + abName + "\n" + e.StackTrace + "\n" + e.Message);
									DownloadFailed(abName, abGroup);
									ABLoadFailedDotting(abName);
								}

								if (abcr != null)
								{
									while (!abcr.isDone)
									{
										yield return null;
									}
									
									ab = abcr.assetBundle;
									ULog.LogInfo("AB Download Complete:::" + abName + ":::At Time:::" + Time.realtimeSinceStartup);
									
									// The slot is released before saving, while the failure paths
									// release it through DownloadFailed.
									EvvaraHttpHelper.totalRequestCount--;
									
									// The bytes are saved even if the bundle below turns out null.
									// DownloadFailed then calls DeleteOldAB for that name.
									SaveABFile(abName, uwr.downloadHandler.data);
											
									// Removing the request before any later DownloadFailed keeps
									// that call from decrementing the request count a second time.
									abTool.webRequestCache.Remove(abName);
									abDownloadState = ABDownloadState.Downloaded;
										
									if (ab == null)
									{
										DownloadFailed(abName, abGroup);
										ABLoadFailedDotting(abName);
									}
									else
									{
										ABLoadSuccessDotting(abName);
									}
								}
								else
								{
									UnityEngine.Debug.LogError("Download OK, BUT AssetBundleCreateRequest is NULL!!!abName, " + abName);
									DownloadFailed(abName, abGroup);
									ABLoadFailedDotting(abName);
								}
							}
							else
							{
								ULog.LogInfo("autoLoad:::false:::AB Download Complete:::" + abName + ":::At Time:::" + Time.realtimeSinceStartup);
											
								EvvaraHttpHelper.totalRequestCount--;
								
								SaveABFile(abName, uwr.downloadHandler.data);

								abTool.webRequestCache.Remove(abName);
								abDownloadState = ABDownloadState.Downloaded;
							}
						}
						else
						{
							UnityEngine.Debug.LogError("AB Download Fail:::" + abName + ", uwr.error: " + uwr.isError + ", uwr.responseCode: " + uwr.responseCode + ":::At Time:::" + Time.realtimeSinceStartup);
							// The request is still in webRequestCache here, so DownloadFailed also
							// gives back the request slot.
							DownloadFailed(abName, abGroup);
							
							ABDownLoadFailedDotting(abName);
						}
					}
					else
					{
						UnityEngine.Debug.LogError("AB Download Fail:::" + abName + ", AsyncOperation is null:::At Time:::" + Time.realtimeSinceStartup);
						DownloadFailed(abName, abGroup);

						ABDownLoadFailedDotting(abName);
					}
					uwr.Dispose();
				}

				if (completeAction != null)
					completeAction();

				uwr = null;
				ao = null;
				
				yield return null;
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Coroutine that queries the size of one bundle at most once while its entry stays in
	/// abSizeHandlerCache. Shipped or saved files count as CheckSuccess with size 0, so only files
	/// that still need downloading add to a group total. The coroutine does not wait for the
	/// network reply; the state stays Checking until the callback runs.
	/// </summary>
	public IEnumerator GetABSizeByNameAsync(string abName, System.Action<int> completeAction, AssetBundleGroup abGroup, int timeoutSecond)
	{
		lock (abTool.abSizeHandlerCache)
		{
			if (!abTool.abSizeHandlerCache.ContainsKey(abName))
			{
				abTool.abSizeHandlerCache.Add(abName, this);
				
				string remoteFilePath = abTool.abRemotePath + "Android@" + abTool.CurABVersion + "/" + abName;
				string localFilePath = abTool.abLocalPath + abName;
				string savedFilePath = abTool.abSavePath + abName;
				bool fileIsLocal = false;
				bool fileIsSaved = false;
				if (abName.Contains("streaming")  ||  abName.Equals(XGlobal.instance.LocalAbName))
				{
					fileIsLocal = true;
				}
				else
				{
					fileIsSaved = System.IO.File.Exists(savedFilePath);
				}
				
				abSize = 0;
				if (!fileIsLocal && !fileIsSaved)
				{
					abSizeCheckedState = CheckABSizeState.Checking;
					
					// At most two size queries run at once. The callback below frees the slot.
					while (abTool.curCheckingSizeCount > 1)
					{
						yield return null;
					}

					abTool.curCheckingSizeCount++;
					
					EvvaraCloud.Instance.RequestCDNFileSizeAES((string data)=>{
						abTool.curCheckingSizeCount--;
						if (!string.IsNullOrEmpty(data) && data.Contains("status"))
						{
							object result = RiseJson.Deserialize(data);
							if (result != null)
							{
								Dictionary<string, object> resultDic = (Dictionary<string, object>)result;
								if ((long)resultDic["status"] == 1)
								{
									// If TryParse fails, abSize becomes 0, but the state is still
									// CheckSuccess.
									if (!int.TryParse(resultDic["data"].ToString(), out abSize))
									{
										UnityEngine.Debug.LogError("<<<<<<<<<<<<<<int.TryParse abSize FAILED>>>>>>>>>>>>>abName, " + abName);
									}
									abSizeCheckedState = CheckABSizeState.CheckSuccess;
								}
								else
								{
									abSizeCheckedState = CheckABSizeState.CheckFailed;
								}
							}
							else
							{
								abSizeCheckedState = CheckABSizeState.CheckFailed;
							}
						}
						else
						{
							abSizeCheckedState = CheckABSizeState.CheckFailed;
						}
						
						if (completeAction != null)
							completeAction(abSize);
					}, remoteFilePath, timeoutSecond);
				} else
				{
					abSizeCheckedState = CheckABSizeState.CheckSuccess;
					if (completeAction != null)
						completeAction(abSize);
				}

				yield return null;
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Releases the request slot if one is held, drops the cached request and this helper's cache
	/// entry so a later call for the name starts over, deletes the file through DeleteOldAB, and
	/// flags the group as failed.
	/// </summary>
	private void DownloadFailed(string abName, AssetBundleGroup abGroup)
	{
		//only a sent request counts, and it stays in webRequestCache until it ends
		if (abTool.webRequestCache.ContainsKey(abName))
			EvvaraHttpHelper.totalRequestCount--;
		if (EvvaraHttpHelper.totalRequestCount < 0)
		{
			EvvaraHttpHelper.totalRequestCount = 0;
		}
		
		abTool.webRequestCache.Remove(abName);
			
		abDownloadState = ABDownloadState.None;
		abTool.downloadHandlerCache.Remove(abName);
		
		abTool.DeleteOldAB(abName);

		if (abGroup != null)
		{
			abGroup.downFailed = true;
			UnityEngine.Debug.LogError("Set downFailed:::true:::abName, " + abName);
		}
	}

	/// <summary>
	/// Reports the failure as a side effect when cancelled, so callers only need to dispose and
	/// stop.
	/// </summary>
	private bool checkDownloadingCancel(string abName, AssetBundleGroup abGroup)
	{
		if (downloadingCancel)
		{
			DownloadFailed(abName, abGroup);
		}
		return (downloadingCancel);
	}

	/// <summary>
	/// Takes effect only at the next check on the network path; a file load already started runs to
	/// the end.
	/// </summary>
	public void ForceStopDownloading()
	{
		downloadingCancel = true;
	}

	/// <summary>
	/// Success events are sent once per name, gated by the LocalDB flag. Failure events below are
	/// sent every time. '@' becomes '_' before the name is stored and sent.
	/// </summary>
	public void ABDownloadSuccessDotting(string abName)
	{
		if (!LocalDB.getABDownLoadDottingState(abName))
		{
			abName = abName.Replace('@', '_');

			LocalDB.updateABDownLoadDottingState(abName, true);

			XGlobal.TrackEvent_Ivy("DownloadAB", abName, "DownloadSuccessful");
		}
	}
	
	public void ABLoadSuccessDotting(string abName)
	{
		if (!LocalDB.getABLoadDottingState(abName))
		{
			abName = abName.Replace('@', '_');

			LocalDB.updateABLoadDottingState(abName, true);
			
			XGlobal.TrackEvent_Ivy("DownloadAB", abName, "LoadingSuccessful");
		}
	}
	
	public void ABDownLoadFailedDotting(string abName)
	{
		abName = abName.Replace('@', '_');

		XGlobal.TrackEvent_Ivy("DownloadAB", abName, "DownloadFailed");
	}
	
	public void ABLoadFailedDotting(string abName)
	{
		abName = abName.Replace('@', '_');

		XGlobal.TrackEvent_Ivy("DownloadAB", abName, "LoadingFailed");
	}
}
