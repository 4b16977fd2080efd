using UnityEngine;

namespace Syvelix.BravaVo {
	/// <summary>
	/// Structure for storing relevant information of each Audio.
	/// </summary>
	[System.Serializable]
	public class AudioData {
		/// <summary>
		/// Identification of the audio.
		/// </summary>
		public string Id;
		
		/// <summary>
		/// Audio that will serve as the instance.
		/// </summary>
		public AudioClip Audio;
		
		/// <summary>
		/// Loudness.
		/// </summary>
		public float Volume = 1.0f;
	}
}
