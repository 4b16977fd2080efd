/*
 * Promotion row that appears only while ScenarioManager reports the Orlando promotion; a tap logs
 * a feature hit, closes settings and opens an external URL.
 */
using UnityEngine;

public class ListItemOrlandoPromotion : SettingsItem
{
	private const string name = "OrlandoPromotion";
	public SettingsScreenListButton _button;
	public SettingsScreenBackButton _settingsBackButton;

	#region Unity methods

	private void Awake ()
	{
		_button = _button.GetComponent<SettingsScreenListButton>();
		_button.TouchNotification = TouchNotificationHandler;
	}

	private void OnDestroy ()
	{
	}
	#endregion

	#region Public methods

	public void TouchNotificationHandler ()
	{
		LogFeatureHit(name, FeatureBase.ContextState.Settings);
		_settingsBackButton.TouchNotification();
        Application.OpenURL("https://promotion.example");
	}

    /// <summary>
    /// Returns false while ScenarioManager.Instance is null, so the row stays hidden until
    /// scenarios exist.
    /// </summary>
    public override bool ShouldAppear()
    {
        if (ScenarioManager.Instance != null && ScenarioManager.Instance.IsOrlandoPromotion())
        {
            return true;
        }

        return false;
    }
	#endregion
}
