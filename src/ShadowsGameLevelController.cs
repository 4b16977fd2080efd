/*
 * Holds the layout and progress of one round of the shadows minigame: which toys and shadows are
 * in play, where they stand, how many toys are saved, and how many shadows have been shown. The
 * game controller calls InitializePlayableToys and then InitializePlayableShadows at each round
 * start. As toys are saved it calls IncrementToysSaved, HasNextShadow, PopNextShadow and
 * AllToysSaved, and after a win it calls IncreaseLevel. Levels step through fixed toy and shadow
 * counts, topping out at ten toys, which matches the ten-slot arrays.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class ShadowsGameLevelController : MonoBehaviour {
	public Transform[] _toyPositions;
	/// <summary>
	/// Indexed by the number of visible shadows minus one; each entry gives the slot positions for
	/// that layout.
	/// </summary>
	public ShadowPositionsStructure[] _shadowPositions;

	private int _toysSaved;
	private int _shadowsPopped;
	/// <summary>
	/// Ten slots, the highest toy count that IncreaseLevel can reach.
	/// </summary>
	private Toy[] _playableToys = new Toy[10];
	private Shadow[] _playableShadows = new Shadow[10];
	
	/// <summary>
	/// The first level shows 3 toys, with 1 shadow visible at a time.
	/// </summary>
	private int _numberOfPlayableToys = 3;
	private int _numberOfPlayableShadows = 1;

	public int _outOfBoxDepth = 6;
	public int _inBoxDepth = 3;

	public Toy[] PlayableToys {
		get {
			return _playableToys;
		}
	}

	public Shadow[] PlayableShadows {
		get {
			return _playableShadows;
		}
	}
	
	public int NumberOfPlayableToys {
		get {
			return _numberOfPlayableToys;
		}
	}
	
	public int NumberOfPlayableShadows {
		get {
			return _numberOfPlayableShadows;
		}
	}
	
	
	/// <summary>
	/// Shuffles both the position array (stored back) and the toy list (used locally), then pairs
	/// the first N toys with the first N positions. Both arrays must hold at least N entries.
	/// Setting Depth also pushes the value onto the toy's sprite.
	/// </summary>
	public void InitializePlayableToys(Toy[] toyList) {
		_toysSaved = 0;
		_toyPositions = ArrayUtils.Shuffle(_toyPositions);
		toyList = ArrayUtils.Shuffle(toyList);
		for(int i = 0; i < _numberOfPlayableToys; ++i) {
			_playableToys[i] = toyList[i];
			_playableToys[i].PlayablePosition = new Vector3(_toyPositions[i].localPosition.x, _toyPositions[i].localPosition.y, _toyPositions[i].localPosition.z);
			_playableToys[i].Depth = _outOfBoxDepth;
		}
	}
	
	/// <summary>
	/// Queues every playable toy's shadow in toy order. The first N shadows then take slots 0..N-1
	/// of the N-shadow layout, and _shadowsPopped starts at N. Example: 5 toys and 2 shadows put
	/// shadows 0 and 1 in slots 0 and 1, with popped = 2.
	/// </summary>
	public void InitializePlayableShadows() {
		_shadowsPopped = 0;
		for(int i = 0; i < _numberOfPlayableToys; ++i) {
			_playableShadows[i] = _playableToys[i].Shadow;
		}
		for(int i = 0; i < _numberOfPlayableShadows; ++i) {
			_playableShadows[i].PlayablePosition = _shadowPositions[_numberOfPlayableShadows-1].ShadowPositions[i].localPosition;
			_playableShadows[i].Index = i;
			++_shadowsPopped;
		}
	}
	
	/// <summary>
	/// Ladder of toys/shadows is 3/1, 5/2, 7/2, 8/3, 9/3, 10/3. At 10, no branch matches, so the
	/// level stays there.
	/// </summary>
	public void IncreaseLevel() {
		if(_numberOfPlayableToys == 3) {
			_numberOfPlayableToys = 5;
			_numberOfPlayableShadows = 2;
		} else if(_numberOfPlayableToys == 5) {
			_numberOfPlayableToys = 7;
			_numberOfPlayableShadows = 2;
		} else if(_numberOfPlayableToys == 7) {
			_numberOfPlayableToys = 8;
			_numberOfPlayableShadows = 3;
		} else if(_numberOfPlayableToys == 8) {
			_numberOfPlayableToys = 9;
			_numberOfPlayableShadows = 3;
		} else if(_numberOfPlayableToys == 9) {
			_numberOfPlayableToys = 10;
			_numberOfPlayableShadows = 3;
		}
	}
	
	public bool AllToysSaved() {
		return (_toysSaved >= _numberOfPlayableToys);
	}
	
	public void IncrementToysSaved() {
		++_toysSaved;
	}
	
	/// <summary>
	/// Compared against the toy count because each playable toy has exactly one queued shadow.
	/// </summary>
	public bool HasNextShadow() {
		return _shadowsPopped < _numberOfPlayableToys;
	}
	
	/// <summary>
	/// The next queued shadow takes over the slot Index of the shadow just matched, so the same
	/// visible slots stay filled.
	/// </summary>
	public void PopNextShadow(Shadow shadow) {
		_playableShadows[_shadowsPopped].PlayablePosition = _shadowPositions[_numberOfPlayableShadows-1].ShadowPositions[shadow.Index].localPosition;
		_playableShadows[_shadowsPopped].Index = shadow.Index;
		_playableShadows[_shadowsPopped].StartAnimation(ShadowAnimator.AnimatorState.EnteringInGame);
		++_shadowsPopped;
	}
	
	/// <summary>
	/// True if the toy's x and y lie inside the collider bounds of any Ready shadow; the shadow's
	/// own z is substituted so depth is ignored. Empty slots are skipped, and the loop stops at the
	/// first hit.
	/// </summary>
	public bool ShadowMismatched(Toy toy) {
		bool mismatched = false;
		for(int i = 0; i < _playableShadows.Length && !mismatched; ++i) {
			if(_playableShadows[i] != null && _playableShadows[i].State == Shadow.ShadowState.Ready) {
				Bounds shadowBounds = _playableShadows[i].GetComponent<BoxCollider>().bounds;
				mismatched = shadowBounds.Contains(new Vector3(toy.gameObject.transform.position.x, toy.gameObject.transform.position.y, _playableShadows[i].transform.position.z));
			}
		}
		
		return mismatched;
	}
}
