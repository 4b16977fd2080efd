/*
 * Runs the number parental gate. SetupPopup shuffles the digits 1 to 9, shows the first three as
 * localized words and wires every ParentalButton to HandleInput. Entering those three in order
 * plays the exit animation, calls the success callback and closes. A wrong digit shakes the
 * content, resets the keys and restarts from the first digit. An outside click, escape, or 30
 * seconds of updates ends the gate as a failure, and _isClosingPopup makes only the first outcome
 * get logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ParentalGateOrangePopup : AbstractPopup
{
	private float _inactivityTime;
	private bool _isClosingPopup;

	/// <summary>
	/// Only the first _numbersToMatch entries of the shuffled list are asked for.
	/// </summary>
	private const int _numbersToMatch = 3;
	private const int _minNumber = 1;
	private const int _maxNumber = 9;

	private int _currentNumberIndex;
	private const float _maxInactivityTime = 30f;
	/// <summary>
	/// Counts each wrong digit plus the final successful attempt; LogCompleteParentalGate reports
	/// it and then clears it.
	/// </summary>
	private int _unlockTries;

	public UILabel _title;
	public UILabel _description;
	public UILabel _randomNumbers;

	public List<ParentalButton> _keys;

	public Animation _contentAnimation;
	public Animation _lupiAnimation;

	private List<int> _chosenNumbers;
	Action OnSuccessCallback;

	public void SetupPopup (Action onSuccessCallback)
	{
		// Uses +=, so calling SetupPopup twice on the same instance registers the callback twice.
		OnSuccessCallback += onSuccessCallback;

		_title.text = LocationProvider.Instance.GetString("NumbersParentalGateTitle1");
		_description.text = LocationProvider.Instance.GetString("NumbersParentalGateTitle2");

		var secretMessage = LocationProvider.Instance.GetString("NumbersParentalGateStringSecret");

		_wrapper.CloseWhenClickOutside = OnClose;

		foreach (var key in _keys)
		{
			key.InputAction += HandleInput;
		}

		_chosenNumbers = UniqueRandomGenerator(_minNumber, _maxNumber);
		// The secret message format takes three placeholders, filled with the first three shuffled
		// numbers.
		_randomNumbers.text = string.Format(secretMessage, GetLocalizedNumber(_chosenNumbers[0]), GetLocalizedNumber(_chosenNumbers[1]), GetLocalizedNumber(_chosenNumbers[2]));

		PopupIn();
	}

	void LateUpdate ()
	{
		InactivtyChecker();

		UpdateEscapeButton(OnClose);
	}

	/// <summary>
	/// Accumulates frame time. Once the total passes 30 seconds, PopupOut is started on every
	/// frame, but only the first run gets past the _isClosingPopup check.
	/// </summary>
	void InactivtyChecker ()
	{
		_inactivityTime += Time.deltaTime;

		if(_inactivityTime > _maxInactivityTime)
		{
			StartCoroutine(PopupOut(false));
		}
	}

	/// <summary>
	/// Shuffles by giving each number a random int key in a SortedList and reading the values back
	/// in key order; for 1 to 9, all nine values come back in random order.
	/// </summary>
	List<int> UniqueRandomGenerator(int minNumber, int maxNumber)
	{
		System.Random random = new System.Random();

		SortedList<int, int> sortedNumbers = new SortedList<int, int>();

		//Adding all numbers from minRange to maxRange on a
		//sortedList with a random generated key.
		for(int i=minNumber; i <= maxNumber; i++)
		{
			sortedNumbers.Add(random.Next(),i);
		}
			
		//Now all numbers have a random position.
		return sortedNumbers.Values.ToList();
	}

	string GetLocalizedNumber (int number)
	{
		return LocationProvider.Instance.GetString("NumbersParentalGateValue" + number);
	}

	/// <summary>
	/// Advances through _chosenNumbers on each correct digit. A mismatch sets the index back to
	/// zero, so the whole sequence must be typed again. Example with 7, 2, 5: pressing 7, 2, 9
	/// resets, and then 7, 2, 5 succeeds.
	/// </summary>
	void HandleInput (int keyPressed)
	{
		// Once all three digits have matched, any further presses are ignored.
		if(_currentNumberIndex < _numbersToMatch)
		{
			if(_chosenNumbers[_currentNumberIndex] != keyPressed)
			{
				PlayErrorFeedback();	

				_currentNumberIndex = 0;

				_unlockTries++;
			}
			else
			{
				_currentNumberIndex++;

				if(_currentNumberIndex >= _numbersToMatch && _isClosingPopup == false)
				{
					_unlockTries++;

					StartCoroutine(PopupOut(true));	
				}
			}			
		}
	}

	void OnClose ()
	{
		StartCoroutine(PopupOut(false));
	}

	void PopupIn ()
	{
		_lupiAnimation.Play("LupiMoveIn");
		_contentAnimation.Play("FadeIn");
	}

	/// <summary>
	/// Plays both exit animations and waits until neither is playing. It then calls the callback
	/// only on success, logs the outcome and closes. The flag turns later calls into no-ops, so a
	/// success and a timeout cannot both be reported.
	/// </summary>
	IEnumerator PopupOut (bool success)
	{
		if(_isClosingPopup == false)
		{
			_isClosingPopup = true;

			_lupiAnimation.Play("LupiMoveOut");
			_contentAnimation.Play("FadeOut");

			while (_lupiAnimation.isPlaying || _contentAnimation.isPlaying)
			{
				yield return null;
			}

			if(success == true && OnSuccessCallback != null)
			{
				OnSuccessCallback();
			}

			LogCompleteParentalGate("number", success);

			Close();
		}
	}

	void PlayErrorFeedback ()
	{
		if(_isClosingPopup == false)
		{
			_contentAnimation.Play("ShakeFast");

			ResedParentalButtons();
		}
	}

	void ResedParentalButtons ()
	{
		foreach(var key in _keys)
		{
			key.Reset();
		}
	}

	public override System.Collections.IEnumerator Init ()
	{
		yield return null;
	}

	public override System.Collections.IEnumerator Exit ()
	{
		yield return null;
	}

	void LogCompleteParentalGate (string type, bool status)
	{
		var analyticParameters = new Dictionary<string, string>()
		{
			{"Type", type},
			{"Number of Tries", _unlockTries.ToString()},
			{"Success", status.ToString()},
		};
		// Cleared after being read, so the next completion starts counting from zero.
		_unlockTries = 0;
		AnalyticsManager.Instance.LogEvent("Complete Parental Gate", analyticParameters, TrackingGroup.UXConversion);
	}
}
