/*
 * Maps a location group to a content scene name and hands out fresh copies of three configured
 * sprite prefabs. An instance registers itself statically in Awake and survives scene loads. The
 * static getters go through it and return null until an instance has awoken.
 */
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;
using UnityEngine;

public class ContentTextureManager : MonoBehaviour
{
	public static string ContentAUSceneName = "ContentAU";

	public static string ContentBRSceneName = "ContentBR";

	public static string ContentCASceneName = "ContentCA";

	public static string ContentDESceneName = "ContentDE";

	public static string ContentESSceneName = "ContentES";

	public static string ContentFRSceneName = "ContentFR";

	public static string ContentGBSceneName = "ContentGB";

	public static string ContentUSSceneName = "ContentUS";

	public static string ContentCNSceneName = "ContentCN";

	public static string ContentJPSceneName = "ContentJP";

	public static string ContentLATAMSceneName = "ContentLATAM";

	public UISprite _purpleSubscriptionPopupContentTexture;

	public UISprite _whiteSubscriptionPopupContentTexture;

	public UISprite _orangeSubscriptionPopupContentTexture;

	/// <summary>
	/// Set by the latest Awake, so a later instance replaces an earlier one.
	/// </summary>
	private static ContentTextureManager _instance;

	/// <summary>
	/// Each call clones the prefab, so the caller owns the returned sprite and is responsible for
	/// placing or destroying it.
	/// </summary>
	public static UISprite GetPurpleSubscriptionPopupContentTexture()
	{
		if (_instance == null)
		{
			return null;
		}

		return _instance.InstantiatePurpleSubscriptionPopupContentTexture();
	}

	public static UISprite GetWhiteSubscriptionPopupContentTexture()
	{
		if (_instance == null)
		{
			return null;
		}

		return _instance.InstantiateWhiteSubscriptionPopupContentTexture();
	}

	public static UISprite GetOrangeSubscriptionPopupContentTexture()
	{
		if (_instance == null)
		{
			return null;
		}

		return _instance.InstantiateOrangeSubscriptionPopupContentTexture();
	}

	/// <summary>
	/// Keys are LocationGroup member names, so "Brazil" gives "ContentBR" while any other string,
	/// such as "Italy", falls back to the US scene. A null argument makes ContainsKey throw, and
	/// the table is rebuilt on every call.
	/// </summary>
	public static string GetContentSceneName(string locationGroup)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add(LocationGroup.Australia.ToString(), ContentAUSceneName);
		dictionary.Add(LocationGroup.Brazil.ToString(), ContentBRSceneName);
		dictionary.Add(LocationGroup.Canada.ToString(), ContentCASceneName);
		dictionary.Add(LocationGroup.Germany.ToString(), ContentDESceneName);
		dictionary.Add(LocationGroup.Spain.ToString(), ContentESSceneName);
		dictionary.Add(LocationGroup.France.ToString(), ContentFRSceneName);
		dictionary.Add(LocationGroup.UnitedStates.ToString(), ContentUSSceneName);
		dictionary.Add(LocationGroup.GreatBritain.ToString(), ContentGBSceneName);
		dictionary.Add(LocationGroup.LatinAmerica.ToString(), ContentLATAMSceneName);
		dictionary.Add(LocationGroup.Japan.ToString(), ContentJPSceneName);
		dictionary.Add(LocationGroup.China.ToString(), ContentCNSceneName);
		if (dictionary.ContainsKey(locationGroup))
		{
			return dictionary[locationGroup];
		}

		return ContentUSSceneName;
	}

	private UISprite InstantiateTexture(UISprite prefab)
	{
		// Instantiate copies the whole prefab GameObject, and the UISprite is taken from the copy,
		// so the prefab itself is left untouched.
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab.gameObject);
		UISprite component = gameObject.GetComponent<UISprite>();
		return component;
	}

	public UISprite InstantiatePurpleSubscriptionPopupContentTexture()
	{
		return InstantiateTexture(_purpleSubscriptionPopupContentTexture);
	}

	public UISprite InstantiateWhiteSubscriptionPopupContentTexture()
	{
		return InstantiateTexture(_whiteSubscriptionPopupContentTexture);
	}

	public UISprite InstantiateOrangeSubscriptionPopupContentTexture()
	{
		return InstantiateTexture(_orangeSubscriptionPopupContentTexture);
	}

	private void Awake()
	{
		_instance = this;
		// Keeps the registered instance, and the prefabs it references, valid across scene
		// changes.
		UnityEngine.Object.DontDestroyOnLoad(this);
	}
}
