/*
 * Drives the running game through its subscription paths: each test sets a content location with
 * InLocation, which processes that location's embedded scenario. It then sets off a paywall, an
 * app open or a store inventory message, and checks the log, the window stack and
 * SubscriptionManager. BuyThroughTheGate is the shared purchase path. It waits until the popup
 * takes taps, taps the named button and answers the parental gate with AnswerGate. It then expects
 * the store to refuse the given SKU and the popup to close with the player still unsubscribed. All
 * tests share one GameSession through the "Game" collection, so PlayerPrefs keys a test writes are
 * deleted in finally blocks, and Dispose puts back the world and the location read at
 * construction.
 */
using System;
using System.Linq;
using Syvelix.BravaVo;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// Each market's paywall from its location's scenario, the start's subscription check, the
/// store's refusal, and the open, trial, churn and restore offers the scenarios set.
[Collection("Game")]
public class SubscriptionTests : IDisposable
{
	readonly GameSession _session;
	/// <summary>
	/// The content location in force when the test was built, so Dispose can put back its scenario
	/// after a test switched markets.
	/// </summary>
	readonly string _location;

	/// <summary>
	/// xUnit builds a new instance for each test, so EnsureWorld runs before every test and before
	/// the location is read.
	/// </summary>
	public SubscriptionTests(GameSession session)
	{
		_session = session;
		session.EnsureWorld();
		_location = LocationProvider.Instance.LocationCode;
	}

	/// <summary>
	/// EnsureWorld comes first so that InLocation processes the original scenario in a running
	/// world, whatever screen the test ended on.
	/// </summary>
	public void Dispose()
	{
		_session.EnsureWorld();
		InLocation(_location);
	}

