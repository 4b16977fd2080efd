/*
 * Sets the cover title from the localized string for a fixed key at start, then registers as a
 * listener so the title is set again whenever the language changes.
 */
using UnityEngine;

public class CoverLocalization : MonoBehaviour, ILanguageChangeListener
{
	private const string CoverTitleID = "ColoringBookTitleKey";
	public UILabel _coverTitle;
	
	#	region "ILanguageChangeListener"
	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedText();
	}
	#	endregion
	
	void Start()
	{
		SetLocalizedText();
		LocationProvider.Instance.RegisterLanguageChangeListener( this );
	}

	void SetLocalizedText()
	{
		_coverTitle.text = LocationProvider.Instance.GetString( CoverTitleID );
	}
}
