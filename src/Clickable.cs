/*
 * Keeps a combined list of handlers that OnClick runs; if none have been added, Fire makes the
 * click do nothing.
 */
using System;

using UnityEngine;

public class Clickable : MonoBehaviour
{
    private Action methodToCallOnClick;

    public void AddMethodToCallOnClick(Action callOnClick)
    {
        methodToCallOnClick += callOnClick;
    }

    public void RemoveMethodToCallOnClick(Action callOnClick)
    {
        methodToCallOnClick -= callOnClick;
    }

    public void OnClick()
    {
        methodToCallOnClick.Fire();
    }
}
