/*
 * Runs a sign-in form in a popup. SetupPopup localizes the texts, prefills the fields and wires
 * the submit, forgot-password and close buttons. Submit lowercases the email, locks the form and
 * validates both fields through LoginManager. If both pass, it shows the waiting sprite and calls
 * SignIn with handlers attached. Success closes this popup and opens a generic success popup.
 * Validation errors show at once and server errors after 2.5 seconds, both re-enabling the form.
 */
using System.Collections;
using UnityEngine;

public class SignInBluePopup : AbstractPopup
{
	public const int MinPasswordLength = 6;

	public const int MaxPasswordLength = 14;

	public Clickable _closeButton;

	public UIPanel _panel;

	public UILabel _title;

	public UILabel _message;

	public UILabel _errorMessage;

	public UILabel _submitButtonLabel;

	public Clickable _submitButton;

	public UILabel _forgotPasswordButtonLabel;

	public Clickable _forgotPasswordButton;

	public UILabel _emailLabel;

	public UIInput _emailInput;

	public UILabel _passwordLabel;

	public UIInput _passwordInput;

	public GameObject _waitingSprite;

	/// <summary>
	/// The password is prefilled only when it is non-empty and the input exists; the email input is
	/// set unconditionally.
	/// </summary>
	public void SetupPopup(string email, string password)
	{
		_submitButton.AddMethodToCallOnClick(Submit);
		_forgotPasswordButton.AddMethodToCallOnClick(RetrievePassword);
		_closeButton.AddMethodToCallOnClick(Close);
		_emailLabel.text = LocationProvider.Instance.GetString("EmailLabelKey");
		_emailInput.defaultText = LocationProvider.Instance.GetString("EmailLabelKey");
		_passwordLabel.text = LocationProvider.Instance.GetString("PasswordLabelKey");
		_passwordInput.defaultText = LocationProvider.Instance.GetString("PasswordLabelKey");
		_title.text = LocationProvider.Instance.GetString("SignInTitleKey");
		_message.text = LocationProvider.Instance.GetString("SignInNoteKey");
		_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit");
		_forgotPasswordButtonLabel.text = LocationProvider.Instance.GetString("ForgotPasswordKey");
		_message.gameObject.SetActive(true);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
		
		if (!string.IsNullOrEmpty(password) && _passwordInput != null)
		{
			_passwordInput.value = password;
		}
		_emailInput.value = email;
	}

	override public IEnumerator Init()
	{
		yield return null;
	}

	override public IEnumerator Exit()
	{
		yield return null;
	}

	/// <summary>
	/// The back key closes the popup only while the close button is shown.
	/// </summary>
	public void LateUpdate()
	{
		if (_closeButton.gameObject.activeSelf)
		{
			UpdateEscapeButton();
		}
	}

	/// <summary>
	/// Opens the password-reset page through Application.OpenURL and leaves this popup open.
	/// </summary>
	protected void RetrievePassword()
	{
		Application.OpenURL("http://accounts.example/service/RequestPasswordReset.html");
	}

	protected void Submit()
	{
		string email = _emailInput.value.ToLower();
		string password = _passwordInput.value;

		// Locked before validation so repeated taps start no second request; ShowErrorMessage
		// unlocks.
		_passwordInput.enabled = false;
		_emailInput.enabled = false;
		_submitButton.GetComponent<Collider>().enabled = false;

		bool emailValid = LoginManager.IsEmailValid(email);
		bool passwordValid = LoginManager.IsPasswordValid(password);

		// If both checks fail, only the invalid-email message appears.
		if (emailValid && passwordValid)
		{
			ShowWaitingSprite();
			RegisterSignInEvents();
			LoginManager.Instance.SignIn(email, password);
		}
		else if (!emailValid)
		{
			OnInvalidEmail();
		}
		else // (!passwordValid)
		{
			OnInvalidPassword();
		}
	}

	/// <summary>
	/// With the close button hidden, LateUpdate stops handling the back key until a result arrives.
	/// </summary>
	private void ShowWaitingSprite()
	{
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
		_waitingSprite.gameObject.SetActive(true);
	}

	/// <summary>
	/// Reverses the lock from Submit and the waiting view, showing the error in place of the note.
	/// </summary>
	private void ShowErrorMessage(string message)
	{
		_emailInput.enabled = true;
		_passwordInput.enabled = true;
		_submitButton.GetComponent<Collider>().enabled = true;
		_errorMessage.text = message;
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(true);
	}

	protected void OnInvalidEmail()
	{
		ShowErrorMessage(LocationProvider.Instance.GetString("InvalidEmailErrorMessageKey"));
	}

	protected void OnInvalidPassword()
	{
		ShowErrorMessage(LocationProvider.Instance.GetString("InvalidPasswordErrorMessageKey"));
	}

	/// <summary>
	/// The server message is mapped to a localization key, then translated.
	/// </summary>
	protected void OnServerError(string message)
	{
		string errorFeedbackMessageID = LoginFeedbackHelper.GetErrorFeedbackMessage(message);
		ShowErrorMessage(LocationProvider.Instance.GetString(errorFeedbackMessageID));
	}

	private void RegisterSignInEvents()
	{
		LoginManager.Instance.OnSignInSuccessEvent += OnSignInSuccess;
		LoginManager.Instance.OnSignInErrorEvent += OnSignInError;
	}
	
	private void UnregisterSignInEvents()
	{
		LoginManager.Instance.OnSignInSuccessEvent -= OnSignInSuccess;
		LoginManager.Instance.OnSignInErrorEvent -= OnSignInError;
	}

	/// <summary>
	/// Clears the handlers if the popup dies mid-request; removing unadded handlers has no effect.
	/// </summary>
	private void OnDestroy()
	{
		UnregisterSignInEvents();
	}

	private IEnumerator WaitAndError(string message)
	{
		yield return new WaitForSeconds(2.5f);
		OnServerError(message);
	}

	/// <summary>
	/// Unsubscribing first makes each attempt's handlers fire once; the next Submit attaches them
	/// again.
	/// </summary>
	private void OnSignInError(string message)
	{
		UnregisterSignInEvents();
		StartCoroutine(WaitAndError(message));
	}

	private void OnSignInSuccess(string message)
	{
		UnregisterSignInEvents();
		Close();
		WindowsManager.Instance.ShowGenericSuccessBluePopup(LocationProvider.Instance.GetString("SignInSuccessTitleKey"), LocationProvider.Instance.GetString("SignInSuccessMessageKey"), LocationProvider.Instance.GetString("SignInSuccessButtonTextKey"));
	}
}
