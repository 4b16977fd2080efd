/*
 * Downloads one URL over HTTP on a background thread, either streaming the body to a temporary
 * file that is renamed to the target path when complete, or collecting it in memory as a byte
 * array. The public Download coroutine starts the worker thread and then polls the lock-guarded
 * state, progress and byte counters once per frame until the state leaves None. The worker Get
 * updates those counters while reading, computes a CRC-32 of the body, and finally sets Done or
 * Error along with the HTTP status code. Bytes and Crc are not lock-guarded and should be read
 * only once DownloadState is no longer None.
 */
using Syvelix.BravaVo;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using ICSharpCode.SharpZipLib.Checksum;
using UnityEngine;

public class HTTPDownloader
{
    /// <summary>
    /// None means not finished yet; Done and Error are final states set by Get or by the
    /// connectivity check.
    /// </summary>
    public enum State
    {
        None,
        Done,
        Error
    }

    public enum Error
    {
        None,
        NoInternet,
        Other
    }

    private const int BufferMaxSize = 262144;

    private const string TemporaryFileExtension = ".download";

    private Thread _thread;

    private string _url;

    private string _pathToSave;

    private bool _streamToFile;

    /// <summary>
    /// Serves as the read buffer during the transfer; in memory mode it is replaced by the full
    /// body at the end, and in file mode it is set to null once Get finishes.
    /// </summary>
    private byte[] _bytes;

    /// <summary>
    /// Milliseconds; applied to the request and, where the stream supports it, to reads from the
    /// response stream.
    /// </summary>
    private int _timeout = 20000;

    private int _bufferSize = 262144;

    /// <summary>
    /// Guards the public properties, which the worker thread writes while the coroutine reads them
    /// each frame.
    /// </summary>
    private object _lock = new object();

    private volatile State _downloadState;

    private volatile HttpStatusCode _httpStatusCode = HttpStatusCode.OK;

    private volatile float _progress;

    private volatile int _bytesRead;

    private volatile int _totalBytes;

    private long _crc;

    private volatile Error _downloadError;

    public byte[] Bytes
    {
        get
        {
            return _bytes;
        }
    }

    public State DownloadState
    {
        get
        {
            State downloadState;
            lock (_lock)
            {
                downloadState = _downloadState;
            }
            return downloadState;
        }
        set
        {
            lock (_lock)
            {
                _downloadState = value;
            }
        }
    }

    public HttpStatusCode DownloadHttpStatusCode
    {
        get
        {
            HttpStatusCode httpStatusCode;
            lock (_lock)
            {
                httpStatusCode = _httpStatusCode;
            }
            return httpStatusCode;
        }
        set
        {
            lock (_lock)
            {
                _httpStatusCode = value;
            }
        }
    }

    public float Progress
    {
        get
        {
            float progress;
            lock (_lock)
            {
                progress = _progress;
            }
            return progress;
        }
        set
        {
            lock (_lock)
            {
                _progress = value;
            }
        }
    }

    public int BytesRead
    {
        get
        {
            int bytesRead;
            lock (_lock)
            {
                bytesRead = _bytesRead;
            }
            return bytesRead;
        }
        set
        {
            lock (_lock)
            {
                _bytesRead = value;
            }
        }
    }

    public int TotalBytes
    {
        get
        {
            int totalBytes;
            lock (_lock)
            {
                totalBytes = _totalBytes;
            }
            return totalBytes;
        }
        set
        {
            lock (_lock)
            {
                _totalBytes = value;
            }
        }
    }

    public long Crc
    {
        get
        {
            return _crc;
        }
    }

    public Error DownloadError
    {
        get
        {
            Error downloadError;
            lock (_lock)
            {
                downloadError = _downloadError;
            }
            return downloadError;
        }
        set
        {
            lock (_lock)
            {
                _downloadError = value;
            }
        }
    }

    /// <summary>
    /// File mode: the body is written to pathToSave plus the .download extension, using a read
    /// buffer of bufferSize bytes.
    /// </summary>
    public HTTPDownloader(string url, string pathToSave, int bufferSize = 262144)
    {
        _url = url;
        _pathToSave = pathToSave;
        _bufferSize = bufferSize;
        _streamToFile = true;
    }

    /// <summary>
    /// Memory mode: the body ends up in Bytes, and the buffer keeps the 262144-byte default from
    /// the field initializer.
    /// </summary>
    public HTTPDownloader(string url)
    {
        _url = url;
        _pathToSave = string.Empty;
        _streamToFile = false;
    }

