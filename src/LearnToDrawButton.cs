/*
 * Holds the JSON for one drawing video, built in SetLearnToDrawInfo. On click it fires Clicked,
 * plays the "Select" sound, and in that sound's callback calls startLearnToDrawActivity on the
 * current Android activity with the JSON. A language change re-reads the localized note into the
 * captured info object.
 */
using System;
using UnityEngine;
using Syvelix.BravaVo;
using MiniJSON;

public class LearnToDrawButton : MonoBehaviour, ILanguageChangeListener
{

	#region fields

	private string _json;
	public Action Clicked;
	private Action LanguageChange;

	#endregion

	#region ILanguageChangeListener implementation

	void ILanguageChangeListener.LanguageChanged ()
	{
		LanguageChange.Fire ();
	}

	#endregion
	
	#region MonoBehaviour callbacks

	private void OnClick()
	{
		Clicked.Fire();

		if (AudioManager.Instance != null)
		{
			// ClickVideo runs only as this sound's callback, so without an AudioManager no video
			// is launched.
			AudioManager.Instance.Play ("Select", this.ClickVideo);
		}
	}

	private void ClickVideo(string empty)
	{
		// An empty _json, from missing info or a failed ToJson, launches nothing.
		if (string.IsNullOrEmpty (this._json) == false)
		{
			using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
			{
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

				// Set before the activity starts.
				SceneManager.Instance.DontReturnToWorld = true;
				jo.Call  ("startLearnToDrawActivity", this._json);
			}
		}
	}

	#endregion

	public void SetLearnToDrawInfo(LearnToDrawButtonInfo learnToDrawButtonInfo)
	{
		if(learnToDrawButtonInfo != null)
		{
			var learntToDrawInfo = new LearnToDrawInfo();
			learntToDrawInfo.title = learnToDrawButtonInfo.title;
			learntToDrawInfo.path = StoragePlugin.InternalDataPath + "/MiniGames/LearnToDraw/";
			learntToDrawInfo.frameCount = learnToDrawButtonInfo.frameCount;
			learntToDrawInfo.fileName = learnToDrawButtonInfo.videoFileFormat;
			
			// The lambda captures learntToDrawInfo, so later language changes rewrite the note on
			// that same object.
			var updateTexts = new Action(() => 
			{ 
				learntToDrawInfo.note = LocationProvider.Instance.GetString("LearnToDrawNoteKey");
			});
			
			updateTexts ();
			this.LanguageChange = updateTexts;
			
			LocationProvider.Instance.RegisterLanguageChangeListener(this);
			
			this._json = learntToDrawInfo.ToJson();
		}
	}
	
	private void OnDestroy()
	{
		if(LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}
}
