/*
 * Base asset request tracking a Ready, Executing, Successful or Failed state that callers poll or
 * wait on.
 */
using System;
using System.Collections;
using UnityEngine;

public class AssetRequest
{
    public enum State
    {
        Ready,
        Executing,
        Successful,
        Failed,
    }

    public Action<AssetRequest> OnFinished;
    public Action OnFailure;

    protected string _localPath;

    public State CurrentState { get; protected set; }

    
    public AssetRequest()
    {
        CurrentState = State.Ready;
    }

    /// <summary>
    /// Waits one frame and changes no state, so WaitForCompletion returns only after something sets
    /// Successful or Failed.
    /// </summary>
    public virtual IEnumerator Execute()
    {
        yield return null;
    }

    public bool IsComplete()
    {
        return CurrentState == State.Successful || CurrentState == State.Failed;
    }

    public IEnumerator WaitForCompletion()
    {
        while (!IsComplete())
        {
            yield return null;
        }
    }

    public bool WasSuccessful()
    {
        return CurrentState == State.Successful;
    }    
}