    /// <summary>
    /// Resets progress and state, then either fails at once with NoInternet, in which case no
    /// thread is started, or adds AcceptAllCertifications to the process-wide ServicePointManager
    /// callback and runs Get on a new thread.
    /// </summary>
    private void Download()
    {
        _progress = 0f;
        _downloadState = State.None;
        if (!Syvelix.BravaVo.PlatformUtils.IsConnected())
        {
            _downloadState = State.Error;
            _downloadError = Error.NoInternet;
        }
        else
        {
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback, new RemoteCertificateValidationCallback(AcceptAllCertifications));
            _thread = new Thread(Get);
            _thread.Start();
        }
    }

    /// <summary>
    /// Runs across frames: after starting the download it reports scaled progress, bytes read and
    /// total bytes once per frame while the state is None. With scale 0.5 and half the body read,
    /// the callback receives 0.25. The loop ends on Done or Error without a final callback, so the
    /// caller checks DownloadState afterwards.
    /// </summary>
    public IEnumerator Download(Action<float, int, int> progressionFeedback, float scale)
    {
        Download();
        while (DownloadState == State.None)
        {
            if (progressionFeedback != null)
            {
                progressionFeedback(Progress * scale, BytesRead, TotalBytes);
            }
            yield return null;
        }
    }

    private void SetProxy(HttpWebRequest request)
    {
    }

    private void SetHeaders(HttpWebRequest request)
    {
        request.Headers[HttpRequestHeader.CacheControl] = "no-cache";
        request.Headers[HttpRequestHeader.Accept] = "*";
    }

    /// <summary>
    /// Runs on the worker thread. For a 200 response it reads the body in buffer-sized chunks,
    /// updating the CRC, BytesRead and Progress, then closes the streams, stores the CRC and, in
    /// file mode, moves the temporary file onto the target path. Any other non-throwing status
    /// skips the body but still ends in Done, so callers should check DownloadHttpStatusCode.
    /// </summary>
    private void Get()
    {
        HttpWebResponse httpWebResponse = null;
        FileStream fileStream = null;
        MemoryStream memoryStream = null;
        Stream stream = null;
        // The body is written under this name so that a partial download never sits at the target
        // path.
        string temporaryPath = _pathToSave + TemporaryFileExtension;
        Crc32 crc = new Crc32();
        HttpWebRequest httpWebRequest = WebRequest.Create(_url) as HttpWebRequest;
        httpWebRequest.Timeout = _timeout;
        try
        {
            httpWebResponse = (httpWebRequest.GetResponse() as HttpWebResponse);
            Console.WriteLine("STATUS CODE: " + httpWebResponse.StatusCode);
            if (httpWebResponse.StatusCode == HttpStatusCode.OK)
            {
                stream = httpWebResponse.GetResponseStream();
                if (stream.CanTimeout) stream.ReadTimeout = _timeout;
                BytesRead = 0;
                long contentLength = httpWebResponse.ContentLength;
                // ContentLength is -1 when the server sends no length, so TotalBytes can be -1 and
                // Progress then stays at 0 until it is set to 1 at the end.
                TotalBytes = (int)contentLength;
                if (_streamToFile)
                {
                    fileStream = new FileStream(temporaryPath, FileMode.Create);
                    _bytes = new byte[_bufferSize];
                }
                else
                {
                    memoryStream = new MemoryStream();
                    _bytes = new byte[_bufferSize];
                }
                int count = 0;
                while ((count = stream.Read(_bytes, 0, _bytes.Length)) > 0)
                {
                    crc.Update(new ArraySegment<byte>(_bytes, 0, count));
                    BytesRead += count;
                    if (_streamToFile)
                    {
                        fileStream.Write(_bytes, 0, count);
                    }
                    else
                    {
                        memoryStream.Write(_bytes, 0, count);
                    }
                    if (contentLength > 0)
                    {
                        // Example: 131072 of 524288 bytes read gives Progress 0.25.
                        Progress = (float)BytesRead / (float)contentLength;
                    }
                }
                if (_streamToFile)
                {
                    fileStream.Flush();
                    fileStream.Close();
                }
                else
                {
                    memoryStream.Flush();
                    memoryStream.Close();
                    // ToArray still works after Close, so Bytes becomes exactly the received body.
                    _bytes = memoryStream.ToArray();
                }
                stream.Close();
                _crc = crc.Value;
                if (_streamToFile)
                {
                    // The rename happens only after the stream has been fully read and the file
                    // closed.
                    FileHelper.RenameFile(temporaryPath, _pathToSave);
                }
                Progress = 1f;
            }
            HttpStatusCode statusCode = httpWebResponse.StatusCode;
            httpWebResponse.Close();
            // The status and Done are set last, after every other result, because the coroutine
            // stops polling as soon as the state changes.
            DownloadHttpStatusCode = statusCode;
            DownloadState = State.Done;
        }
        catch (Exception ex)
        {
            Debug.LogWarning("HTTP GET ERROR: " + ex.ToString() + "\nUrl: " + _url + "\nPath: " + _pathToSave);
            // HttpWebRequest throws a WebException for error statuses such as 404; its Response
            // carries the status code, which is kept for the caller.
            WebException webException = ex as WebException;
            if (webException != null)
            {
                HttpWebResponse errorResponse = webException.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    DownloadHttpStatusCode = errorResponse.StatusCode;
                }
            }
            if (fileStream != null)
            {
                fileStream.Close();
            }
            if (memoryStream != null)
            {
                memoryStream.Close();
            }
            if (stream != null)
            {
                stream.Close();
            }
            if (httpWebResponse != null)
            {
                httpWebResponse.Close();
            }
            // Deletes the partial temporary file and leaves the target path untouched.
            if (_streamToFile)
            {
                FileHelper.DeleteFile(temporaryPath);
            }
            DownloadState = State.Error;
            DownloadError = Error.Other;
        }
        // In file mode the buffer is dropped on both the success and error paths, so Bytes is null
        // afterwards.
        if (_streamToFile)
        {
            _bytes = null;
        }
    }

    /// <summary>
    /// Returns true only when no SSL policy error is reported; otherwise it logs the error and the
    /// connection is refused.
    /// </summary>
    public bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            Debug.LogWarning("AcceptAllCertifications: " + sslPolicyErrors);
            return false;
        }
        return true;
    }
}
