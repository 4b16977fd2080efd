/*
 * Loads an image file from local storage into a Texture2D as an asset request, running through the
 * AssetRequestManager coroutine runner. Execute marks the request Executing, then ReadTexture sets
 * Successful or Failed, fires the matching callback and finally fires OnFinished.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ReadTextureRequest : AssetRequest
{
    public System.Action<Texture2D> OnSuccess;

    private string Tag
    {
        get
        {
            return "[LoadTextureRequest] ";
        }
    }

    public Texture2D Texture { get; private set; }

    /// <summary>
    /// The callbacks are added to the delegates rather than replacing them, so handlers that are
    /// already attached stay in place.
    /// </summary>
    public ReadTextureRequest(string localPath, System.Action<Texture2D> onSuccess = null, System.Action onFailure = null)
    {
        _localPath = localPath;
        OnSuccess += onSuccess;
        OnFailure += onFailure;
    }

    /// <summary>
    /// Yields until ReadTexture has completed, so anything waiting on Execute sees the final state.
    /// </summary>
    public override IEnumerator Execute()
    {
        CurrentState = AssetRequest.State.Executing;
        yield return AssetRequestManager.Instance.StartCoroutine(ReadTexture(_localPath));
    }

    private IEnumerator ReadTexture(string localFilePath)
    {
        // A missing file sets the Failed state and fires OnFailure, then OnFinished.
        if (File.Exists(localFilePath))
        {
            using (WWW www = new WWW("file://" + localFilePath))
            {
                yield return www;
                try
                {
                    if (www.error == null)
                    {
                        // The 2x2 size is only a starting point; LoadImageIntoTexture resizes the
                        // texture to the decoded image.
                        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                        www.LoadImageIntoTexture(texture);
                        // Only a texture taller than one pixel counts as a loaded image; any other
                        // result is treated as a failure.
                        if (texture.height > 1)
                        {
                            texture.filterMode = FilterMode.Bilinear;
                            Texture = texture;
                            CurrentState = AssetRequest.State.Successful;
                            OnSuccess.Fire(texture);
                        }
                        else
                        {
                            CurrentState = AssetRequest.State.Failed;
                            OnFailure.Fire();
                        }
                    }
                    else
                    {
                        Debug.Log(Tag + "Error: Could not load " + localFilePath + ". " + www.error);
                        CurrentState = AssetRequest.State.Failed;
                        OnFailure.Fire();
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(Tag + "Error: Could not load " + localFilePath + ". " + ex.Message);
                    CurrentState = AssetRequest.State.Failed;
                    OnFailure.Fire();
                }
                // Runs after a success, a WWW error or a caught exception alike, so OnFinished
                // fires once for each request that finds its file.
                OnFinished.Fire(this);
            }
        }
        else
        {
            Debug.Log(Tag + "Error: Could not load " + localFilePath + ". File not found.");
            CurrentState = AssetRequest.State.Failed;
            OnFailure.Fire();
            OnFinished.Fire(this);
        }
    }

    /// <summary>
    /// Decodes encoded image bytes with LoadImage and returns null instead of throwing when
    /// decoding raises an exception.
    /// </summary>
    private Texture2D ConvertToTexture(byte[] bytes)
    {
        try
        {
            Texture2D texture2D = new Texture2D(2, 2);
            texture2D.LoadImage(bytes);
            texture2D.filterMode = FilterMode.Bilinear;
            return texture2D;
        }
        catch (Exception ex)
        {
            Debug.LogWarning(Tag + "Cant convert bytes to array: " + ex.ToString());
            return null;
        }
    }
}
