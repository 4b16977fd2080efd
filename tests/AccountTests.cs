/*
 * Drives the account features of the running game through deep links, console commands typed into
 * it and direct LoginManager calls, then checks the popups, the LoginManager state and the log
 * lines that follow. The GameSession of the "Game" collection is shared by its test classes, so
 * the constructor and Dispose both bring back the World scene and sign out, and each test starts
 * signed out. Asynchronous results are awaited with Engine.RunUntil. Checks based on the log only
 * read lines logged after a LogMark taken just before the action.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static SubscriptionTests;

/// The account: sign-up and sign-in with typed e-mail and password, their refusals, sign-out,
/// the account settings, the token sign-in at the next launch and the native account flow.
[Collection("Game")]
public class AccountTests : IDisposable
{
	readonly GameSession _session;

	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each test, whatever
	/// the previous one left signed in.
	/// </summary>
	public AccountTests(GameSession session)
	{
		_session = session;
		session.EnsureWorld();
		if (LoginManager.Instance.IsUserLogged()) SignOut();
	}

	/// <summary>
	/// This repeats the reset after the test, so the next class in the collection does not inherit
	/// this test's account.
	/// </summary>
	public void Dispose()
	{
		_session.EnsureWorld();
		if (LoginManager.Instance.IsUserLogged()) SignOut();
	}

	[Fact]
	public void SignUpWithATypedEmailAndPasswordSignsInAndTheLogoutLinkSignsOut()
	{
		// The predicate passed to Url is what the link must bring about. A false result fails the
		// test with the given message.
		Assert.True(_session.Url("bravavo://signup", () => Shown<CreateAccountBluePopup>() != null), "no sign-up popup");
		// Every console command is expected to answer with an empty string, so any text it returns
		// fails the assertion.
		Assert.Equal("", _session.Game.RunCommand("type CreateAccountBluePopup/emailInput Ana@Example.com"));
		Assert.Equal("", _session.Game.RunCommand("type CreateAccountBluePopup/passwordInput secret1"));
		Assert.Equal("", _session.Game.RunCommand("click CreateAccountBluePopup/submitButton"));

		Assert.True(Engine.RunUntil(() => Shown<GenericSuccessBluePopup>() != null, 5f), "no welcome");
		Assert.Contains(LocationProvider.Instance.GetString("SignInSuccessTitleKey"), Labels(Shown<GenericSuccessBluePopup>()));
		Assert.True(Engine.RunUntil(() => Shown<CreateAccountBluePopup>() == null, 5f), "the sign-up popup stays");
		Assert.True(LoginManager.Instance.HasKiwiAccount());
		Assert.Equal("ana@example.com", LoginManager.Instance.GetUserEmail());

		Assert.Equal("", _session.Game.RunCommand("click GenericSuccessBluePopup/submitButton"));
		// A stack size of 0 means that closing the welcome left no window open.
		Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f), "the welcome stays");
		Assert.True(_session.Url("bravavo://logout", () => !LoginManager.Instance.IsUserLogged()), "still signed in");
	}

	[Fact]
	public void SignInRefusesAWrongPasswordAndAnEmptyEmailWithTheirMessagesAndTakesTheRightOnes()
	{
		// The account is created directly through LoginManager, so the popup under test only
		// handles sign-in.
		SignUp("bo@example.com", "secret2");
		Assert.True(_session.Url("bravavo://signin", () => Shown<SignInBluePopup>() != null), "no sign-in popup");
		SignInBluePopup popup = Shown<SignInBluePopup>();

		Submit("bo@example.com", "wrong22");
		// The back key waits while the request runs, as the hidden close button does.
		Assert.Equal("", _session.Game.RunCommand("back"));
		Engine.RunFrames(5);
		// After the back key and five frames, the same popup instance must still be shown, because
		// the request is still running.
		Assert.Same(popup, Shown<SignInBluePopup>());
		// The error label only becomes visible once the refused request has come back.
		Assert.True(Engine.RunUntil(() => popup._errorMessage.gameObject.activeInHierarchy, 5f), "the wrong password was taken");
		Assert.Equal(LocationProvider.Instance.GetString("SignInCredentialNotFound"), popup._errorMessage.text);
		Submit("", "secret2");
		// This is read right after Submit's five frames with no RunUntil, so the empty-address
		// refusal must show within those frames.
		Assert.Equal(LocationProvider.Instance.GetString("InvalidEmailErrorMessageKey"), popup._errorMessage.text);
		Assert.False(LoginManager.Instance.IsUserLogged());

		Submit("bo@example.com", "secret2");
		Assert.True(Engine.RunUntil(() => Shown<GenericSuccessBluePopup>() != null, 5f), "no welcome");
		Assert.True(LoginManager.Instance.IsUserLogged());
		Assert.Equal("bo@example.com", LoginManager.Instance.GetUserEmail());
	}

	[Fact]
	public void AccountSettingsShowTheSignedInAccountAndSignOut()
	{
		SignUp("cy@example.com", "secret3");
		// Sign-in is called explicitly after SignUp, and the test waits until the user counts as
		// logged in.
		LoginManager.Instance.SignIn("cy@example.com", "secret3");
		Assert.True(Engine.RunUntil(() => LoginManager.Instance.IsUserLogged(), 5f));

		OpenSettingsRow(_session, "ListItemAccountSettings");
		Assert.True(Engine.RunUntil(() => Shown<AccountSettingsBluePopup>() != null, 5f), "no account settings");
		AccountSettingsBluePopup popup = Shown<AccountSettingsBluePopup>();
		Assert.Equal("cy@example.com", popup._userEmailLabel.text);
		// No test here subscribes, so the label shows the not-subscribed text.
		Assert.Equal(LocationProvider.Instance.GetString("SettingsMenuItemIsNotSubscribed"), popup._userSubscritionLabel.text);
		// The click path is built from the popup object's own name rather than from its type name.
		Assert.Equal("", _session.Game.RunCommand("click " + popup.name + "/signOutButton"));
		Assert.True(Engine.RunUntil(() => Shown<AccountSettingsBluePopup>() == null, 5f), "the account settings stay");
		Assert.False(LoginManager.Instance.HasKiwiAccount());
	}

	[Fact]
	public void NextLaunchSignsInWithTheSavedTokenAndNotOnceSignedOut()
	{
		SignUp("di@example.com", "secret4");
		LoginManager.Instance.SignIn("di@example.com", "secret4");
		Assert.True(Engine.RunUntil(() => LoginManager.Instance.IsUserLogged(), 5f));

		// The mark is taken before Open, so a sign-in logged earlier in the session cannot satisfy
		// the check.
		int mark = _session.LogMark;
		Open();
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("[LoginManager] OnSignInSuccess: di@example.com")), 5f), "no token sign-in");

		SignOut();
		mark = _session.LogMark;
		Open();
		Engine.RunFrames(5);
		// The absence of a sign-in is only checked over the five frames run above.
		Assert.DoesNotContain(_session.LogSince(mark), line => line.Contains("[LoginManager] OnSignInSuccess"));
	}

	[Fact]
	public void NativeAccountFlowEndsSignedInAndOffersTheTrialScreen()
	{
		int mark = _session.LogMark;
		// This flow gets a 10-second limit, twice the 5 seconds used elsewhere, and it ends when
		// its success line appears in the log.
		Assert.True(_session.Url("bravavo://open_popup/create_account",
			() => _session.LogSince(mark).Any(line => line.Contains("[LoginManager] OnAccountFlowFinishedSuccessfuly")), 10f), "the flow did not end");
		Assert.True(LoginManager.Instance.HasKiwiAccount());
		Assert.Equal("parent@example.com", LoginManager.Instance.GetUserEmail());
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Trial subscription screen ends")), 5f), "no trial screen");
	}

	void SignUp(string email, string password)
	{
		int mark = _session.LogMark;
		LoginManager.Instance.SignUp(email, password);
		// The helper waits for the OnSignUp log line logged after its own mark and fails if the
		// line is missing after 5 seconds.
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("[LoginManager] OnSignUp")), 5f));
	}

	static void SignOut()
	{
		LoginManager.Instance.SignOut();
		// The result of RunUntil is ignored, so a sign-out that never completes does not fail the
		// constructor or Dispose.
		Engine.RunUntil(() => !LoginManager.Instance.IsUserLogged(), 5f);
	}

	/// Types the e-mail and password into the sign-in popup and taps its submit button.
	void Submit(string email, string password)
	{
		Assert.Equal("", _session.Game.RunCommand("type SignInBluePopup/emailInput " + email));
		Assert.Equal("", _session.Game.RunCommand("type SignInBluePopup/passwordInput " + password));
		Assert.Equal("", _session.Game.RunCommand("click SignInBluePopup/submitButton"));
		// The five frames let the tap reach the popup before the caller checks it.
		Engine.RunFrames(5);
	}
}
