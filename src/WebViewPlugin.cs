using UnityEngine;

public class WebViewPlugin : MonoBehaviour 
{

	/// <summary>
	/// Set only on Android in Start; every static entry point returns early on other platforms
	/// before touching it.
	/// </summary>
	private static AndroidJavaObject _plugin;
	private static Syvelix.BravaVo.ShowWebSubscriptionPopupAction _subscriptionAction;
	private static Syvelix.BravaVo.ShowOfferPopupAction _offerAction;
	/// <summary>
	/// Allows one web popup at a time. It is set before the native call and cleared by the instance
	/// callbacks below.
	/// </summary>
	private static bool _isLoaded = false;

	private void Start()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		using (AndroidJavaClass cls = new AndroidJavaClass("com.syvelix.bravavo.WebViewPlugin"))
		{
			_plugin = cls.CallStatic<AndroidJavaObject>("instance");
		}
		
		// Static state survives scene loads; this clears any popup left marked as open.
		_isLoaded = false;
	}

	// ======================================================================

	/// <summary>
	/// Tells the android platform to open the sponsored offer popup.
	/// </summary>
	public static void ShowSponsoredOfferPopup(Syvelix.BravaVo.ShowOfferPopupAction action, string url)
	{
		// Stored before the platform check, so it is kept even where nothing is shown.
		_offerAction = action;
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		if (!string.IsNullOrEmpty(url) && !_isLoaded)
		{
			_isLoaded = true;
			_plugin.Call("showSponsoredOfferPopup",  new object[] {url});
		}
		else
		{
			// Also reached when a popup is already open, not only for an empty url.
			Debug.LogWarning("[WebViewPlygin] | ShowSponsoredOfferPopup - url: " + url);
		}
	}


	/// <summary>
	/// Tells the android platform to open the subscription popup.
	/// </summary>
	/// <param name="action">Action.</param>
	public static void ShowSubscriptionPopup(Syvelix.BravaVo.ShowWebSubscriptionPopupAction action)
	{
		_subscriptionAction = action;
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		if (!_isLoaded)
		{
			_isLoaded = true;
			_plugin.Call("showSubscriptionPopup", new object[] {action.RemoteUrl, action.LocalUrl});
		}
	}
	
	// ======================================================================

	/// <summary>
	/// Shows the standard popup.
	/// </summary>
	public static void ShowStandardPopup(string url)
	{
		ShowPopup("showStandardPopup", url);
	}

	/// <summary>
	/// Shows the blog popup.
	/// </summary>
	public static void ShowBlogPopup(string url)
	{
		// Audio is halted even when ShowPopup opens nothing; OnClosePressed restores it.
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.SetHalt(true);
			AudioManager.Instance.DecreaseBackgroundVolumeWithFade(0.0f);
		}
		
		ShowPopup("showBlogPopup", url);
	}

	private static void ShowPopup(string methodName, string url)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		if (!_isLoaded)
		{
			_isLoaded = true;
			_plugin.Call(methodName, new object[] {url});
		}
	}

	public void OnOfferPressedByIndex(string index)
	{
		// This is the only callback that ignores calls off Android.
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		Debug.Log("[WebViewPlugin] OnOfferPressedByIndex: " + index);
		// Uses the action stored by ShowSubscriptionPopup.
		_subscriptionAction.ButtonPressed(index);
		_isLoaded = false;
	}

	/// <summary>
	/// Raised when the offer was succeeded.
	/// </summary>
	public void OnSponsoredOfferSuccess()
	{
		_offerAction.OnSuccess();
		_isLoaded = false;
	}

	/// <summary>
	/// Raised when confirm on first popup offer
	/// </summary>
	public void OnConfirmFirstPopupOffer()
	{
		_offerAction.OnConfirmFirstPopupOffer();
		_isLoaded = false;
	}

	/// <summary>
	/// Raised when close button is pressed.
	/// </summary>
	public void OnClosePressed()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.SetHalt(false);
			AudioManager.Instance.IncreaseBackgroundVolumeWithFade(1.0f);
		}
		_isLoaded = false;
	}
}
