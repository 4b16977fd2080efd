/*
 * Runs the piano-hero game as a three-state machine. A song button press goes to NewSongPressed,
 * which resets the board, blocks input and plays the button's intro; the intro's end calls
 * PlayNewSong, which starts the countdown, and the countdown's end calls StartSong to enter
 * Playing. While Playing and not paused, Update advances the current song, whose SpawnNextNote
 * creates a falling note in that pitch's lane and queues it. A note reaching its receiver pauses
 * every queued note, and pressing the pitch of the oldest queued note removes it and resumes the
 * rest. The song finishes when the queue empties after the song has run out of notes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PianoHeroMusicController : MonoBehaviour {

    private enum MusicState
    {
        CountDown,
        Playing,
        Idle
    }
    private MusicState _currentState = MusicState.Idle;

    public string _songEndedSound;

    public UIToggle _idleButton;

    public PianoHeroSongButton[] _songButtons;

    public PianoButtonStructure[] _pianoButtons;
    public PianoButtonStructure[] PianoButtons
    {
        get {return _pianoButtons;}
    }

    public CountDownAnimationController _countDownAnimationController;

    public float _songVelocity = 5.0f;
    public float SongVelocity
    {
        get {return _songVelocity;}
    }

    private PianoHeroSong _currentSongPlaying;

    private bool _songPaused;
    public bool SongPaused
    {
        get {return _songPaused;}
    }

    public Action PauseSong;
    public Action UnpauseSong;
    /// <summary>
    /// Oldest note first; NotePlayed compares only against index 0, so notes must be played in
    /// spawn order.
    /// </summary>
    private List<FallingNote> _fallingNotes;

    public Action Finished;

	void Start ()
    {
        _countDownAnimationController.PianoHeroController = this;
        _fallingNotes = new List<FallingNote>();
        foreach(PianoButtonStructure button in _pianoButtons)
        {
            // Receivers pause the song, keys report presses, and every receiver's glow is hidden
            // again each time the song unpauses.
            button.NoteReceiver.NoteReachedBottom += NoteReachedReceiver;

            UnpauseSong+= button.NoteReceiver.DeactivateNoteToBePlayed;

            button.PianoButton.GetComponent<PianoHeroKey>().KeyPressed += NotePlayed;
        }

        foreach(PianoHeroSongButton songButton in _songButtons)
        {
            songButton.OnSongButtonPressed += NewSongPressed;
            songButton.OnPlaySong += PlayNewSong;
            songButton.Song.SpawnNextNote += SpawnNote;
            // Lets every song toggle be off at once.
            songButton.GetComponent<UIToggle>().optionCanBeNone = true;
        } 
	}

 


    public void StartSong()
    {
        _currentState = MusicState.Playing;
    }

    private void ResetPianoHero()
    {
        if(_fallingNotes != null)
        {
            foreach(FallingNote note in _fallingNotes)
            {
                PauseSong -= note.GamePaused;
                UnpauseSong -= note.GameResumed;
                Destroy(note.gameObject);
            }
            _fallingNotes.Clear();
        }
        _songPaused = false;
        _currentState = MusicState.Idle;
        // Resetting the countdown also clears the carousel flag and the input blocker.
        _countDownAnimationController.Reset();
        DeactivateNoteGlows();
    }

    void DeactivateNoteGlows()
    {
        foreach (PianoButtonStructure button in _pianoButtons)
        {
            button.NoteReceiver.NoteGlow.ForceSetActive(false);
        }
    }

    public void OnEnable()
    {
        foreach(PianoHeroSongButton song in _songButtons)
            song.GetComponent<UIToggle>().value = false;
        
        SetPianoIdle();
    }

    public void NewSongPressed(PianoHeroSongButton songButton)
    {
        // Presses during the countdown are ignored; pressing the song that is playing stops it,
        // and any other press starts that song from its intro.
        if(_currentState != MusicState.CountDown)
        {
            if(_currentState == MusicState.Playing && _currentSongPlaying == songButton.Song)
            {
                SetPianoIdle();
                songButton.Song.ResetSong();
            }
            else
            {
                ResetPianoHero();
                _countDownAnimationController.BlockInput();
                _currentState = MusicState.CountDown;
                songButton.PlaySongIntro();
            }
        }
        
    }

    public void PlayNewSong(PianoHeroSong song)
    {
        // Staying in CountDown keeps further song presses out until the countdown's last step
        // calls StartSong.
        _currentState = MusicState.CountDown;
        _countDownAnimationController.StartCountDown();
        _currentSongPlaying = song;
        song.ResetSong();
    }

    public void SongFinished()
    {
        Finished.Fire();
        AudioManager.Instance.PlayWithDynamicAudioSource(_songEndedSound);
        SetPianoIdle();
    }

    private void SetPianoIdle()
    {
        _currentState = MusicState.Idle;
        ResetPianoHero();
    }

    public void NotePlayed(PianoHeroNote.SongPitch notePlayed)
    {
        if (_fallingNotes.Count>0)
        {
            if (_fallingNotes[0].Pitch == notePlayed)
            {
                UnregisterFallingNote();
                _songPaused = false;
                if (UnpauseSong != null)
                    UnpauseSong();
            }
        }
    }

    public void NoteReachedReceiver()
    {
        _songPaused = true;
        if (PauseSong != null)
            PauseSong();
    }

    public void SpawnNote(PianoHeroNote.SongPitch pitch)
    {
        // The pitch's enum value indexes _pianoButtons, so the array must hold one lane per pitch
        // in C, D, E, F, G, A, B order.
        RegisterFallingNote(_pianoButtons[(int)pitch].NoteGenerator.GenerateNote(this));
    }

    public void RegisterFallingNote(FallingNote note)
    {
        PauseSong += note.GamePaused;
        UnpauseSong += note.GameResumed;
        _fallingNotes.Add(note);
    }

    public void UnregisterFallingNote()
    {
        // Handlers are removed before the object is destroyed so later pause and unpause calls no
        // longer reach it.
        PauseSong -= _fallingNotes[0].GamePaused;
        UnpauseSong -= _fallingNotes[0].GameResumed;
        if(_fallingNotes[0].gameObject != null)
            Destroy(_fallingNotes[0].gameObject);
        _fallingNotes.RemoveAt(0);

        // Checked only when a note is removed, so the song finishes on the press that empties the
        // queue once PianoHeroSong has flagged its end.
        if(_fallingNotes.Count ==0 && _currentSongPlaying.SongEnded)
            SongFinished();
    }

    void UpdateFSM()
    {
        switch (_currentState)
        {
            case MusicState.Idle:
                break;
            case MusicState.Playing:
                if(!_songPaused)
                {
                    // Paused frames do not advance song time, so the gaps between spawns are kept
                    // across a pause.
                    _currentSongPlaying.UpdateSong(Time.deltaTime);
                }
                break;
            case MusicState.CountDown:
                break;
            default:
                break;
        }
    }

    void Update ()
    {
        UpdateFSM();
	}
}
