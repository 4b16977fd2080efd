/*
 * Builds a temporary panel that shows one language's characters, taken from a FontCharacters
 * asset, in one tiny label per font. After a single frame it destroys itself along with the
 * labels.
 */
using UnityEngine;
using System.Collections;

public class FontPreloader : MonoBehaviour 
{
	FontCharacters				_charactersToPreload;
	public FontCharacters		CharactersToPreload
	{
		get { return _charactersToPreload; }
		set { _charactersToPreload = value; }
	}

	public static FontPreloader Create(FontCharacters charactersToPreload)
	{
		GameObject go		        = new GameObject();
		go.name				        = "FontPreloader";
		go.AddComponent<UIPanel>();
		FontPreloader loader        = go.AddComponent<FontPreloader>();
        loader.CharactersToPreload  = charactersToPreload;

		return loader;
	}
	
	public void PreloadFont(string language, UIFont[] fonts)
	{
		StartCoroutine(PreloadAndDestroy(language, fonts));
	}
	
	private IEnumerator PreloadAndDestroy(string language, UIFont[] fonts)
	{
		string	allCharacters = string.Empty;
		allCharacters 			= _charactersToPreload[language];

		if(!string.IsNullOrEmpty(allCharacters))
		{
			foreach (UIFont font in fonts) 
			{
				GameObject labelGO 			= new GameObject();
				// At scale 0.01 each label is tiny, and because every label is a child of this
				// object, the Destroy below removes it too.
				labelGO.transform.localScale= Vector3.one * 0.01f;
				labelGO.name 				= "LabelPreLoader";
				labelGO.transform.parent = gameObject.transform;
				labelGO.transform.position	= Vector3.zero;
				UILabel label 				= labelGO.AddComponent<UILabel>();
				label.bitmapFont 			= font;
				label.text					= allCharacters;
			}
			// Waiting one frame lets the labels be processed once before they are removed.
			yield return null;
			Destroy(gameObject);
		}
	}
}
