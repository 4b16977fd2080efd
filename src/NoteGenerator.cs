/*
 * Spawns falling notes for one piano lane. Start reads the lane's pitch from the PianoHeroKey on
 * the parent PianoButtonStructure's button, and GenerateNote adds the prefab as an NGUI child,
 * wires its NotePlayed to the controller, tints it and sets it moving. Start must have run before
 * GenerateNote so notes carry the right pitch.
 */
using UnityEngine;

public class NoteGenerator : MonoBehaviour {

    private PianoHeroNote.SongPitch _pitch;

    public GameObject _notePrefab;

    public Color _noteColor;

    public FallingNote GenerateNote(PianoHeroMusicController controller)
    {
        GameObject note = NGUITools.AddChild(gameObject, _notePrefab);
        
        FallingNote fallingNote = note.GetComponent<FallingNote>();
        fallingNote.NotePlayed += new System.Action<PianoHeroNote.SongPitch>(controller.NotePlayed);
        fallingNote.Pitch = _pitch;
        fallingNote.GetComponent<UISprite>().color = _noteColor;
        fallingNote.SongVelocity = controller.SongVelocity;
        // The fall distance is always taken from the first lane's generator-to-receiver height, so
        // every lane uses that one distance.
        fallingNote.DistanceToFall = controller.PianoButtons[0].NoteGenerator.transform.localPosition.y - controller.PianoButtons[0].NoteReceiver.transform.localPosition.y;
        // GameResumed copies SongVelocity into the note's current velocity; without this call the
        // note would not move.
        fallingNote.GameResumed();

        fallingNote.gameObject.transform.localScale = _notePrefab.transform.localScale;
        // Scale is copied from the prefab and the note starts at the generator's local origin.
        fallingNote.transform.localPosition = Vector3.zero;
        return fallingNote;
    }

	// Use this for initialization
	void Start ()
    {
        PianoButtonStructure parent = transform.parent.GetComponent<PianoButtonStructure>();
        _pitch = parent.PianoButton.GetComponent<PianoHeroKey>().Pitch;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
