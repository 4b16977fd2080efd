/*
 * Throttles asset requests: Add parks them in a pending queue, and each Update starts at most one,
 * running its Execute coroutine on the owner, while fewer than the serialized limit are running.
 * Setup must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetQueue
{
    [SerializeField]
    private int _requestExecutionLimit = 0;

    private Queue<AssetRequest> _requests;
    private Queue<AssetRequest> _pendingRequests;
    private MonoBehaviour _owner;

    private string Tag
    {
        get
        {
            return "[AssetQueue] ";
        }
    }

    public void Setup(MonoBehaviour owner)
    {
        _owner = owner;
        _requests = new Queue<AssetRequest>();
        _pendingRequests = new Queue<AssetRequest>();
    }

    public void Add(AssetRequest request)
    {
        _pendingRequests.Enqueue(request);
    }

    public void Update()
    {
        if ((_pendingRequests.Count > 0) && (_requests.Count < _requestExecutionLimit))
        {
            AssetRequest assetRequest = _pendingRequests.Dequeue();
            _requests.Enqueue(assetRequest);

            assetRequest.OnFinished += OnFinished;

            _owner.StartCoroutine(assetRequest.Execute());
        }
    }

    /// <summary>
    /// Drops the oldest running entry, not the argument; only the running count matters to the
    /// limit.
    /// </summary>
    private void OnFinished(AssetRequest assetRequest)
    {
        _requests.Dequeue();
    }    
}
