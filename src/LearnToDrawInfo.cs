/*
 * The payload handed to the Android drawing activity. ToJson puts the five fields under the keys
 * title, path, frameCount, fileName and note, and serializes them with MiniJSON. If serialization
 * throws, it logs the error and returns an empty string, which LearnToDrawButton treats as nothing
 * to launch.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class LearnToDrawInfo
{

	#region fields
	private string _title;
	private string _path;
	private int _frameCount;
	private string _fileName;
	private string _note;
	#endregion



	#region properties
	public string title
	{
		set { this._title = value; }
		get { return this._title; }
	}

	public string path
	{
		set { this._path = value; }
		get { return this._path; }
	}

	public int frameCount
	{
		set { this._frameCount = value; }
		get { return this._frameCount; }
	}

	public string fileName
	{
		set { this._fileName = value; }
		get { return this._fileName; }
	}

	public string note
	{
		set { this._note = value; }
		get { return this._note; }
	}
	#endregion

	public string ToJson()
	{
		try
		{
			var buttonDictionary = new Dictionary<string, object>();
			
			buttonDictionary["title"] = this._title;
			buttonDictionary["path"] = this._path;
			buttonDictionary["frameCount"] = this._frameCount;
			buttonDictionary["fileName"] = this._fileName;
			buttonDictionary["note"] = this._note;
			
			string json = Json.Serialize(buttonDictionary);
			
			return json;
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("LearnToDrawInfo.ToJson Error: Could not convert it to json! " + e.Message);
			
			return String.Empty;
		}
	}

}
