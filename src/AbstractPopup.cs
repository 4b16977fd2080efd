/*
 * Base lifecycle for popups. Open records the wrapper and the close callback, links the wrapper
 * back to this popup, then runs the subclass's Init coroutine. Close calls the callback first,
 * waits for the subclass's Exit coroutine, and only then destroys the wrapper's GameObject.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Abstract class for popup logic -- defines enumerators and a close function that must be used -- and can't be overrided
/// </summary>
public abstract class AbstractPopup : FeatureBase
{
    private Action<WindowWrapper> ClosePopup;
	protected WindowWrapper _wrapper;
	private bool _isClosing;

	public void Open(Action<WindowWrapper> closePopup, WindowWrapper wrapper)
	{
		GameObjectUtils.RemoveCloneFromName(gameObject);
		_wrapper = wrapper;
		_wrapper.Popup = this;
		ClosePopup = closePopup;
		StartCoroutine(Init());
	}

	public abstract IEnumerator Init();
	
	public void Close()
	{
		StartCoroutine(Destroy());
	}

	public virtual void CloseWithFade()
	{
		Close();
	}
	
	private IEnumerator Destroy()
	{
		if(ClosePopup != null)
		{
			ClosePopup(_wrapper);
		}
		
		yield return StartCoroutine(Exit());
		
		if(_wrapper != null)
		{
			Destroy(_wrapper.gameObject);
		}
	}
	
	public abstract IEnumerator Exit();

	protected void UpdateEscapeButton(Action OnClose = null)
	{
		// Acts only while enabled and not already closing. _isClosing is never cleared here, so a
		// popup reacts to Escape at most once.
		if (enabled && !_isClosing && Input.GetKeyUp(KeyCode.Escape))
		{
			_isClosing = true;

			if (OnClose != null)
				OnClose();
			else
				Close();
		}
	}
}
