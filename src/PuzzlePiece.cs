/*
 * A draggable puzzle piece driven by press and drag events. Pressing grabs the piece and dragging
 * moves it with the pointer. Releasing either snaps it to its solved spot or sends it back to
 * where it was grabbed. The State field gates these steps: a piece is grabbed only when idle, and
 * once matched it stays fixed. Each feedback coroutine first waits for any running Animation clip
 * to finish, and the match animation ends by firing NotifyMatch.
 */
using UnityEngine;
using System;
using System.Collections;
using Syvelix.BravaVo;

public class PuzzlePiece : MonoBehaviour
{
	public BoxCollider _collider;
	public BoxCollider _boardCollider;
	public Vector3 _correctPosition;

	private Vector3 _origin;
	public UISprite _sprite;

	private enum State
	{
		None,
		Grabbed,
		Animating,
		Matched,
		Mismatched
	}

	private State _state = State.None;
	public Action NotifyMatch;

	public UISprite Sprite { get { return _sprite; } }

	void Awake()
	{
		// Awake runs when the prefab is instantiated, before PuzzleController.Start shuffles the
		// pieces. So the solved spot is the piece's authored place, scaled by MINIGAME_SCALE.
		_correctPosition = transform.position * ScreenUtils.MINIGAME_SCALE;
	}

	void Start()
	{
		StartCoroutine(StartPopAnimation());
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	public bool PieceMatched()
	{
		var bounds = _collider.bounds;
		// True when the solved point lies inside the piece's collider. The piece's own z is used,
		// so only x and y decide.
		return bounds.Contains(new Vector3(_correctPosition.x, _correctPosition.y, transform.position.z));
	}

	public bool PieceInsideBoard()
	{
		var boardBounds = _boardCollider.bounds;
		var position = transform.position;

		return boardBounds.Contains(new Vector3(position.x, transform.position.y, transform.position.z));
	}

	public IEnumerator StartPopAnimation()
	{
		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}

		GetComponent<Animation>().Play("PopPiece");

		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
	}

	public IEnumerator StartGrabbAnimation()
	{
		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Grab", false);
		}
		GetComponent<Animation>().Play("PickPiece");

		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}
	}

	public IEnumerator StartMatchedAnimation()
	{
		while (GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}

		if (AudioManager.Instance != null)
			AudioManager.Instance.Play("Match", false);
		// Moves to the solved spot over 0.2 s. At 0.05 s per frame that takes four frames.
		float animationTime = 0.2f;
		float elapsedTime = 0.0f;
		Vector3 origin = transform.position;
		Vector3 destiny = _correctPosition;

		while (elapsedTime < animationTime)
		{
			elapsedTime += Time.deltaTime;
			transform.position = Vector3.Lerp(origin, destiny, elapsedTime / animationTime);
			yield return null;
		}

		transform.position = destiny;

		_sprite.depth = 0;

        Extensions.Fire(NotifyMatch);
	}

    public IEnumerator StartMismatchedAnimation()
	{
		// The shake clip and its sound play only when the piece is released over the board.
		// Elsewhere it just flies back to _origin, the position saved at grab time, and becomes
		// grabbable again.
		if (PieceInsideBoard())
		{
			while (GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}

			if (AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("Mismatch", false);
			}

			GetComponent<Animation>().Play("MismatchPiece");

			while (GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}
		}

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("ReturnToOrigin", false);
		}
		float animationTime = 0.2f;
		float elapsedTime = 0.0f;
		Vector3 origin = transform.position;
		Vector3 destiny = _origin;

		while (elapsedTime < animationTime)
		{
			elapsedTime += Time.deltaTime;
			transform.position = Vector3.Lerp(origin, destiny, elapsedTime / animationTime);
			yield return null;
		}

		transform.position = destiny;
		_state = State.None;
		_sprite.depth = 0;
	}

	void OnDrag(Vector2 delta)
	{
		if (_state == State.Grabbed)
		{
			// Scales the pointer delta from screen pixels to the base resolution. Example: on a
			// 2048-pixel-wide screen with a base width of 1024, a 10-pixel drag moves x by 5 ×
			// MINIGAME_SCALE.
			transform.position = new Vector3(transform.position.x + (delta.x * ScreenUtils.MINIGAME_SCALE / (Screen.width / ScreenUtils.Instance.BaseWidth)),
								transform.position.y + (delta.y * ScreenUtils.MINIGAME_SCALE / (Screen.height / ScreenUtils.Instance.BaseHeight)), transform.position.z);
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			// A piece can be grabbed only from None, so presses are ignored while it is returning
			// or already matched. Depth 1 draws the held piece above the others until its
			// animation sets the depth back to 0.
			if (_state == State.None)
			{
				_state = State.Grabbed;
				_origin = transform.position;
				_sprite.depth = 1;
				StartCoroutine(StartGrabbAnimation());
			}
		}
		else
		{
			if (_state == State.Grabbed)
			{
				if (PieceMatched())
				{
					_state = State.Matched;
					StartCoroutine(StartMatchedAnimation());
				}
				else
				{
					_state = State.Mismatched;
					StartCoroutine(StartMismatchedAnimation());
				}
			}
		}
	}

}