	[Fact]
	public void StartsSubscriptionCheckHearsTheStoreAndTheServiceAndLocksTheLockedVideos()
	{
		// LogSince(0) covers the whole log since launch, so this checks the subscription check
		// that ran at start, where neither source reported a subscription.
		Assert.Contains(_session.LogSince(0), line => line.Contains("[SubscriptionCheck] google: False kiwi: False"));
		InLocation("US");
		// Url sends the link and waits for the condition, here the video wagon scene being shown.
		Assert.True(_session.Url("bravavo://character/lupi_list", () => GameSession.SceneShown(SceneData.SceneCategory.VideoWagon)));
		// The wagon's first-time tutorial, if it shows, is put away (it closes when its narration
		// ends, and there is none when the sound is off).
		if (Engine.RunUntil(() => Shown<VideoWagonTutorialPopup>() != null, 2f)) WindowsManager.Instance.CloseAllPopups(false);
		// The stack must be empty before the tap below; otherwise the tap would land on the
		// tutorial instead of the box.
		Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f), "the tutorial stays");

		// The first box showing its lock icon; First throws, failing the test, if the US scenario
		// locks no box in this list.
		VideoBoxController locked = Object.FindObjectsOfType<VideoBoxController>().First(box => box._lockIcon.activeInHierarchy);
		Assert.False(SubscriptionManager.Instance.Subscribed);
		// Input is off while screens move, and a click sent then would be lost.
		Assert.True(Engine.RunUntil(() => UICamera.InputEnabled, 5f), "touches stay off");
		// Throughout these tests an empty answer from RunCommand is what a command that worked
		// returns.
		Assert.Equal("", _session.Game.RunCommand("click " + locked.name));
		Assert.True(Engine.RunUntil(() => Shown<SubscriptionPopupWhite>() != null, 5f), "no paywall");
		SubscriptionPopupWhite popup = Shown<SubscriptionPopupWhite>();
		// The paywall's text comes from the US scenario's popup, so this checks which scenario was
		// loaded as well as which popup opened.
		Assert.Equal("Watch all the videos\nOnline and offline\nCancel at any time", popup._layoutComponents.Text01.text);
		BuyThroughTheGate(popup, "singleButton", "com.syvelix.bravavo.1");
		// The box still shows its lock after the refusal, because no subscription was bought.
		Assert.True(locked._lockIcon.activeInHierarchy);
	}

	/// <summary>
	/// Each row holds a location, the name of the paywall object its scenario opens for a locked
	/// video, the button in it that carries a price, and the SKU the store must be asked for.
	/// </summary>
	[Theory]
	[InlineData("DE", "SubscriptionPopupPurple", "tripleButton02", "com.syvelix.bravavo.year.1")]
	[InlineData("JP", "SubscriptionPopupOrange", "dualButton01", "com.syvelix.bravavo.3")]
	[InlineData("CN", "SubscriptionPopupOrangeGooglePlay", "singleButton", "com.syvelix.bravavo.4")]
	[InlineData("KR", "SubscriptionWhiteGoogleAndPartner", "dualButton02", "com.syvelix.bravavo.year.3")]
	[InlineData("IT", "SubscriptionPopupOrangeGoogleAndPartner", "singleButton", "com.syvelix.bravavo.6")]
	[InlineData("RU", "PlatformSubscriptionPopup", "Subscription", "com.syvelix.bravavo.7")]
	[InlineData("TH", "OrlandoPromotionSubscriptionPopup", "GooglePlayButton", "com.syvelix.bravavo.9")]
	public void EachMarketsPaywallTakesAPriceThroughTheGateToTheStoreWhichRefuses(string location, string popupName, string button, string sku)
	{
		InLocation(location);
		// Only exceptions logged after this mark fail the row, so earlier rows or tests do not
		// count against it.
		int mark = _session.LogMark;
		// Calls the handler that a tap on a locked box reaches, with no wagon scene needed.
		ScenarioManager.Instance.HandleOnClickLockedVideo("lupi_list");

		// Looked up by object name, because several of these paywalls are only seen here as
		// AbstractPopup.
		Assert.True(Engine.RunUntil(() => Shown<AbstractPopup>(popupName) != null, 5f), "no " + popupName);
		AbstractPopup popup = Shown<AbstractPopup>(popupName);
		BuyThroughTheGate(popup, button, sku);
		_session.AssertNoExceptionSince(mark);
	}

	[Fact]
	public void AStorePurchaseInTheInventorySubscribesAndAnEmptyInventoryEndsIt()
	{
		int mark = _session.LogMark;
		try
		{
			// Sends a store inventory answer, on the next frame, to the GoogleIABManager object as
			// a Unity message. With one purchase in it, the player becomes subscribed with type
			// GooglePlay.
			Engine.SendMessageNextFrame("GoogleIABManager", "queryInventorySucceeded", "{\"purchases\":[{\"productId\":\"com.syvelix.bravavo.2\"}]}");
			Assert.True(Engine.RunUntil(() => SubscriptionManager.Instance.Subscribed, 5f));
			Assert.Equal(SubscriptionType.GooglePlay, SubscriptionManager.Instance.CurrentSubscriptionType);
			Assert.Contains(_session.LogSince(mark), line => line.Contains("[SubscriptionCheck] google: True"));

			// The same answer with no purchases ends the subscription and sets the type back to
			// None.
			Engine.SendMessageNextFrame("GoogleIABManager", "queryInventorySucceeded", "{\"purchases\":[]}");
			Assert.True(Engine.RunUntil(() => !SubscriptionManager.Instance.Subscribed, 5f));
			Assert.Equal(SubscriptionType.None, SubscriptionManager.Instance.CurrentSubscriptionType);
		}
		finally
		{
			// Deleted even when an assert fails, so this key does not carry over into later tests.
			PlayerPrefs.DeleteKey("EverSubscribedKey");
		}
	}

	[Fact]
	public void FirstOpenGivesTheTrialAndOnceItEndedAnOpenOffersTheChurnPopupWhoseRestoreFindsNothing()
	{
		InLocation("NL");
		try
		{
			// The first open in NL starts a seven-day trial and shows no popup.
			Open();
			Assert.True(SubscriptionManager.Instance.Subscribed, "no trial on the first open");
			Assert.Equal(SubscriptionType.FreeDays, SubscriptionManager.Instance.CurrentSubscriptionType);
			Assert.Equal(7, SubscriptionManager.FreeDaysLeft());
			Assert.Equal(0, WindowsManager.Instance.GetStackSize());
			// Back from a video the store is asked again; its empty inventory leaves the trial on.
			Engine.SendMessageNextFrame("GoogleIABManager", "queryInventorySucceeded", "{\"purchases\":[]}");
			// Three frames give the message time to arrive and be handled before the check.
			Engine.RunFrames(3);
			Assert.True(SubscriptionManager.Instance.Subscribed, "the trial ended with the store's answer");

			// A week later the trial has ended and the start's check finds no subscription.
			PlayerPrefs.SetString("free_days_expiration_date", DateTime.Now.AddDays(-1).ToString());
			// With the trial date one day back, dropping the subscription leaves
			// SubscriptionExpired true, and the next open offers the churn popup.
			SubscriptionManager.Instance.SetUnsubscribed();
			Assert.True(SubscriptionManager.Instance.SubscriptionExpired);
			Open();
			Assert.True(Engine.RunUntil(() => Shown<ChurnPopup>() != null, 5f), "no churn offer");
			ChurnPopup churn = Shown<ChurnPopup>();
			// Waits for the churn popup's entry to finish, because a tap sent before it ends is
			// not taken.
			Assert.True(Engine.RunUntil(() => TakesInput(churn), 5f));

			// _clickHere is the churn popup's restore link; the restore finds nothing to bring
			// back.
			Assert.Equal("", _session.Game.RunCommand("click " + churn._clickHere.name));
			Assert.True(Engine.RunUntil(() => Shown<MessagePopup>() != null, 5f), "no restore answer");
			// Compared with the localized title, so the check holds in whatever language the
			// location uses.
			Assert.Contains(Labels(Shown<MessagePopup>()), text => text == LocationProvider.Instance.GetString("KiwiRestoreInvalidTitle"));
			Assert.False(SubscriptionManager.Instance.Subscribed);
		}
		finally
		{
			PlayerPrefs.DeleteKey("free_days_expiration_date");
			PlayerPrefs.DeleteKey("EverSubscribedKey");
		}
	}

	[Fact]
	public void ExpiredUsersLockedVideoShowsTheChurnPopupWhosePriceReachesTheStore()
	{
		InLocation("NL");
		// Free days followed by SetUnsubscribed leave an expired player, whom the locked-video
		// handler answers with the churn popup instead of the market's paywall.
		SubscriptionManager.Instance.AddFreeDays(1);
		try
		{
			SubscriptionManager.Instance.SetUnsubscribed();
			ScenarioManager.Instance.HandleOnClickLockedVideo("lupi_list");
			Assert.True(Engine.RunUntil(() => Shown<ChurnPopup>() != null, 5f), "no churn popup");
			// The churn popup's own price button, which asks the store for its SKU.
			BuyThroughTheGate(Shown<ChurnPopup>(), "Subscription", "com.syvelix.bravavo.8");
		}
		finally
		{
			PlayerPrefs.DeleteKey("free_days_expiration_date");
			PlayerPrefs.DeleteKey("EverSubscribedKey");
		}
	}

	[Fact]
	public void OpenOfferShowsNotOnTheFirstOpenAndAtMostOnceInThreeHours()
	{
		InLocation("TH");
		// The first open shows no offer.
		Open();
		Assert.Equal(0, WindowsManager.Instance.GetStackSize());

		// LastOpenKey now lies four hours back, so the next open counts as at least three hours
		// after the last one.
		ThreeHoursLater();
		Open();
		Assert.True(Engine.RunUntil(() => Shown<OrlandoPromotionSubscriptionPopup>() != null, 5f), "no promotion offer");
		// The popup's Close child, reached by its path from the popup object.
		Assert.Equal("", _session.Game.RunCommand("click OrlandoPromotionSubscriptionPopup/Close"));
		Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f), "the offer stays");

		// A third open right away, with LastOpenKey not moved back; five frames give any offer
		// time to appear, and none should.
		Open();
		Engine.RunFrames(5);
		Assert.Equal(0, WindowsManager.Instance.GetStackSize());
	}

	[Fact]
	public void SubscribersOpenShowsThePromotionsAccountPopupWhoseButtonOpensTheSiteAndTheAccountFlowThenTheSitePopup()
	{
		InLocation("TH");
		// One free day makes the player a subscriber, who is shown the promotion popup instead of
		// its paywall.
		SubscriptionManager.Instance.AddFreeDays(1);
		int mark = _session.LogMark;
		try
		{
			Open();
			// The first open passes with no offer; the gap before the second open is what lets the
			// promotion show.
			ThreeHoursLater();
			Open();
			Assert.True(Engine.RunUntil(() => Shown<OrlandoPromotionPopup>() != null, 5f), "no promotion popup");
			Assert.Equal("", _session.Game.RunCommand("click " + Shown<OrlandoPromotionPopup>().name + "/MainButton"));
			// The main button is behind the parental gate.
			AnswerGate(_session.Game);
			// Waits for the account flow to log that it finished before checking the page opened
			// on the way there.
			Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("[LoginManager] OnAccountFlowFinishedSuccessfuly")), 5f), "no account flow");
			Assert.Contains(_session.LogSince(mark), line => line.Contains("Application.OpenURL: https://promotion.example"));
			// Signed in now, the subscriber is shown the promotion's site popup.
			Assert.True(Engine.RunUntil(() => Shown<OrlandoPromotionPopup>("OrlandoPromotionHotsitePopup") != null, 5f), "no site popup");
		}
		finally
		{
			// The promotion keeps its first-open date, how many times it was shown and whether it
			// was clicked; all three are cleared with the free days and the sign-in so other tests
			// start fresh.
			PlayerPrefs.DeleteKey("OrlandoPromotionOpenDate");
			PlayerPrefs.DeleteKey("OrlandoPromotionNumberOfShown");
			PlayerPrefs.DeleteKey("AlreadyClickedOrlandoPromotion");
			PlayerPrefs.DeleteKey("free_days_expiration_date");
			PlayerPrefs.DeleteKey("EverSubscribedKey");
			SubscriptionManager.Instance.SetUnsubscribed();
			LoginManager.Instance.SignOut();
		}
	}

	[Fact]
	public void SponsoredOfferAndWebPaywallOpenTheirPagesInTheWebView()
	{
		// ZA's scenario sends its offer and its paywall to web pages, which the game logs as it
		// opens them.
		InLocation("ZA");
		int mark = _session.LogMark;
		Open();
		ThreeHoursLater();
		Open();
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("https://offers.example/za/index.html")), 5f), "no offer page");
		// Closed with the back key, so the next step starts from the world.
		ClosePage();

		// A locked video in ZA opens the paywall page, not a popup.
		ScenarioManager.Instance.HandleOnClickLockedVideo("lupi_list");
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("https://offers.example/za/subscription.html")), 5f), "no paywall page");
		ClosePage();
	}

	[Fact]
	public void PromoCodeScreenRefusesAWrongFormAndAGiftCardAndUnlocksASpecialCodeWithItsMessage()
	{
		OpenSettingsRow(_session, "ListItemPromocodeScreen");
		Assert.True(Engine.RunUntil(() => Shown<PromocodeScreen>() != null, 5f), "no promo code screen");
		// The localized title that every refused code's alert must show.
		string invalid = LocationProvider.Instance.GetString("PromocodeInvalidCodeTitle");
		try
		{
			// Each of two codes must be refused with the same alert, which is closed before the
			// next code is typed.
			foreach (string code in new[] { "12345", "123456789" })
			{
				Assert.Equal("", _session.Game.RunCommand("type PromocodeScreen/promocodeItem/codeInput " + code + "\\n"));
				Assert.Equal("", _session.Game.RunCommand("click PromocodeScreen/redeemCodeItem/button"));
				Assert.True(Engine.RunUntil(() => Shown<AlertPopupOneButton>() != null, 5f), code + " not refused");
				Assert.Contains(invalid, Labels(Shown<AlertPopupOneButton>()));
				Assert.Equal("", _session.Game.RunCommand("click AlertPopupOneButton/button"));
				// Waits for the alert to close, so the next command reaches the screen and not the
				// alert.
				Assert.True(Engine.RunUntil(() => Shown<AlertPopupOneButton>() == null, 5f), "the alert stays");
			}

			Assert.Equal("", _session.Game.RunCommand("type PromocodeScreen/promocodeItem/codeInput triste001\\n"));
			// The input reformats what is typed: "triste001" becomes upper case in dashed groups
			// of three, "TRI-STE-001".
			Assert.Equal("TRI-STE-001", Shown<PromocodeScreen>()._promocodeItem._codeInput.value);
			Assert.Equal("", _session.Game.RunCommand("click PromocodeScreen/redeemCodeItem/button"));
			Assert.True(Engine.RunUntil(() => Shown<InformationPopup>() != null, 5f), "no message");
			// The localized message with 30 put in its placeholder by string.Format.
			Assert.Equal(string.Format(LocationProvider.Instance.GetString("won_free_days_msg"), 30), Shown<InformationPopup>()._text.text);
			Assert.True(SubscriptionManager.Instance.Subscribed);
			// The screen closes by itself after the code is redeemed.
			Assert.True(Engine.RunUntil(() => Shown<PromocodeScreen>() == null, 5f), "the screen stays");
		}
		finally
		{
			// The key named after the code, upper-cased and without dashes, goes with the free
			// days and the subscription.
			PlayerPrefs.DeleteKey("TRISTE001");
			PlayerPrefs.DeleteKey("free_days_expiration_date");
			PlayerPrefs.DeleteKey("EverSubscribedKey");
			SubscriptionManager.Instance.SetUnsubscribed();
		}
	}

	[Fact]
	public void ReferralPopupFromTheWebPaywallRefusesAnEmptyNameAndSharesALinkForATypedOne()
	{
		InLocation("ZA");
		int mark = _session.LogMark;
		ScenarioManager.Instance.HandleOnClickLockedVideo("lupi_list");
		// The paywall is a web page, so its offers are reached through the page command rather
		// than by taps.
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("https://offers.example/za/subscription.html")), 5f), "no paywall page");
		// The page's second offer: invite friends.
		Assert.Equal("", _session.Game.RunCommand("page OnOfferPressedByIndex 1"));
		Assert.True(Engine.RunUntil(() => Shown<ReferralFreeDaysPopup>() != null, 5f), "no referral popup");
		try
		{
			// Pressed with the name field still empty, which must bring up the name error.
			Assert.Equal("", _session.Game.RunCommand("click ReferralFreeDaysPopup/smsButton"));
			Assert.True(Engine.RunUntil(() => Shown<AlertPopupOneButton>() != null, 5f), "an empty name was taken");
			Assert.Contains(LocationProvider.Instance.GetString("ReferralErrorNameTitle"), Labels(Shown<AlertPopupOneButton>()));
			Assert.Equal("", _session.Game.RunCommand("click AlertPopupOneButton/button"));
			Assert.True(Engine.RunUntil(() => Shown<AlertPopupOneButton>() == null, 5f), "the alert stays");

			Assert.Equal("", _session.Game.RunCommand("type ReferralFreeDaysPopup/nameInputField Ana"));
			Assert.Equal("", _session.Game.RunCommand("click ReferralFreeDaysPopup/smsButton"));
			// The award bar's anchor becomes active once the share has gone out.
			Assert.True(Engine.RunUntil(() => Shown<ReferralFreeDaysPopup>()._awardBarAnchor.activeSelf, 5f), "nothing was shared");
			// The shared link carries the typed name and the SMS channel of the button pressed.
			Assert.Contains(_session.LogSince(mark), line => line.Contains("[Share] ") && line.Contains("https://link.example/referral?name=Ana&channel=SMS"));
		}
		finally
		{
			// The typed name is stored under this key, so it is deleted to leave the next run with
			// an empty field.
			PlayerPrefs.DeleteKey("ReferralFreeDaysName");
		}
	}

	/// The scenario a start in that location uses: its embedded one.
	internal static void InLocation(string code)
	{
		// The location decides which scenario applies; the flag is set only around this one
		// ProcessScenario call, so later processing is not forced to the embedded scenario.
		LocationProvider.Instance.SetContentLocation(code);
		ScenarioManager.Instance._forceEmbeddedScenario = true;
		ScenarioManager.Instance.ProcessScenario("ok");
		ScenarioManager.Instance._forceEmbeddedScenario = false;
	}

	/// The app opens (a partner link of another test may have left its feedback pending).
	internal static void Open()
	{
		// HandleOnOpen runs the open's scenario logic: first-open trial, offers, or the churn
		// popup.
		PartnerUtils.PlayerPrefsPendingPartnerFeedback = false;
		ScenarioManager.Instance.HandleOnOpen();
	}

	/// Android's back key closes the page.
	void ClosePage()
	{
		Assert.Equal("", _session.Game.RunCommand("back"));
		// Two frames let the page close before the next step.
		Engine.RunFrames(2);
	}

	static void ThreeHoursLater()
	{
		// Four hours back rather than three, so the gap is clearly over three hours however long
		// the test runs.
		PlayerPrefs.SetString("LastOpenKey", DateTime.Now.AddHours(-4).ToString());
	}

	/// Taps the price button once the popup takes taps, answers the gate, and waits for the store's
	/// refusal and the popup's close.
	void BuyThroughTheGate(AbstractPopup popup, string button, string sku)
	{
		// Only the store's refusal logged after this mark counts, so an earlier refusal of the
		// same SKU cannot pass the check.
		int mark = _session.LogMark;
		Assert.True(Engine.RunUntil(() => TakesInput(popup), 5f), "the popup takes no taps");
		// This popup needs a tap on its Subscription child before its store button can be pressed.
		if (popup is OrlandoPromotionSubscriptionPopup) Assert.Equal("", _session.Game.RunCommand("click " + popup.name + "/Subscription"));
		// GetComponentsInChildren includes the popup itself and nested children, and First takes
		// the first one with the button's name; PathOf then builds the click path from the popup
		// down.
		Assert.Equal("", _session.Game.RunCommand("click " + PathOf(popup.transform.GetComponentsInChildren<Transform>().First(t => t.name == button), popup.transform)));
		AnswerGate(_session.Game);
		// Allows ten seconds for the store to be asked and to refuse, with the SKU in the refusal
		// line.
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("purchaseFailed: Billing unavailable: " + sku + " not charged")), 10f),
			"the store was not asked for " + sku);
		// A destroyed Unity object compares equal to null, so this waits for the popup to be
		// destroyed.
		Assert.True(Engine.RunUntil(() => popup == null, 5f), "the paywall stays");
		Assert.False(SubscriptionManager.Instance.Subscribed);
	}

	/// The settings through their link and the gate, then a tap on the row.
	internal static void OpenSettingsRow(GameSession session, string row)
	{
		// The settings link opens the parental gate first; the settings screen comes only after
		// AnswerGate.
		Assert.True(session.Url("bravavo://settings", () => Shown<ParentalGateOrangePopup>() != null), "no parental gate");
		AnswerGate(session.Game);
		// Waits for both the screen and the row's button, which may come a little after the
		// screen.
		Assert.True(Engine.RunUntil(() => Shown<SettingsScreen>() != null && Game.Find(row + "/button") != null, 10f), "no " + row);
		Assert.Equal("", session.Game.RunCommand("click " + row + "/button"));
	}

	internal static void AnswerGate(Game game)
	{
		Assert.True(Engine.RunUntil(() => Shown<ParentalGateOrangePopup>() != null && UICamera.InputEnabled, 10f), "no parental gate");
		// The gate shows its numbers as words separated by commas; each word is trimmed and
		// matched in order.
		foreach (string word in Shown<ParentalGateOrangePopup>()._randomNumbers.text.Split(',').Select(word => word.Trim()))
		{
			// Finds which of 1 to 9 has that word as its localized name; First throws if none
			// matches, failing the test.
			int number = Enumerable.Range(1, 9).First(n => LocationProvider.Instance.GetString("NumbersParentalGateValue" + n) == word);
			Assert.Equal("", game.RunCommand("click Key" + number));
			// Three frames between keys let each press register before the next.
			Engine.RunFrames(3);
		}
	}

	/// An NGUI paywall takes taps once its entry animation has ended.
	static bool TakesInput(AbstractPopup popup)
	{
		// A popup that is not an SubscriptionPopupNGUI counts as taking input at once; an NGUI one
		// only once the value Blanks.Get returns for "_state" is WaitInput.
		return !(popup is SubscriptionPopupNGUI) || (ScreenState)Blanks.Get(popup, "_state") == ScreenState.WaitInput;
	}

	internal static string[] Labels(Component popup)
	{
		// The texts of every UILabel under the popup, for checks that look for one text among
		// them.
		return popup.GetComponentsInChildren<UILabel>().Select(label => label.text).ToArray();
	}

	/// The popup of that type (and name) open in a window, or null.
	internal static T Shown<T>(string name = null) where T : AbstractPopup
	{
		// Only popups held by a WindowWrapper count; with no name any popup of type T matches, and
		// when several match the first one found is returned.
		return Object.FindObjectsOfType<WindowWrapper>().Select(window => window.Popup).OfType<T>().FirstOrDefault(popup => name == null || popup.name == name);
	}

	/// The path of t from the popup's object (popup/.../t).
	internal static string PathOf(Transform t, Transform popup)
	{
		// Walks up the parents until it reaches the popup, so a child two levels down gives
		// "Popup/Group/Button"; t must be the popup or lie under it, or the walk reaches a null
		// parent and throws.
		return t == popup ? t.name : PathOf(t.parent, popup) + "/" + t.name;
	}
}
