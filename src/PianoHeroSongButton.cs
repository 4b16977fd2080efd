/*
 * A song button that reports itself through OnSongButtonPressed when clicked. When told to play
 * its intro, it plays its own sound and, only for the first song started since a button was last
 * enabled, waits for that sound and then a shared piano intro to finish before raising OnPlaySong.
 * Because _isIntroPlayed is static, all buttons share it and any button's OnEnable clears it for
 * all of them.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class PianoHeroSongButton : MonoBehaviour {

    public PianoHeroSong _song;

    public string _buttonSound;
    
    private string _introSound = "PianoIntro";

    private static bool _isIntroPlayed = false;

    public PianoHeroSong Song
    {
        get {return _song;}
    }

    public Action<PianoHeroSongButton> OnSongButtonPressed;
    public Action<PianoHeroSong> OnPlaySong;

    private void OnClick()
    {
        if (OnSongButtonPressed!=null)
        {
            OnSongButtonPressed(this);
        }
    }

    public void PlaySongIntro()
    {
        StartCoroutine(IntroSequence());
    }

    private IEnumerator IntroSequence()
    {
        AudioManager.Instance.PlayWithDynamicAudioSource(_buttonSound);
        if (!_isIntroPlayed)
        {
            _isIntroPlayed = true;
            // Polls once per frame until the button sound stops, so the piano intro starts right
            // after it.
            while(AudioManager.Instance.SoundPlaying(_buttonSound))
            {
                yield return null;
            }
            AudioManager.Instance.PlayIfUnique(_introSound);
            while(AudioManager.Instance.SoundPlaying(_introSound))
            {
                yield return null;
            }
        }
        // On later presses the intro is skipped and the song starts at once, while the button
        // sound is still playing.
        if(OnPlaySong != null)
            OnPlaySong(_song);
    }

    void OnEnable()
    {
        _isIntroPlayed = false;
    }
}
