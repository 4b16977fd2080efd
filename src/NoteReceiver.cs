/*
 * Sits at the bottom of a lane. When a collider tagged "PianoKey" enters its trigger, it hides
 * that object, shows its glow and raises NoteReachedBottom, which the music controller uses to
 * pause the song. Start tints the glow with _color and hides it.
 */
using UnityEngine;
using System;

public class NoteReceiver : MonoBehaviour {

    public GameObject _noteGlow;
    public GameObject NoteGlow
    {
        get {return _noteGlow;}
    }

    public Color _color;

    public Action NoteReachedBottom;

	void Start ()
    {
        _noteGlow.GetComponent<UISprite>().color = _color;
        DeactivateNoteToBePlayed();
    }
	
	void Update () {
	
	}

    private void ActivateNoteToBePlayed()
    {
        _noteGlow.gameObject.ForceSetActive(true);
    }

    public void DeactivateNoteToBePlayed()
    {
        _noteGlow.gameObject.ForceSetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PianoKey")
        {
            // The note is only hidden here; the controller destroys it once the matching key is
            // pressed.
            other.gameObject.ForceSetActive(false);
            ActivateNoteToBePlayed();
            if (NoteReachedBottom!=null)
                NoteReachedBottom();
                
        }
    }
}
