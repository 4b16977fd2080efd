/*
 * A song asset that spawns its notes over time. ResetSong rewinds it, and each UpdateSong adds the
 * elapsed time and spawns at most one note per call once the running time passes the next note's
 * cumulative time. SongEnded turns true on the first call after the last note has spawned.
 */
using UnityEngine;
using System;

public class PianoHeroSong : ScriptableObject {

    public string SongName;

    public PianoHeroNote[] _notes;

    private bool _songEnded = false;
    public bool SongEnded
    {
        get {return _songEnded;}
    }

    public Action<PianoHeroNote.SongPitch> SpawnNextNote;

    private float _songTime;
    private float _nextSongTime;

    private int _songNoteIndice;

    public void ResetSong()
    {
        _songEnded = false;
        _songNoteIndice = 0;
        _songTime = 0.0f;
        // _notes must hold at least one note for this index to be valid.
        _nextSongTime = _notes[_songNoteIndice].NoteTime;
        
    }

    public void UpdateSong(float timePassed)
    {
        _songTime += timePassed;

        if (_songNoteIndice < _notes.Length)
        {
            // At most one note spawns per call, so two notes due in the same frame come out on
            // consecutive frames.
            if (_songTime > _nextSongTime)
            {
                if(SpawnNextNote != null)
                    SpawnNextNote(_notes[_songNoteIndice].Pitch);
                _songNoteIndice++;
                if (_songNoteIndice < _notes.Length)
                {
                    // Times accumulate: notes with NoteTime 1, 0.5 and 0.5 spawn once song time
                    // passes 1, 1.5 and 2.
                    _nextSongTime += _notes[_songNoteIndice].NoteTime;
                }
            }
        }
        else
        {
            _songEnded = true;
        }
       
    }
}
