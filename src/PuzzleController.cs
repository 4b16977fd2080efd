/*
 * Shuffles a puzzle's pieces across the spawn slots and pulls any piece that sticks out past the
 * camera's side edges back into view. It then counts the matches that the pieces report. When
 * every piece has reported, FadeBoard runs the ending: it fires NotifyFadeBoard, shows the
 * finished image while the pieces fade out, hides the board, waits six seconds, fades the image
 * and fires NotifyEnd.
 */
using UnityEngine;
using System.Collections;
using Syvelix.BravaVo;

public class PuzzleController : MonoBehaviour
{
	public PuzzlePiece[] _pieces;
	public Transform[] _spawnPositions;
	public GameObject _board;
	public UIPanel _imagePanel;
	public UIPanel _panel;

	private int _piecesMatched = 0;

	public System.Action NotifyFadeBoard;
	public System.Action NotifyEnd;

	void Start()
	{
		// This is a forward Fisher–Yates shuffle, so each piece gets its own spawn slot. Step i
		// swaps slot i with a random slot from i to the end, because Random.Range's integer
		// maximum is exclusive. _spawnPositions needs at least as many entries as _pieces.
		int[] slotOrder = new int[_pieces.Length];
		for (int i = 0; i < slotOrder.Length; ++i)
		{
			slotOrder [i] = i;
		}

		for (int i = 0; i < _pieces.Length; ++i)
		{
			int idx = Random.Range(i, _pieces.Length);

			int tmp = slotOrder[i];
			slotOrder[i] = slotOrder[idx];
			slotOrder[idx] = tmp;

			_pieces[i].transform.localPosition = _spawnPositions[slotOrder[i]].localPosition;
			_pieces[i].NotifyMatch = PieceMatched;
		}

		AdjustPositionToAspectRatio();

		_imagePanel.gameObject.SetActive(false);
	}

	void AdjustPositionToAspectRatio()
	{
		// Uses the camera's aspect ratio as the half-width of the view around its x. A piece past
		// an edge moves in by the overrun plus a tenth of its width. Example: left -1.6, minX -1.5
		// and width 0.4 give a shift of 0.14.
		float maxX = Camera.main.transform.position.x + Camera.main.aspect;
		float minX = Camera.main.transform.position.x - Camera.main.aspect;

		for(int i = 0; i < _spawnPositions.Length; ++i)
		{
			var sprite = _pieces[i].Sprite;

			float width = sprite.width * sprite.transform.lossyScale.x;
			float left = sprite.transform.position.x - width/2;
			float right = sprite.transform.position.x + width/2;
			float margin = width/10;

			var translatePosition = sprite.transform.position;

			if(left < minX)
			{
				translatePosition.x += minX - left + margin;
				_pieces[i].transform.position = translatePosition;
			}
			else if(right > maxX)
			{
				translatePosition.x += maxX - right - margin;
				_pieces[i].transform.position = translatePosition;
			}
		}
	}

	void PieceMatched()
	{
		// Each piece calls this once, at the end of its match animation.
		++_piecesMatched;

		if (_piecesMatched >= _pieces.Length)
			StartCoroutine(FadeBoard());
	}

	public IEnumerator FadeOutPieces()
	{
		yield return StartCoroutine(_panel.AlphaFade(1f, 0f, 1f));
	}

	IEnumerator FadeBoard()
	{
		Extensions.Fire(NotifyFadeBoard);

		if (AudioManager.Instance != null)
		{
			AudioManager.Instance.Play("Victory", false);
		}

		_imagePanel.gameObject.SetActive(true);
		yield return StartCoroutine(FadeOutPieces());
		_board.SetActive(false);

		yield return new WaitForSeconds(6f);
		yield return StartCoroutine(FadeOutImage());

		Extensions.Fire(NotifyEnd);
	}

	IEnumerator FadeOutImage()
	{
		yield return StartCoroutine(_imagePanel.AlphaFade(1f, 0f, 1f));
		_imagePanel.gameObject.SetActive(false);
	}

}
