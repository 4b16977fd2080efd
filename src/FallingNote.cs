/*
 * Moves a falling note down each frame by DistanceToFall times deltaTime times its current
 * velocity. GameResumed copies SongVelocity into that velocity and GamePaused zeroes it, so a note
 * stays still until GameResumed is first called. The fade and scale tweens are frozen and thawed
 * with it, and a click reports the note's pitch through NotePlayed.
 */
using UnityEngine;
using System;

public class FallingNote : MonoBehaviour {

    private float _songVelocity;
    public float SongVelocity
    {
        get {return _songVelocity;}
        set {_songVelocity = value;}
    }

    private float _distanceToFall;
    public float DistanceToFall {
        get {return _distanceToFall;}
        set {_distanceToFall = value;}
    }

    public TweenAlpha _alphaAnimation;
    public TweenScale _scaleAnimation;

    private PianoHeroNote.SongPitch _pitch;
    public PianoHeroNote.SongPitch Pitch
    {
        get {return _pitch;}
        set {_pitch = value;}
    }

    /// <summary>
    /// Zero until GameResumed runs; Update multiplies by it.
    /// </summary>
    private float _currentGameVelocity;

    public Action<PianoHeroNote.SongPitch> NotePlayed;

    public void OnClick()
    {
        if (NotePlayed!=null)
            NotePlayed(_pitch);
    }

    public void GamePaused()
    {
        _currentGameVelocity = 0;
        // The tweens are only toggled when both are assigned.
        if(_alphaAnimation != null &&_scaleAnimation != null)
        {
            _alphaAnimation.enabled = false;
            _scaleAnimation.enabled = false;
        }
    }

    public void GameResumed()
    {
        _currentGameVelocity = _songVelocity;
        if(_alphaAnimation != null&&_scaleAnimation != null)
        {
            _alphaAnimation.enabled = true;
            _scaleAnimation.enabled = true;
        }
    }

	void Start ()
    {
        _alphaAnimation.ResetToBeginning();
        _alphaAnimation.Play(true);
	}
	
	void Update ()
    {
        // The note crosses DistanceToFall in 1 / velocity seconds: with SongVelocity 5 and a
        // distance of 500 it moves 2500 units per second and covers the gap in 0.2 s.
        gameObject.transform.localPosition -= new Vector3(0, _distanceToFall * Time.deltaTime * _currentGameVelocity, 0);
	}
}
