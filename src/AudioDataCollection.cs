using UnityEngine;
using System;
using System.Collections.Generic;
using Syvelix.BravaVo;

/// <summary>
/// Component that keeps an id array for all Audios in the Scene.
/// </summary>
public class AudioDataCollection : MonoBehaviour {
	/// <summary>
	/// The sounds that exist in this Scene.
	/// </summary>
	public AudioData[] Sounds;

	/// <summary>
	/// The local index of the audio clips.
	/// </summary>
	protected Dictionary<string, AudioData> _indexedAudioClips = new Dictionary<string, AudioData>();
	
	void Awake()
	{
		Init();
	}
	
	/// <summary>
	/// Gets the audio by identifier. 
	/// Returns null for a key not found.
	/// </summary>
	/// <returns>The audio by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public AudioData GetAudioDataById(string id)
	{
		// Both a missing id and a null id end up here and return null.
		try {
			return _indexedAudioClips[id];
		} catch(Exception) {
			return null;
		}
	}
	
	
	/// <summary>
	/// Fills the Dictionary with the AudioClips and there id's.
	/// </summary>
	protected void Init()
	{
		// If two entries share an id, the later one wins. A null id throws during Awake.
		foreach(AudioData audioData in Sounds)
			_indexedAudioClips[audioData.Id] = audioData;
	}
}
