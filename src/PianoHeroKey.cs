/*
 * A piano key that reports its pitch through KeyPressed on the press-down edge only; releases, and
 * presses with no listener, do nothing.
 */
using UnityEngine;
using System;

public class PianoHeroKey : MonoBehaviour {

    public PianoHeroNote.SongPitch _pitch;
    public PianoHeroNote.SongPitch Pitch
    {
        get{return _pitch;}
    }

    public Action<PianoHeroNote.SongPitch> KeyPressed;

    public void OnPress(bool isDown)
    {
        if (KeyPressed!=null)
        {
            if(isDown)
                KeyPressed(_pitch);
        }
    }

	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
