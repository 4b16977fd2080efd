/*
 * Scene controller for the drawing-video list. Awake reads learn_to_draw.json and pairs its array
 * elements with _learnToDrawButtonArray by index. Activated runs InitializeGame only while the
 * static _awaked is false, and Destroyed clears that flag. InitializeGame sets the localized
 * title, the list's clip region and the back-button handler. Button clicks are counted between
 * OnEnable and OnDisable and sent to the MiniGameBase logging calls. The Android Escape key and
 * the back button both lead to the Playground scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;
using MiniJSON;

public class LearnToDrawGameController : MiniGameBase, ILanguageChangeListener, ISceneLifeCycleListener
{
	
	#region Editor defined
	public BackButton _backButton;
	public GameObject _listParent;

	public UILabel _title;

	public float _marginSize = 300f;

	public LearnToDrawButton[] _learnToDrawButtonArray;
	#endregion

	private bool _androidBackPressed;
	/// <summary>
	/// Static, so it persists across instances of this scene until Destroyed clears it.
	/// </summary>
	private static bool _awaked;
	private int _selectedVideos;
	
	void ILanguageChangeListener.LanguageChanged ()
	{
		SetLocalizedTexts ();
	}

	#region MonoBehaviour Lifecycle
	private void Awake ()
	{
		base.Awake ();

		SceneManager.RegisterLifeCycleListener(this.gameObject, this);

		var fileContent = IOUtils.GetFileContent (StoragePlugin.InternalDataPath+"/MiniGames/LearnToDraw/learn_to_draw.json");
		var buttonsArrayOfDict = Json.Deserialize (fileContent) as List<object>;

		// The buttons get their info only when the JSON array length exactly matches the button
		// count. Otherwise no button gets info, and their clicks launch nothing.
		if (this._learnToDrawButtonArray != null && this._learnToDrawButtonArray.Length > 0 &&
			buttonsArrayOfDict != null && buttonsArrayOfDict.Count > 0 && this._learnToDrawButtonArray.Length == buttonsArrayOfDict.Count) 
		{
			for (int i = 0; i < this._learnToDrawButtonArray.Length; i++) 
			{
				var buttonDict = buttonsArrayOfDict [i] as Dictionary<string,object>;

				this._learnToDrawButtonArray [i].Clicked = this.ClickedButton;
				this._learnToDrawButtonArray [i].SetLearnToDrawInfo (LearnToDrawButtonInfo.FromDictionary (buttonDict));
			}
		}
	}

	private void OnEnable()
	{
		base.OnEnable ();
		// Counts the clicks for this visit only; OnDisable logs the total.
		_selectedVideos = 0;
	}
	
	private void OnDisable()
	{
		LogPlayed (_selectedVideos.ToString());
	}

	#endregion
	
	#region Callbacks
	private void OnDestroy ()
	{
		if (LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener (this);
		}
	}
	
	private void Update ()
	{
		// Android back button
		if (Application.platform == RuntimePlatform.Android &&
			Input.GetKeyUp (KeyCode.Escape) &&
			this._androidBackPressed == false)
		{
			// Stops repeated Escape presses from loading the scene several times; Activated clears
			// the flag.
			this._androidBackPressed = true;
			this.GoToPlaygroundHandler ();
		}
	}

	public void Activated (bool reuse, string lastSceneName)
	{
		if (_awaked == false)
		{
			this.InitializeGame ();
		}
		
		this._androidBackPressed = false;
	}
	
	public void Desactived ()
	{
		// nothing to do
	}
	
	public void Destroyed ()
	{
		_awaked = false;
	}
	#endregion
	
	
	#region back button event
	private void GoToPlaygroundHandler ()
	{
		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Back");
		}

		AnalyticsManager.Instance.LogFlurryEndTimedEvent("Abriu Brincadeira: LearnToDrawGame");
		SceneManager.Instance.LoadScene (SceneData.SceneCategory.Playground);
	}
	#endregion

	private void ClickedButton ()
	{
		this._selectedVideos++;
		this.LogLevelChanged (this._selectedVideos.ToString ());
	}


	#region logic

	private void SetupListParent ()
	{
		// The clip width is the base width minus the margin: with a base width of 1280 and the
		// default margin, the width is 980.
		this._listParent.GetComponent<UIPanel> ().baseClipRegion = new Vector4 (0f, 0f, ScreenUtils.Instance.BaseWidth - this._marginSize, ScreenUtils.Instance.BaseHeight);	
		this._listParent.GetComponent<UIScrollView>().ResetPosition();
	}

	private void SetupButtons ()
	{
		// Added without a prior removal; the _awaked guard in Activated keeps it to a single call
		// per scene lifetime.
		this._backButton.TouchNotification += this.GoToPlaygroundHandler;
	}

	public void InitializeGame ()
	{
		_awaked = true;

		if (LocationProvider.Instance != null)
		{
			this.SetLocalizedTexts ();
			LocationProvider.Instance.RegisterLanguageChangeListener (this);
		}

		this.SetupListParent ();
		this.SetupButtons ();


	}


	private void SetLocalizedTexts ()
	{
		this._title.text = LocationProvider.Instance.GetString ("LearnToDrawGameTitleKey");
	}
	#endregion
}
