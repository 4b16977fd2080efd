/*
 * Plays game audio from one persistent singleton through three kinds of source. A looping
 * background track fades in and out in small steps. A fixed pool of four sources plays effects
 * that can report when they finish. A growable set of extra sources plays effects without that
 * tracking. Clips are found by id, first in a registered localized collection and then in the
 * shared one. Play records each pooled sound in a playing list, and Update removes finished
 * entries and fires their end callbacks once per frame. SetHalt blocks most new playback;
 * PlayLoading is exempt.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Syvelix.BravaVo;

public class AudioManager : MonoBehaviour
{
    private const float MAX_VOLUME = 1f;
    private const int AudioPoolSize = 4;

    private static AudioManager _instance;

    private bool _halt = false;
    private bool _mute = false;

    private LocalizedAudioDataCollection _localizedAudioDataCollection;
    private AudioDataCollection _audioDataCollection;
    private AudioSource _backgroundAudioSource;

    private List<AudioSource> _audioSources = new List<AudioSource>();
    private List<AudioSource> _dynamicAudioSources = new List<AudioSource>();

    private List<AudioSourceData> _playingAudioList = new List<AudioSourceData>();
    private List<AudioSourceData> _stoppedAudioList = new List<AudioSourceData>();

    public AudioClip DayBackgroundMusic;
    public AudioClip NightBackgroundMusic;
    public AudioClip _loadingBackgroundMusic;

    public AudioDataCollection AudioDataCollection {
		get { return _audioDataCollection; }
		set { _audioDataCollection = value; }
	}
	
	public static AudioManager Instance
	{
		get { return _instance; }
	}

    public bool Mute
    {
        get { return _mute;}
    }

    /// <summary>
    /// A second instance destroys its own game object, so the first one stays the singleton. The
    /// background source is added before the pool. That makes it the component
    /// GetComponent&lt;AudioSource&gt; returns in the fade code, provided the object had no
    /// AudioSource beforehand.
    /// </summary>
    private void Awake() {
        if (_instance != null) {
            Destroy(gameObject);
        } else {
            _instance = this;
            _backgroundAudioSource = gameObject.AddComponent<AudioSource>();
            DontDestroyOnLoad(transform.gameObject);
            LoadPool();
        }
    }

    /// <summary>
    /// Clears the static only for the real singleton, so a destroyed duplicate leaves Instance
    /// intact.
    /// </summary>
    private void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    /// <summary>
    /// Iterates a snapshot, so an end callback that calls Play (which adds to _playingAudioList)
    /// can't break the enumeration. Finished entries are removed afterwards, so each sound is
    /// reported at most once.
    /// </summary>
    private void Update() {
        foreach (AudioSourceData data in _playingAudioList.ToArray()) {
            if (!data.IsPlaying()) {
                data.EndSoundNotification();
                _stoppedAudioList.Add(data);
            }
        }
        foreach (AudioSourceData data in _stoppedAudioList) {
            _playingAudioList.Remove(data);
        }
        _stoppedAudioList.Clear();
    }

    /// <summary>
    /// With only four pooled sources, Play does nothing while all of them are busy.
    /// </summary>
    private void LoadPool() {
        for (int i = 0; i < AudioPoolSize; i++) {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            _audioSources.Add(source);
        }
    }

    public void PlayNight() {
        if (_halt) return;

        StartCoroutine(PlayBackgroundMusic(NightBackgroundMusic));
    }

    public void PlayDay() {
        if (_halt) return;

        StartCoroutine(PlayBackgroundMusic(DayBackgroundMusic));
    }

    /// <summary>
    /// Unlike PlayDay and PlayNight, this ignores the halt flag.
    /// </summary>
    public void PlayLoading() {
        StartCoroutine(PlayBackgroundMusic(_loadingBackgroundMusic));
    }

    private IEnumerator PlayBackgroundMusic(AudioClip audioClip) {
        // If the same clip is already playing, nothing restarts. Clips are compared by name, so
        // two assets with one name count as the same track.
        if (_backgroundAudioSource.isPlaying && audioClip.name.Equals(_backgroundAudioSource.clip.name)) {
            yield return null;
        } else {
            if (_backgroundAudioSource.isPlaying) {
                // Fades the current track to silence and stops it before the clip is swapped, so
                // the change isn't abrupt.
                yield return StartCoroutine(VolumeFadeOut(0f));
                _backgroundAudioSource.Stop();
            }
            _backgroundAudioSource.loop = true;
            _backgroundAudioSource.clip = audioClip;

            // Starts at zero so the fade-in below ramps up from silence.
            gameObject.GetComponent<AudioSource>().volume = 0f;
            _backgroundAudioSource.Play();

            yield return StartCoroutine(VolumeFadeIn(MAX_VOLUME));
        }
    }

    public void StopBackground() {
        _backgroundAudioSource.Stop();
    }

    public void StopBackgroundWithFade() {
        // StopAllCoroutines cancels every coroutine on this component, including a running fade, a
        // background switch and any FadeOutAudioSource, so two fades can't fight over the volume.
        StopAllCoroutines();
        StartCoroutine(StopBackgroundWithFade(0f));
    }

    private IEnumerator StopBackgroundWithFade(float finalVolume) {
        yield return StartCoroutine(VolumeFadeOut(finalVolume));
        StopBackground();
    }

    public void DecreaseBackgroundVolumeWithFade(float volume) {
        StopAllCoroutines();
        StartCoroutine(VolumeFadeOut(volume));   
    }

    public void IncreaseBackgroundVolumeWithFade(float volume) {
        StopAllCoroutines();
        StartCoroutine(VolumeFadeIn(volume));   
    }

    public void PlayBackground() {
        if (_halt) return;
        
        if (!_backgroundAudioSource.isPlaying) {
            gameObject.GetComponent<AudioSource>().volume = 0f;
            StartCoroutine(VolumeFadeIn(MAX_VOLUME));
            _backgroundAudioSource.Play();
        }
    }

    /// <summary>
    /// Raises the volume by 0.01 per step with a 0.01 s wait between steps, stopping once it
    /// reaches the target. Going from 0 to 1 takes 100 steps, which is at least a second, and
    /// longer at low frame rates because each wait lasts at least one frame.
    /// </summary>
    public IEnumerator VolumeFadeIn(float volume) {
        float maxVolume = volume * MAX_VOLUME;
        while (gameObject.GetComponent<AudioSource>().volume < volume && gameObject.GetComponent<AudioSource>().volume < maxVolume) {
            gameObject.GetComponent<AudioSource>().volume += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Lowers the volume by 0.01 per step until it is at or below the target or reaches zero. A
    /// target above the current volume returns at once.
    /// </summary>
    public IEnumerator VolumeFadeOut(float volume) {
        while (gameObject.GetComponent<AudioSource>().volume > volume && gameObject.GetComponent<AudioSource>().volume > 0) {
            gameObject.GetComponent<AudioSource>().volume -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Plays only when no pooled source is busy, whatever clip they hold.
    /// </summary>
    public void PlayIfUnique(string id) {
		if (!SoundPlaying()) {
			Play(id);
		}
	}
	
	/// <summary>
	/// Skips the sound while an entry with this id is in the playing list. That list is pruned in
	/// Update, so a sound that ended this frame still counts.
	/// </summary>
	public void PlayIfDifferent(string id) {
		if (!SoundPlaying(id)) {
			Play(id);
		}
	}
	
	public void Play(string id, bool loop = false) {
        Play(id, null, loop);
    }

    /// <summary>
    /// Does nothing when halted, when all pooled sources are busy, when the id is unknown, or when
    /// its entry has no clip. Only sounds that actually start are recorded, so the callback fires
    /// only for them, once Update sees them stop.
    /// </summary>
    public void Play(string id, Action<string> endSoundNotification, bool loop = false) {
        if (_halt) return;

        AudioSource audioSource = GetAudioSource();
        if (audioSource != null) {
            audioSource.loop = loop;
            AudioData audioData = GetAudioDataById(id);

            if (audioData != null) {
                audioSource.clip = audioData.Audio;

                if (audioSource.clip != null) {
                    // The per-entry volume is scaled by MAX_VOLUME, which is 1, so an entry with
                    // Volume 0.5 plays at 0.5.
                    audioSource.volume = audioData.Volume * MAX_VOLUME;
                    audioSource.Play();

                    _playingAudioList.Add(new AudioSourceData(id, audioSource, endSoundNotification));
                }
            }
        }
    }

    /// <summary>
    /// Never drops a sound for lack of a source, but these plays aren't tracked. They get no end
    /// callback, and Stop, SoundPlaying and SetMute don't see them.
    /// </summary>
    public void PlayWithDynamicAudioSource(string id) {
        if (_halt) return;

        AudioSource audioSource = GetDynamicAudioSource();
        if (audioSource != null) {
            audioSource.loop = false;
            AudioData audioData = GetAudioDataById(id);

            if (audioData != null) {
                audioSource.clip = audioData.Audio;

                if (audioSource.clip != null) {
                    audioSource.volume = audioData.Volume * MAX_VOLUME;
                    audioSource.Play();
                }
            }
        }
    }
	
	/// <summary>
	/// Reuses the first idle extra source, otherwise adds a new one. Sources are never removed, so
	/// the set grows to the most sounds ever played at once.
	/// </summary>
	public AudioSource GetDynamicAudioSource()
	{
		foreach (AudioSource source in _dynamicAudioSources) {
			if (!source.isPlaying) {
				return source;
			}
		}
		
		AudioSource newSource = gameObject.AddComponent<AudioSource>();
        _dynamicAudioSources.Add(newSource);
		return newSource;
	}

    public void StopWithFadeOut(string id, float fadeTime) {
        StartCoroutine(FadeOutAudioSource(id, fadeTime));
    }

    /// <summary>
    /// Linear fade over fadeTime seconds of frame time. Starting at 0.8 with fadeTime 2, the volume
    /// is 0.6 after 0.5 s and 0.4 after 1 s. If no pooled source is playing the id's clip, it only
    /// logs a warning.
    /// </summary>
    IEnumerator FadeOutAudioSource(string id, float fadeTime) {
        AudioSource audioSource = GetAudioSourceById(id);
        if (audioSource != null) {
            float currentTime = 0f;
            float initialVolume = audioSource.volume;
            while (currentTime < fadeTime) {
                audioSource.volume = initialVolume * (1 - (currentTime / (fadeTime)));
                currentTime += Time.deltaTime;
                yield return new WaitForSeconds(0.01f);
            }
            audioSource.Stop();
	    } else {
            Debug.LogWarning("Could Not Stop Audio Clip: " + id);
        }
	}
	
	public void Stop(string id) {
		AudioSource audioSource = GetAudioSourceById(id);
		if (audioSource != null) {
			audioSource.Stop();
		}
	}

    /// <summary>
    /// Returns the first idle pooled source, or null when all four are playing.
    /// </summary>
    public AudioSource GetAudioSource() {
        foreach (AudioSource source in _audioSources) {
            if (!source.isPlaying) {
                return source;
            }
        }

        return null;
    }

    private bool SoundPlaying() {
        foreach (AudioSource source in _audioSources) {
            if (source.isPlaying) {
                return true;
            }
        }

        return false;
    }
	
	public bool SoundPlaying(string id) {
		foreach (AudioSourceData data in _playingAudioList) {
			if (string.Equals(data.Id, id)) {
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// The localized collection is checked first, so an id present in both resolves to the
    /// localized clip. A miss in both is logged and returns null.
    /// </summary>
    public AudioData GetAudioDataById(string id) {
        AudioData audioData = null;

        if (audioData == null && _localizedAudioDataCollection != null) {
            audioData = _localizedAudioDataCollection.GetAudioDataById(id);
        }

        if (audioData == null && _audioDataCollection != null) {
            audioData = _audioDataCollection.GetAudioDataById(id);
        }

        if (audioData == null) {
            Debug.Log("Audio error. Clip not found: " + id);
        }

        return audioData;
    }

    /// <summary>
    /// Matches playing pooled sources by clip name rather than by id, so any id that maps to a clip
    /// with that name matches. If the clip plays on several sources, the first one wins.
    /// </summary>
    private AudioSource GetAudioSourceById(string id) {
        AudioSource audioSource = null;

        AudioData audioData = GetAudioDataById(id);

        if (audioData != null && audioData.Audio != null) {
            AudioClip audioClip = audioData.Audio;

            foreach (AudioSource source in _audioSources) {
                if (source != null && source.clip != null && source.clip.name != null && source.clip.name.Equals(audioClip.name) && source.isPlaying) {
                    audioSource = source;
                    break;
                }
            }
        }

        return audioSource;
    }

    public void SetHalt(bool halt)
    {
        _halt = halt;
    }

    public void SetMute(bool mute)
    {
        _mute = mute;
        _backgroundAudioSource.mute = mute;

        foreach (AudioSource source in _audioSources) {
            source.mute = mute;
        }
    }

    /// <summary>
    /// Destroying the old collection's object runs its OnDestroy, which unregisters it. A
    /// LocalizedAudioDataCollection in the additively loaded scene registers itself from its Awake.
    /// </summary>
    public void LoadLocalizedAudio()
    {
        if (_localizedAudioDataCollection != null)
        {
            Destroy(_localizedAudioDataCollection.gameObject);
            GC.Collect();
        }

        Application.LoadLevelAdditiveAsync("LocalizedAudio_" + LocationProvider.Instance.GetAudioLanguage().ToLower());
    }

    public void RegisterLocalizedAudioDataCollection(LocalizedAudioDataCollection collection)
    {
        _localizedAudioDataCollection = collection;
    }

    /// <summary>
    /// Clears the reference only if this collection is still the registered one, so a late
    /// OnDestroy from a replaced collection can't drop its successor.
    /// </summary>
    public void UnregisterLocalizedAudioDataCollection(LocalizedAudioDataCollection collection)
    {
        if (_localizedAudioDataCollection == collection)
        {
            _localizedAudioDataCollection = null;
        }
    }
}

namespace Syvelix.BravaVo
{
    /// <summary>
    /// Entry in the playing list. It ties a pooled source to the id it was played for and to the
    /// optional callback run when it stops.
    /// </summary>
    public class AudioSourceData
    {
        private string _id;
        private AudioSource _audioSource;
        private Action<string> _endSoundNotification;

        public AudioSourceData(string id, AudioSource audioSource, Action<string> endSoundNotification) {
            _id = id;
            _audioSource = audioSource;
            _endSoundNotification = endSoundNotification;
        }

        public string Id {
            get { return _id; }
        }

        /// <summary>
        /// Also false when the source has been destroyed or its clip removed, so such entries are
        /// treated as finished.
        /// </summary>
        public bool IsPlaying() {
            return _audioSource != null && _audioSource.clip != null && _audioSource.isPlaying;
        }

        public void EndSoundNotification() {
            if (_endSoundNotification != null) {
                _endSoundNotification(_id);
            }
        }
    }
}
