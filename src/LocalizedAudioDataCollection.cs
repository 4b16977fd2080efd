/*
 * Keeps a language-specific audio set alive across scene loads and registers it with AudioManager,
 * which searches it before the shared set.
 */
using UnityEngine;

public class LocalizedAudioDataCollection : AudioDataCollection {

	// Use this for initialization
	void Awake () {
        DontDestroyOnLoad(this);
        Init();
        AudioManager.Instance.RegisterLocalizedAudioDataCollection(this);
	}

    void OnDestroy()
    {
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.UnregisterLocalizedAudioDataCollection(this);
        }
    }
	
	void OnEnable () {
	}
	
	void OnDisable () {
	}
}
