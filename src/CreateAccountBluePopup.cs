/*
 * Runs an account-creation form in a popup. Submit lowercases the email, locks the form and
 * validates it through LoginManager, then calls SignUp. A successful sign-up goes straight on to
 * SignIn with the same stored credentials, and a successful sign-in closes the popup and opens a
 * generic success popup. Each step subscribes to LoginManager events just before its request and
 * unsubscribes inside its handler. Server errors appear after a five-second delay.
 */
using System.Collections;
using UnityEngine;

public class CreateAccountBluePopup : AbstractPopup
{
	public Clickable _closeButton;

	public UIPanel _panel;

	public UILabel _title;

	public UILabel _message;

	public UILabel _errorMessage;

	public UILabel _submitButtonLabel;

	public Clickable _submitButton;

	public UILabel _emailLabel;

	public UIInput _emailInput;

	public UILabel _passwordLabel;

	public UIInput _passwordInput;

	public GameObject _waitingSprite;

	/// <summary>
	/// Set by SetupPopup and again by Submit, so OnSignUpSuccess can sign in without reading the
	/// inputs again.
	/// </summary>
	private string _email;

	private string _password;

	/// <summary>
	/// Must run before use because it wires the buttons. The password is prefilled only when it is
	/// non-empty and the input exists, but the email input is set in every case.
	/// </summary>
	public void SetupPopup(string email, string password)
	{
		_email = email;
		_password = password;
		_submitButton.AddMethodToCallOnClick(Submit);
		_closeButton.AddMethodToCallOnClick(Close);
		_emailLabel.text = LocationProvider.Instance.GetString("EmailLabelKey");
		_emailInput.defaultText = LocationProvider.Instance.GetString("EmailLabelKey");
		_passwordLabel.text = LocationProvider.Instance.GetString("PasswordLabelKey");
		_passwordInput.defaultText = LocationProvider.Instance.GetString("PasswordLabelKey");
		_title.text = LocationProvider.Instance.GetString("CreateAccountTitleKey");
		_message.text = LocationProvider.Instance.GetString("CreateAccountNoteKey");
		_submitButtonLabel.text = LocationProvider.Instance.GetString("Submit");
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
	/// The back key is handled only while the close button is shown.
	/// </summary>
	public void LateUpdate()
	{
		if (_closeButton.gameObject.activeSelf)
		{
			UpdateEscapeButton();
		}
	}

	protected void Submit()
	{
		_email = _emailInput.value.ToLower();
		_password = _passwordInput.value;
		
		// The inputs and the submit collider are locked before validation so a second tap can't
		// start another request. ShowErrorMessage unlocks them.
		_passwordInput.enabled = false;
		_emailInput.enabled = false;
		_submitButton.GetComponent<Collider>().enabled = false;

		bool emailValid = LoginManager.IsEmailValid(_email);
		bool passwordValid = LoginManager.IsPasswordValid(_password);

		// When both checks fail, only the email error is shown.
		if (emailValid && passwordValid)
		{
			ShowWaitingSprite();
			// Handlers are attached before SignUp so a result raised during the call still reaches
			// them.
			RegisterSignUpEvents();
			LoginManager.Instance.SignUp(_email, _password);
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
	/// Hiding the close button also makes LateUpdate ignore the back key while the request is
	/// pending.
	/// </summary>
	private void ShowWaitingSprite()
	{
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
		_waitingSprite.gameObject.SetActive(true);
	}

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
		ShowErrorMessage(LocationProvider.Instance.GetString("InvalidPasswordLength"));
	}

	/// <summary>
	/// LoginFeedbackHelper maps the server message to a localization key, which is then translated.
	/// </summary>
	protected void OnServerError(string message)
	{
		string errorFeedbackMessageID = LoginFeedbackHelper.GetErrorFeedbackMessage(message);
		ShowErrorMessage(LocationProvider.Instance.GetString(errorFeedbackMessageID));
	}

	private void RegisterSignUpEvents()
	{
		LoginManager.Instance.OnSignUpSuccessEvent += OnSignUpSuccess;
		LoginManager.Instance.OnSignUpErrorEvent += OnSignUpError;
	}

	private void UnregisterSignUpEvents()
	{
		LoginManager.Instance.OnSignUpSuccessEvent -= OnSignUpSuccess;
		LoginManager.Instance.OnSignUpErrorEvent -= OnSignUpError;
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
	/// Drops both handler pairs in case the popup is destroyed mid-request. Removing a handler that
	/// was never added leaves a C# event unchanged.
	/// </summary>
	private void OnDestroy()
	{
		UnregisterSignUpEvents();
		UnregisterSignInEvents();
	}

	private IEnumerator WaitAndError(string message)
	{
		yield return new WaitForSeconds(5.0f);
		OnServerError(message);
	}


	private void OnSignUpError(string message)
	{
		UnregisterSignUpEvents();
		StartCoroutine(WaitAndError(message));
	}

	/// <summary>
	/// Swaps sign-up handlers for sign-in ones, so the new account is logged in without a second
	/// form.
	/// </summary>
	private void OnSignUpSuccess(string message)
	{
		UnregisterSignUpEvents();
		RegisterSignInEvents();
		LoginManager.Instance.SignIn(_email, _password);
	}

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
