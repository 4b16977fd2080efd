/*
 * Scene-persistent singleton that owns three throttled queues, for downloads, image downloads and
 * reads. It sets each queue up with itself as coroutine owner and pumps all three every frame.
 * Image loading checks local storage first; otherwise it queues a download to the local path and
 * then queues a read of that file. The text helpers read, write or download files and report
 * failure by logging.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public class AssetRequestManager : MonoBehaviour
{
    public static AssetRequestManager Instance { get; private set; }

    [SerializeField]
    private AssetQueue _downloadQueue;

    [SerializeField]
    private AssetQueue _imageDownloadQueue;

    [SerializeField]
    private AssetQueue _readQueue;

    private string Tag
    {
        get
        {
            return "[AssetRequestManager] ";
        }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);

        _downloadQueue.Setup(this);
        _imageDownloadQueue.Setup(this);
        _readQueue.Setup(this);
    }

    /// <summary>
    /// Each queue starts at most one pending request per call, so the three together start up to
    /// three per frame.
    /// </summary>
    private void Update()
    {
        _downloadQueue.Update();
        _imageDownloadQueue.Update();
        _readQueue.Update();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void AddReadRequest(AssetRequest item)
    {
        _readQueue.Add(item);
    }

    public void AddDownloadRequest(AssetRequest item)
    {
        _downloadQueue.Add(item);
    }

    public void AddImageDownloadRequest(AssetRequest item)
    {
        _imageDownloadQueue.Add(item);
    }

    /// <summary>
    /// Returns string.Empty on any read exception, so an empty file and a failed read look the same
    /// to callers.
    /// </summary>
    public string ReadTextFile(string localFilePath)
    {
        try
        {
            return File.ReadAllText(localFilePath, Encoding.UTF8);
        }
        catch (Exception e)
        {
            Debug.LogWarning(Tag + "Could not read the text file: " + localFilePath + "\n" + e);
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns false instead of throwing; the failure reason only reaches the log.
    /// </summary>
    public bool WriteTextFile(string localFilePath, string text)
    {

        try
        {
            File.WriteAllText(localFilePath, text, Encoding.UTF8);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning(Tag + "Could not write the text file: " + localFilePath + "\n" + e);
        }

        return false;
    }

    /// <summary>
    /// An error state fires OnFailure; otherwise the bytes go through DecompressJsonIfNeeded and
    /// the result goes to OnSuccess. A conversion exception is logged and ends the coroutine
    /// without firing either callback.
    /// </summary>
    public IEnumerator DownloadTextFile(string url, Action<string> OnSuccess, Action OnFailure = null)
    {
        HTTPDownloader downloader = new HTTPDownloader(url);
        yield return StartCoroutine(downloader.Download(null, 1f));

        if (downloader.DownloadState == HTTPDownloader.State.Error)
        {
            Debug.LogWarning(Tag + "Download error. Could not download: " + url);

            OnFailure.Fire();
        }
        else
        {
            try
            {
                string jsonString = Syvelix.BravaVo.IOUtils.DecompressJsonIfNeeded(downloader.Bytes);
                OnSuccess.Fire(jsonString);
            }
            catch (Exception e)
            {
                Debug.LogWarning(Tag + "Could not convert downloaded file to text: " + url + "\n" + e);
                yield break;
            }
        }
    }

    public void TryLoadOrDownloadImage(string localUrl, string remoteUrl, Action<Texture2D> OnSuccess = null, Action OnFailure = null)
    {
        if (File.Exists(localUrl))
        {
            StartCoroutine(LoadLocalImage(localUrl, OnSuccess, OnFailure));
        }
        else
        {
            StartCoroutine(DownloadAndLoadImage(localUrl, remoteUrl, OnSuccess, OnFailure));
        }
    }

    public IEnumerator DownloadAndLoadImage(string localUrl, string remoteUrl, Action<Texture2D> OnSuccess = null, Action OnFailure = null)
    {
        // No success callback is given to the download; success is read from the request state
        // below so the read step can follow.
        DownloadRequest downloadRequest = new DownloadRequest(localUrl, remoteUrl, null, OnFailure);

        AddImageDownloadRequest(downloadRequest);

        yield return StartCoroutine(downloadRequest.WaitForCompletion());

        // On a failed download nothing more happens here; OnFailure was handed to the download
        // request.
        if (downloadRequest.WasSuccessful())
        {
            yield return StartCoroutine(LoadLocalImage(localUrl, OnSuccess, OnFailure));
        }
    }

    public IEnumerator LoadLocalImage(string url, Action<Texture2D> OnSuccess = null, Action OnFailure = null)
    {
        ReadTextureRequest readTextureRequest = new ReadTextureRequest(url, OnSuccess, OnFailure);
        
        AddReadRequest(readTextureRequest);

        yield return StartCoroutine(readTextureRequest.WaitForCompletion());
    }
}
