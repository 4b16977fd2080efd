/*
 * Groups one piano lane's key object, note receiver and note generator so the music controller and
 * NoteGenerator can reach each part; the controller indexes these by pitch.
 */
using UnityEngine;

public class PianoButtonStructure : MonoBehaviour {

    public GameObject _pianoButton;
    public GameObject PianoButton
    {
        get {return _pianoButton;}
    }

    public NoteReceiver _noteReceiver;
    public NoteReceiver NoteReceiver
    {
        get {return _noteReceiver;}
    }

    public NoteGenerator _noteGenerator;
    public NoteGenerator NoteGenerator
    {
        get {return _noteGenerator;}
    }
}
