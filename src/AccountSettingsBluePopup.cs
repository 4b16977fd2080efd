/*
 * Shows the signed-in account's email and subscription state, and lets the user sign out or
 * refresh that data through LoginManager. Each action swaps the note and the close button for a
 * waiting sprite and subscribes to the matching LoginManager success and error events. Whichever
 * handler fires unsubscribes that pair, and OnDestroy removes both pairs if the popup goes first.
 * Errors appear after a 2.5 second delay as a localized message chosen by LoginFeedbackHelper. A
 * successful refresh waits 2.5 seconds before it updates the labels, and a successful sign-out
 * closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccountSettingsBluePopup : AbstractPopup
{
	public Clickable _closeButton;
	public UIPanel _panel;
	public UILabel _title;
	public UILabel _message;
	public UILabel _errorMessage;
	
	public UILabel _signOutButtonLabel;
	public Clickable _signOutButton;
	
	public UILabel _refreshButtonLabel;
	public Clickable _refreshButton;
	
	public UILabel _emailLabel;
	public UILabel _userEmailLabel;
	
	public UILabel _subscriptionLabel;
	public UILabel _userSubscritionLabel;
	
	public GameObject _waitingSprite;
	
	/// <summary>
	/// Wires the three buttons and fills the localized labels. The email and subscription values
	/// are filled only when LoginManager reports an account; otherwise they keep the prefab's text.
	/// </summary>
	public void SetupPopup(string email, string password)
	{
		_signOutButton.AddMethodToCallOnClick(SignOut);
		_refreshButton.AddMethodToCallOnClick(Refresh);
		_closeButton.AddMethodToCallOnClick(Close);
		
		_emailLabel.text = LocationProvider.Instance.GetString("EmailLabelKey");
		_subscriptionLabel.text = LocationProvider.Instance.GetString("Subscription");
		
		_title.text = LocationProvider.Instance.GetString("AccountSettingsTitleKey");
		_message.text = LocationProvider.Instance.GetString("AccountSettingsNoteKey");
		_signOutButtonLabel.text = LocationProvider.Instance.GetString("SignOutButton");
		_refreshButtonLabel.text = LocationProvider.Instance.GetString("RefreshAccountButton");
		
		if (LoginManager.Instance.HasKiwiAccount())
		{
			_userEmailLabel.text = LoginManager.Instance.GetUserEmail();
			_userSubscritionLabel.text = GetSubscriptionType();
		}
		
		// Starts in the idle state: the note is visible, there is no error, the close button is
		// available and there is no spinner.
		_message.gameObject.SetActive(true);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
	}
	
	public override IEnumerator Init()
	{
		yield return null;
	}
	
	public override IEnumerator Exit()
	{
		yield return null;
	}
	
	public void LateUpdate()
	{
		// Escape handling only runs while the close button is shown, so a pending
		// request is not dismissed by the back key.
		if(_closeButton.gameObject.activeSelf)
		{
			UpdateEscapeButton(null);
		}
	}
	
	protected void SignOut()
	{
		ShowWaitingSprite();
		// Disabling the collider stops a second tap from starting another request. It is turned
		// back on only by ShowErrorMessage, because a successful sign-out closes the popup.
		_signOutButton.GetComponent<Collider>().enabled = false;
		
		RegisterSignOutEvents();
		LoginManager.Instance.SignOut();
	}
	
	protected void Refresh()
	{
		ShowWaitingSprite();
		// Both fetches start, but only the subscription fetch's events are handled, so that fetch
		// alone ends the waiting state.
		LoginManager.Instance.FetchKiwiAccount();
		LoginManager.Instance.FetchAccountSubscriptions();
		RegisterFetchAccountSubscriptionsEvents();
	}
	
	private void ShowWaitingSprite()
	{
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
		_waitingSprite.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Returns to the dismissible layout but leaves both the note and the error hidden.
	/// </summary>
	private void HideWaitingSprite()
	{
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
	}
	
	private void ShowErrorMessage(string message)
	{
		_signOutButton.GetComponent<Collider>().enabled = true;
		_refreshButton.GetComponent<Collider>().enabled = true;
		
		_errorMessage.text = message;
		_message.gameObject.SetActive(false);
		_errorMessage.gameObject.SetActive(true);
		_waitingSprite.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(true);
	}
	
	protected void OnServerError(string message)
	{
		// The server code is mapped to a localization key before it is localized. For example,
		// "SERVER_ERROR_INVALID_CREDENTIAL" becomes "SignInCredentialNotFound".
		string messageToChange = LoginFeedbackHelper.GetErrorFeedbackMessage(message);
		ShowErrorMessage(LocationProvider.Instance.GetString(messageToChange));
	}
	
	private void RegisterFetchAccountSubscriptionsEvents()
	{
		LoginManager.Instance.OnFetchAccountSubscriptionsSuccessEvent += OnFetchAccountSubscriptionSuccess;
		LoginManager.Instance.OnFetchAccountSubscriptionsErrorEvent += OnFetchAccountSubscriptionError;
	}
	
	private void UnregisterFetchAccountSubscriptionsEvents()
	{
		LoginManager.Instance.OnFetchAccountSubscriptionsSuccessEvent -= OnFetchAccountSubscriptionSuccess;
		LoginManager.Instance.OnFetchAccountSubscriptionsErrorEvent -= OnFetchAccountSubscriptionError;
	}
	
	private void RegisterSignOutEvents()
	{
		LoginManager.Instance.OnSignOutSuccessEvent += OnSignOutSuccess;
		LoginManager.Instance.OnSignOutErrorEvent += OnSignOutError;
	}
	
	private void UnregisterSignOutEvents()
	{
		LoginManager.Instance.OnSignOutSuccessEvent -= OnSignOutSuccess;
		LoginManager.Instance.OnSignOutErrorEvent -= OnSignOutError;
	}
	
	/// <summary>
	/// Removes both handler pairs so LoginManager.Instance keeps no delegates to this destroyed
	/// popup. Removing a handler that was never added does nothing for a C# event.
	/// </summary>
	private void OnDestroy()
	{
		UnregisterSignOutEvents();
		UnregisterFetchAccountSubscriptionsEvents();
	}
	
	/// <summary>
	/// Runs on this MonoBehaviour, so the delayed error is dropped if the popup is destroyed during
	/// the 2.5 seconds.
	/// </summary>
	private IEnumerator WaitAndError(string message)
	{
		yield return new WaitForSeconds(2.5f);
		OnServerError(message);
	}
	
	private string GetSubscriptionType()
	{
		if (SubscriptionManager.Instance.Subscribed)
		{
			return LocationProvider.Instance.GetString("SettingsMenuItemIsSubscribed");
		}
		
		return LocationProvider.Instance.GetString("SettingsMenuItemIsNotSubscribed");
	}
	
	private IEnumerator OnRefreshAccountSuccess()
	{
		yield return new WaitForSeconds(2.5f);
		
		_userEmailLabel.text = LoginManager.Instance.GetUserEmail();
		_userSubscritionLabel.text = GetSubscriptionType();
		
		HideWaitingSprite();
		_refreshButton.GetComponent<Collider>().enabled = true;
	}
	
	private void OnSignOutError(string message)
	{
		// Unsubscribing first means each sign-out attempt handles at most one response. The next
		// SignOut registers the pair again.
		UnregisterSignOutEvents();
		
		StartCoroutine(WaitAndError(message));
	}
	
	private void OnSignOutSuccess(string message)
	{
		UnregisterSignOutEvents();

		_userEmailLabel.text = string.Empty;
		_subscriptionLabel.text = string.Empty;
		Close();
	}
	
	private void OnFetchAccountSubscriptionError(string message)
	{
		UnregisterFetchAccountSubscriptionsEvents();
		
		StartCoroutine(WaitAndError(message));
	}
	
	private void OnFetchAccountSubscriptionSuccess(string message)
	{
		// The label update is deferred to OnRefreshAccountSuccess, which waits 2.5 seconds and
		// then re-enables the refresh collider.
		UnregisterFetchAccountSubscriptionsEvents();
		StartCoroutine(OnRefreshAccountSuccess());
	}
}
