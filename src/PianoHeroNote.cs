/*
 * One serialized song entry: the pitch to spawn and NoteTime, the delay after the previous note,
 * or after the song start for the first note, before it spawns.
 */
using UnityEngine;

[System.Serializable]
public class PianoHeroNote{

    public enum SongPitch
    {
        C,
        D,
        E,
        F,
        G,
        A,
        B
    }

    public SongPitch _pitch;
    public SongPitch Pitch
    {
        get {return _pitch;}
    }

    public float _noteTime;
    public float NoteTime
    {
        get {return _noteTime;}
    }
}
