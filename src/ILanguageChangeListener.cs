/// <summary>
/// Told by LocationProvider when the current language changes, so the implementer can refresh its
/// texts.
/// </summary>
public interface ILanguageChangeListener
{
	void LanguageChanged();
}
