/*
 * Account row that leads to account creation. A tap logs a feature hit, closes settings, and
 * passes a fixed playkids URL to UrlSchemeManager, so the flow runs as it would for that URL
 * scheme. The title follows language changes while registered.
 */
using UnityEngine;

public class ListItemPlaykidsAccount : SettingsItem, ILanguageChangeListener
{
    private const string name = "PlaykidsAccountItem";
    public UILabel _title;
    public SettingsScreenListButton _button;
    public SettingsScreenBackButton _settingsBackButton;

    #region Language handling
    void ILanguageChangeListener.LanguageChanged()
    {
        SetLocalizedTexts();
    }
    #endregion

    #region Unity methods

    private void Awake()
    {
        if (LocationProvider.Instance != null)
        {
            SetLocalizedTexts();
            LocationProvider.Instance.RegisterLanguageChangeListener(this);
        }
        _button = _button.GetComponent<SettingsScreenListButton>();
        _button.TouchNotification = TouchNotificationHandler;
    }

    private void OnDestroy()
    {
        if (LocationProvider.Instance != null)
            LocationProvider.Instance.UnregisterLanguageChangeListener(this);
    }
    #endregion

    #region Private methods

    private void SetLocalizedTexts()
    {
        _title.text = LocationProvider.Instance.GetString("PlaykidsAccountTitleKey");
    }
    #endregion

    #region Public methods

    public void TouchNotificationHandler()
    {
        LogFeatureHit(name, FeatureBase.ContextState.Settings);
        _settingsBackButton.TouchNotification();
        // Settings is closed first so that the create-account popup opened from the URL is not
        // covered by it.
        UrlSchemeManager.Instance.GetUrlSchemeCallback("playkids://open_popup/create_account");
    }

    /// <summary>
    /// The row is shown only when unified login is not disabled and the user has no Kiwi account; a
    /// missing ScenarioManager counts as not disabled, but LoginManager.Instance must exist
    /// whenever this is asked.
    /// </summary>
    public override bool ShouldAppear()
    {
        bool disabled = false;
        if (ScenarioManager.Instance != null)
            disabled = ScenarioManager.Instance.IsUnifiedLoginDisabled();

        return (!disabled && !LoginManager.Instance.HasKiwiAccount());
    }
    #endregion
}
