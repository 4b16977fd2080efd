/*
 * Plain data for one button, read through MiniJSON. FromDictionary copies title, frameCount and
 * videoFileFormat using DictionaryUtils. A null dictionary, as FromJson produces when the JSON is
 * not an object, returns the defaults from the constructor: empty strings and 0.
 */
using System.Collections.Generic;
using MiniJSON;

public class LearnToDrawButtonInfo
{
	#region fields
	private string _title;
	private int _frameCount;
	private string _videoFileFormat;
	#endregion

	public LearnToDrawButtonInfo ()
	{
		this._title = string.Empty;
		this._frameCount = 0;
		this._videoFileFormat = string.Empty;
	}



	#region properties
	public string title
	{
		set { this._title = value; }
		get { return this._title; }
	}
	
	public int frameCount
	{
		set { this._frameCount = value; }
		get { return this._frameCount; }
	}
	
	public string videoFileFormat
	{
		set { this._videoFileFormat = value; }
		get { return this._videoFileFormat; }
	}
	#endregion


	#region public methods
	public static LearnToDrawButtonInfo FromJson(string json)
	{
		var dictionariedData = (Json.Deserialize(json) as Dictionary<string, object>);
		return FromDictionary(dictionariedData);
	}
	
	public static LearnToDrawButtonInfo FromDictionary(Dictionary<string, object> dictionariedData)
	{
		var containerInfo = new LearnToDrawButtonInfo();
		
		if (dictionariedData != null) 
		{
			containerInfo.title = DictionaryUtils.GetString (dictionariedData, "title");
			// The value is read as a long and narrowed to int.
			containerInfo.frameCount = (int)DictionaryUtils.GetLong (dictionariedData, "frameCount");
			containerInfo.videoFileFormat = DictionaryUtils.GetString (dictionariedData, "videoFileFormat");
		}

		return containerInfo;
	}
	#endregion

}
