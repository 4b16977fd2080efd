using Syvelix.BravaVo;
using System.Collections;
using UnityEngine;

/// <summary>
/// Class that holds a strategy of loading json data of MainJsonData, VideoGroupData, VideoListData and AssetsListData.
/// </summary>
public abstract class AContentLoadStrategy
{
    /// <summary>
    /// Main thread controller used for nonblocking data load.
    /// </summary>
    protected MonoBehaviour _controller;

    /// <summary>
    /// Execute this strategy of Json data loading
    /// </summary>
    /// <param name="manager">Current running ContentDataManager that is in charge of Json data.</param>
    /// <returns>Returns an <b>IEnumerator</b> to be executed in a non blocking thread.</returns>
    public abstract IEnumerator Execute (ContentDataManager manager);

    /// <summary>
    /// Default constructor of ContentLoadStrategy saving current main thread controller.
    /// </summary>
    /// <param name="controller">Main thread controller.</param>
    public AContentLoadStrategy (MonoBehaviour controller)
    {
        _controller = controller;
    }
	
    /// <summary>
    /// Common method to load a JSON data-file from local or from external source. Already deserializes JSON.
    /// </summary>
    /// <param name="jsonLocalPath">Path where the JSON file is store locally.</param>
    /// <param name="jsonUrl">Url to the JSON file in the external source.</param>
    /// <param name="jsonData">Object of the deserialized JSON.</param>
    /// <param name="onResult">Called when this JSON is deserialized.</param>
    /// <param name="forceUpdate">Skip version check and force an update of the Json.</param>
    /// <param name="finishedByDownload">Called with whether the new JSON came from a download.</param>
    /// <typeparam name="T">The json object encoded to deserialize of type JsonData.</typeparam>
    protected IEnumerator LoadJson<T> (string jsonLocalPath, string jsonUrl, JsonData jsonData, System.Action<JsonData> onResult, bool forceUpdate = false, System.Action<bool> finishedByDownload = null) where T : JsonData, new()
    {
        // Loading is set first so VideoGroupLoadStrategy will not start a second load of the same
        // object.
        jsonData.State = ContentTreeInfo.ContentState.Loading;

        string localFilePath = JsonWebUrl2FileUrl(jsonUrl, jsonLocalPath);

        string jsonContent = string.Empty;
        string localBasePath = ContentTreeInfo.LocalBasePath;

        // File work runs off the main thread; the coroutine only waits for it.
        ThreadedTask createDirectoryAndReadFileTask = new ThreadedTask(() => {
            FileHelper.CreateDirectoryIfNotExists(localBasePath);
            // A freshly created directory cannot hold the file, so reading is skipped and a
            // download follows.
            if(!FileHelper.DirectoryExists(jsonLocalPath))
            {
                FileHelper.CreateDirectory(jsonLocalPath);
            }
            else if(FileHelper.FileExists(localFilePath) && !forceUpdate)
            {
                jsonContent = AssetRequestManager.Instance.ReadTextFile(localFilePath);
            }
        });
        yield return _controller.StartCoroutine(createDirectoryAndReadFileTask.WaitForComplete());

        bool isDownloaded = false;
        // Download happens when nothing was read locally or an update is forced.
        if (string.IsNullOrEmpty(jsonContent) || forceUpdate)
        {
            yield return _controller.StartCoroutine(AssetRequestManager.Instance.DownloadTextFile(jsonUrl, (json)=>{
                jsonContent = json;
                isDownloaded = true;
            }, ()=>{
                jsonData.State = ContentTreeInfo.ContentState.Error;
            }));
        }
        // Error here only comes from a failed download; the local-read path never sets it.
        if (jsonData.State != ContentTreeInfo.ContentState.Error)
        {
            ThreadedTask deserializeAndWriteTask = new ThreadedTask(() => {
                // Reset from Loading before parsing so any parse failure leaves a definite Error
                // state.
                jsonData.State = ContentTreeInfo.ContentState.Unavailable;
                if (!string.IsNullOrEmpty(jsonContent))
                {
                    JsonData jd = (JsonData)JsonUtils.Deserialize<T>(jsonContent);
                    if (jd != null)
                    {
                        // The parsed object replaces the passed one only if versions differ;
                        // otherwise the passed object is marked Available and returned.
                        if (string.IsNullOrEmpty(jsonData.Version) || !jsonData.Version.Equals(jd.Version))
                        {
                            jsonData = jd;
                            if (isDownloaded)
                            {
                                // Only downloaded content is written back, so local files are
                                // never rewritten with what was just read from them.
                                AssetRequestManager.Instance.WriteTextFile(localFilePath, jsonContent);
                                finishedByDownload.Fire(true);
                            }
                            else
                            {
                                finishedByDownload.Fire(false);
                            }
                        }
                        // State is set on the object passed to onResult, which may be the new one,
                        // not the caller's original.
                        jsonData.State = ContentTreeInfo.ContentState.Available;
                        onResult.Fire(jsonData);
                    }
                    else
                    {
                        jsonData.State = ContentTreeInfo.ContentState.Error;
                    }
                }
                else
                {
                    jsonData.State = ContentTreeInfo.ContentState.Error;
                }
            });
            yield return _controller.StartCoroutine(deserializeAndWriteTask.WaitForComplete());
        }
    }

    /// <summary>
    /// Throws if url has no "/"; LastIndexOf returns -1 and Substring fails.
    /// </summary>
    private string JsonWebUrl2FileUrl (string url, string baseLocalPath)
    {
        return baseLocalPath + url.Substring (url.LastIndexOf ("/"));
    }
}
