/*
 * Android rate-app row: at Awake it stores the current Unity player activity, and each tap logs a
 * feature hit and calls the activity's Java method "rateApp".
 */
using UnityEngine;

public class ListItemQualification : SettingsItem, ILanguageChangeListener
{
	private const string name = "QualificationItem";
	public UILabel	 _title;
	public SettingsScreenListButton _button;

	private AndroidJavaObject _activityInstance = null;


	#region Language handling
	void ILanguageChangeListener.LanguageChanged ()
	{
		SetLocalizedTexts();
	}
	#endregion

	#region Unity methods

	private void Awake ()
	{
		if (LocationProvider.Instance != null)
		{
			SetLocalizedTexts();
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
		}
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;

		// The AndroidJavaClass wrapper is disposed at the end of this block; only the activity
		// reference survives in _activityInstance.
		using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			 _activityInstance =  playerClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	private void OnDestroy ()
	{
		if (LocationProvider.Instance != null)
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
	}
	#endregion

	#region Private methods

	private void SetLocalizedTexts ()
	{
		_title.text	= LocationProvider.Instance.GetString("SettingsMenuItemQualification");
	}
	#endregion

	#region Public methods

	public void TouchNotificationHandler ()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		// If no activity was obtained, the tap only logs the feature hit.
		if (_activityInstance != null)
		{
			Debug.Log("rateApp");
			_activityInstance.Call("rateApp");
		}
	}
	#endregion
}
