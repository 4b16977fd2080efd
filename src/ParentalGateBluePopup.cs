/*
 * Shows a three-digit number spelled out in words, and closes only when the matching digits are
 * tapped on ParentalKey buttons, then runs Next. Key presses are appended to result. At three
 * characters the entry is compared, and a miss resets the keys and plays the Shake animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParentalGateBluePopup : ParentalGatePopup
{
	public Clickable _submitButton;
	public Clickable _closeButton;
	public UIPanel _panel;
	public UIInput _numberInput;
	public UILabel _title;
	public UILabel _message;
	public UILabel _errorMessage;
	public UILabel _submitButtonLabel;
	public UILabel _bottomText;
	
	public GameObject _waitingSprite;
	public UILabel _countdown;
	public UILabel _randomNumber;
	public UILabel _number;
	
	public List<ParentalKey> keys;
	
	private CarrierBillingPhoneInputPopup popup;
	
	private System.Action _next;
	
	private int numberMaxLength = 3;

	private string numberInWords = "";

	public static string textNumber = "";
	
	private string result = "";
	
	public System.Action Next {

		get {

			return _next;
		}
		set {

			_next = value;
		}
	}

	public void SetupPopup(System.Action<string,string> submitCallback, System.Action closeCallback)
	{
		numberInWords = "";
		textNumber = "";
		result = "";
		
		_closeButton.AddMethodToCallOnClick (close);
		
		int number = 0;
		foreach(ParentalKey key in keys)
		{
			key.InputAction += HandleInput;
		}

		// The digits are joined into the static textNumber, so 4, 0, 7 gives "407". The words for
		// four, zero and seven go into the label, each followed by a space.
		for (int i = 1; i <= 3; i ++) {
			number = GetRandomNumber();
			textNumber = textNumber + number;
			numberInWords = numberInWords + GetWord(number) + " ";
		}

		Debug.Log ("Number: " + textNumber);

		_randomNumber.text = numberInWords;
	}
	
	public void close()
	{
		Close ();
	}
	
	private void HandleInput (string keyPressed)
	{
		// "X" is the clear key: it resets the entry and the key visuals without checking anything.
		if (keyPressed.Equals ("X")) {
			result = "";
			foreach (ParentalKey key in keys) {
				key.Reset ();
			}
		} else {
			result = result + keyPressed;

			//Control every key press
			if (result.Length == numberMaxLength) {
				if (result.Equals (textNumber)) { 
					Debug.Log ("Correct next window");
					Close ();
					// Next must be set before a correct entry, because it is invoked without a
					// null check.
					Next.Invoke ();
				} else {
					Debug.Log ("Incorrect reset pin");
					result = "";
					foreach (ParentalKey key in keys) {
						key.Reset ();
					}
					GetComponent<Animator> ().Play ("Shake");
				}
			}
		}
	}

	public override IEnumerator Init()
	{
		yield return null;
	}
	
	public override IEnumerator Exit()
	{
		yield return null;
	}
	
	protected override void Submit()
	{
		Debug.Log ("submit");
		Debug.Log (IsValidNumber (textNumber, _numberInput.value));
	}

	public override void OnError (string errorMessage)
	{

	}
}
