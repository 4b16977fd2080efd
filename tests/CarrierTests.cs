/*
 * Runs the carrier-billing flows of several markets against one game launched in each market's
 * location, with each test class asking the shared CarrierSession for its location in its
 * constructor. CarrierSession relaunches only when the location changes, and on every call it
 * brings the World scene back with no window open. Tests of one market therefore share a running
 * game and whatever it keeps between tests. Tests step through popups with deep links, taps, typed
 * text and keypad presses. Carrier requests that leave no trace in the popups are detected from
 * log lines the session records after a LogMark. Every test calls CloseTo, which also asserts that
 * nothing was subscribed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Syvelix.BravaVo;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// The carrier markets start the game in their own location, as `--location CODE` does: one game at
/// a time, started afresh (a new install, the host answering) when a test class asks for another
/// location. What a new install starts without is cleared first and when the collection ends: the
/// partner the device keeps and the partner manager's once-a-process start.
public class CarrierSession : IDisposable
{
	/// <summary>
	/// Each entry is one game log message in the form "Type: text". Every read and write of the
	/// list happens under a lock on the list itself.
	/// </summary>
	readonly List<string> _log = new List<string>();
	/// <summary>
	/// The content server and the data folder belong to the current launch, and Stop ends and
	/// removes both.
	/// </summary>
	ContentServer _server;
	string _dataPath;

	public Game Game { get; } = new Game();
	public string Location { get; private set; }

	/// The World scene of a game started in that location, with no window open.
	public void Start(string location)
	{
		// An unchanged location reuses the running game, so only the first class of a market, or a
		// class after another market's, pays for a new launch.
		if (Location != location)
		{
			Stop();
			// The location is written to the engine settings before the launch, which is where the
			// launch is expected to read it from.
			Engine.Settings["location"] = location;
			_server = new ContentServer();
			string url = _server.Start();
			// A new folder is used for each launch, for example "bravavo-carrier-" followed by 32
			// hex digits from the "N" format, so no saved data carries over from a previous
			// location.
			_dataPath = Path.Combine(Path.GetTempPath(), "bravavo-carrier-" + Guid.NewGuid().ToString("N"));
			GameSession.Launch(_dataPath, url);
			// Messages logged before this point are not recorded. Stop removes the handler before
			// every launch, so it is attached at most once.
			Application.logMessageReceived += Record;
			Location = location;
		}
		// The World scene is awaited on every call, with up to 60 seconds allowed for a fresh
		// launch, and loading and fading must both have finished.
		Assert.True(Engine.RunUntil(() => Game.WorldActive() && !SceneManager.IsLoading && !SceneManager.Instance.IsFading, 60f), "no World scene in " + location);
		if (WindowsManager.Instance.GetStackSize() > 0)
		{
			// Windows left open by an earlier test of the same location are closed, and five
			// frames are given for them to go.
			WindowsManager.Instance.CloseAllPopups(false);
			Engine.RunFrames(5);
		}
		// This confirms that the game took the requested location rather than one of its own.
		Assert.Equal(location, LocationProvider.Instance.LocationCode);
	}

	/// <summary>
	/// The mark is the current number of lines. Logged and AssertNoExceptionSince skip that many,
	/// so with a mark of 120 only lines logged after the first 120 are read.
	/// </summary>
	public int LogMark { get { lock (_log) return _log.Count; } }

	public bool Logged(int mark, string text) { lock (_log) return _log.Skip(mark).Any(line => line.Contains(text)); }

	public void AssertNoExceptionSince(int mark)
	{
		List<string> exceptions;
		// Record prefixes each line with the LogType name, so exceptions are the lines starting
		// with "Exception: ".
		lock (_log) exceptions = _log.Skip(mark).Where(line => line.StartsWith("Exception: ")).ToList();
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	/// The popup of that type open in a window, or null.
	public static T Shown<T>() where T : AbstractPopup
	{
		// Every open window is searched. If several hold a popup of that type, the one returned
		// depends on the order FindObjectsOfType gives.
		return Object.FindObjectsOfType<WindowWrapper>().Select(window => window.Popup).OfType<T>().FirstOrDefault();
	}

	/// Runs until a popup of that type is open.
	public static T WaitFor<T>(float seconds = 10f) where T : AbstractPopup
	{
		Assert.True(Engine.RunUntil(() => Shown<T>() != null, seconds), "no " + typeof(T).Name + " shown");
		// The popup is looked up again after the wait rather than taken from inside the predicate.
		return Shown<T>();
	}

	/// A deep link as the system sends it.
	public void Url(string url) { Assert.Equal("", Game.RunCommand("url " + url)); }

	/// A tap on a button (or key), then the frames that deliver it.
	public static void Tap(Component button)
	{
		// Taps are refused while UI input is disabled, so the helper waits for input first. Touch
		// returning false fails the test with the button's name.
		Assert.True(Engine.RunUntil(() => UICamera.InputEnabled, 10f), "touches stay disabled");
		Assert.True(UICamera.Touch(button.gameObject), button.name + " not touched");
		// The three frames let the tap's handlers run before the next step.
		Engine.RunFrames(3);
	}

	/// The keyboard types the text into the field.
	public void Type(UIInput input, string text) { Assert.Equal("", Game.RunCommand("type " + input.name + " " + text)); }

	/// The label shows that key's text.
	public static void AssertShows(UILabel label, string key)
	{
		// A hidden label fails here first, so a matching text on a hidden label does not pass.
		Assert.True(label.gameObject.activeInHierarchy, label.name + " hidden");
		Assert.Equal(LocationProvider.Instance.GetString(key), label.text);
	}

	/// Taps, in order, the keys of the three numbers the gate spells out in words.
	public static void AnswerParentalGate()
	{
		ParentalGateOrangePopup gate = WaitFor<ParentalGateOrangePopup>();
		// The gate's text is split at commas and trimmed, and each word is matched against the
		// localized NumbersParentalGateValue text of each key's input. First throws if no key
		// matches, so a missing translation ends the test with an exception rather than an
		// assertion message.
		foreach (string word in gate._randomNumbers.text.Split(',').Select(word => word.Trim()))
			Tap(gate._keys.First(key => LocationProvider.Instance.GetString("NumbersParentalGateValue" + key._input) == word));
	}

	/// Taps the close button (or presses back), then checks that the game is shown again with no
	/// window open and nothing subscribed.
	public void CloseTo(Component closeButton)
	{
		if (closeButton != null) Tap(closeButton);
		else Assert.Equal("", Game.RunCommand("back"));
		Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f), "a window stays open");
		// This makes every closing step also check that the carrier refused, since a subscription
		// would remain set.
		Assert.False(SubscriptionManager.Instance.Subscribed);
	}

	/// The keys of an orange popup's keypad, pressed in the order of the digits.
	public static void Press(GameObject keyboard, string digits)
	{
		// Keys are found by the names "Key" plus the digit, so "11987" taps Key1, Key1, Key9, Key8
		// and Key7. A missing key gives a null from Find, and Tap then throws.
		foreach (char digit in digits) Tap(keyboard.transform.Find("Key" + digit));
	}

	/// The settings screen's row of that type (through the gate), shown.
	public T SettingsRow<T>() where T : SettingsItem
	{
		// Settings open through a deep link and the parental gate, and the row is then looked up
		// as the first of its type under the settings screen.
		Url("bravavo://settings");
		AnswerParentalGate();
		T row = WaitFor<SettingsScreen>().GetComponentInChildren<T>();
		Assert.True(row != null && row.gameObject.activeInHierarchy, typeof(T).Name + " not shown");
		return row;
	}

	/// The partner button of the White paywall the subscription link shows (its locked-video event).
	public void OpenPartnerPaywall()
	{
		Url("bravavo://subscription");
		SubscriptionPopupWhiteGoogleAndPartner paywall = WaitFor<SubscriptionPopupWhiteGoogleAndPartner>();
		Assert.True(Engine.RunUntil(() => UICamera.InputEnabled, 5f));
		// Thirty more frames pass after input is enabled before the partner button is tapped.
		Engine.RunFrames(30);
		Tap(paywall._partnerButton);
	}

	void Record(string text, string stack, LogType type)
	{
		// For exceptions, the first line of the stack trace is appended, for example "Exception:
		// message at Frame" for a trace whose first line is "at Frame". A null stack adds only a
		// space.
		string at = type == LogType.Exception ? " " + (stack ?? "").Trim().Split('\n')[0] : "";
		lock (_log) _log.Add(type + ": " + text + at);
	}

	void Stop()
	{
		if (_server != null) _server.Stop();
		// A folder that cannot be deleted is left behind without failing the test.
		if (_dataPath != null) try { Directory.Delete(_dataPath, true); } catch (Exception) { }
		Application.logMessageReceived -= Record;
		_server = null;
		_dataPath = null;
		Location = null;
		// This runs in every Stop, so the stored partner is cleared both before each new launch
		// and when the collection ends.
		new AndroidJavaClass("PartnerPluginInterface").CallStatic("setPartner", "", "");
	}

	public void Dispose()
	{
		Stop();
		// Removing the setting keeps later collections from launching in the last carrier
		// location.
		Engine.Settings.Remove("location");
	}
}

/// <summary>
/// xUnit creates one CarrierSession for all classes in this collection and runs their tests one at
/// a time, which is what lets Start keep a single game.
/// </summary>
[CollectionDefinition("Carrier markets")]
public class CarrierCollection : ICollectionFixture<CarrierSession>
{
}

/// Brazil (BR): the carrier's phone and PIN steps (typed from the subscription link, on keypads from a
/// locked video), the partner link and its restore.
[Collection("Carrier markets")]
public class BrazilCarrierTests
{
	readonly CarrierSession _session;

	/// <summary>
	/// Start runs before each test, so each test begins at the World scene with no window open.
	/// </summary>
	public BrazilCarrierTests(CarrierSession session) { _session = session; session.Start("BR"); }

	/// The subscription link's phone step: through the gate, then the area code and number typed.
	CarrierBillingPhoneInputBluePopup PhoneStep()
	{
		_session.Url("bravavo://subscription");
		CarrierSession.AnswerParentalGate();
		return CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
	}

	CarrierBillingPinInputBluePopup PinStep()
	{
		// PinStep types "11" as the area code and the nine-digit "987654321", the same number the
		// phone-step test shows is accepted.
		CarrierBillingPhoneInputBluePopup phone = PhoneStep();
		_session.Type(phone._dddInput, "11");
		_session.Type(phone._phoneInput, "987654321");
		CarrierSession.Tap(phone._submitButton);
		return CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
	}

	[Fact]
	public void SubscriptionLinkLeadsThroughTheGateToThePhoneStepWhichTakesOnlyAWholeNumber()
	{
		int mark = _session.LogMark;
		CarrierBillingPhoneInputBluePopup phone = PhoneStep();

		CarrierSession.Tap(phone._submitButton);
		// An empty submission gets the minimum-length message.
		CarrierSession.AssertShows(phone._errorMessage, "TelephoneMinLength");
		_session.Type(phone._dddInput, "11");
		_session.Type(phone._phoneInput, "9876");
		CarrierSession.Tap(phone._submitButton);
		CarrierSession.AssertShows(phone._errorMessage, "TelephoneMinLength");
		// The carrier's log line is missing after the short number, which shows that no request
		// was sent.
		Assert.False(_session.Logged(mark, "SUBSCRIBE_PIN_TIME_OUT"), "a short number reached the carrier");

		_session.Type(phone._phoneInput, "987654321");
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputBluePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
		// This log line is the only sign that the carrier was asked to text a PIN.
		Assert.True(_session.Logged(mark, "SUBSCRIBE_PIN_TIME_OUT"), "the carrier did not text a PIN");
		_session.AssertNoExceptionSince(mark);
		_session.CloseTo(pin._closeButton);
	}

	[Fact]
	public void PinStepRefusesTheTypedPinAndResendsOrCorrectsThePhone()
	{
		CarrierBillingPinInputBluePopup pin = PinStep();
		// Three digits fall short of the PIN length.
		_session.Type(pin._input, "123");
		CarrierSession.Tap(pin._submitButton);
		CarrierSession.AssertShows(pin._errorMessage, "PinCodeMinLength");
		_session.Type(pin._input, "12345");
		// The field keeps only four of the five digits typed, so "12345" becomes "1234".
		Assert.Equal("1234", pin._input.value);
		CarrierSession.Tap(pin._submitButton);
		// The refusal comes back from the carrier, so it is awaited rather than read at once.
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the PIN was not refused");

		// Resend submits the number again at once: the carrier texts a new PIN.
		int mark = _session.LogMark;
		CarrierBillingPinInputBluePopup first = pin;
		CarrierSession.Tap(pin._resendPinButton);
		// Resend counts as done only once a different PIN popup instance is shown and no phone
		// popup sits in between.
		Assert.True(Engine.RunUntil(() => (pin = CarrierSession.Shown<CarrierBillingPinInputBluePopup>()) != first && pin != null
			&& CarrierSession.Shown<CarrierBillingPhoneInputBluePopup>() == null, 5f), "the number was not submitted again");
		Assert.True(_session.Logged(mark, "SUBSCRIBE_PIN_TIME_OUT"), "no new PIN");

		CarrierSession.Tap(pin._correctPhoneButton);
		CarrierBillingPhoneInputBluePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
		// The phone step reopens with the area code and number typed earlier.
		Assert.Equal("11", phone._dddInput.value);
		Assert.Equal("987654321", phone._phoneInput.value);
		_session.CloseTo(null);
	}

	[Fact]
	public void LockedVideoLeadsThroughTheGateToTheKeypadsAndTheirPinIsRefused()
	{
		// The video wagon is clicked by its object name in the World scene.
		Assert.Equal("", _session.Game.RunCommand("click VideoWagonClassic(Clone)"));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.VideoWagon), 15f), "no video wagon");
		// Windows open over the wagon are closed so that the locked video can be tapped.
		if (WindowsManager.Instance.GetStackSize() > 0) WindowsManager.Instance.CloseAllPopups(false);
		VideoBoxController locked = null;
		// The locked video is the first box whose lock icon is visible.
		Assert.True(Engine.RunUntil(() => (locked = Object.FindObjectsOfType<VideoBoxController>().FirstOrDefault(box => box._lockIcon.gameObject.activeInHierarchy)) != null, 10f), "no locked video");
		CarrierSession.Tap(locked);
		CarrierSession.AnswerParentalGate();

		CarrierBillingPhoneInputOrangePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputOrangePopup>();
		// The keypad fills the area code first: "11987654321" gives "11" as the area code and
		// "987654321" as the phone number.
		CarrierSession.Press(phone._keyboard, "11987654321");
		Assert.Equal("11", phone._ddd.text);
		Assert.Equal("987654321", phone._phone.text);
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputOrangePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputOrangePopup>();
		// As with the typed field, the fifth digit is dropped, leaving "1234".
		CarrierSession.Press(pin._keyboard, "12345");
		Assert.Equal("1234", pin._pinCode.text);
		CarrierSession.Tap(pin._submitButton);
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the PIN was not refused");

		// The way back to the phone step passes through the PIN-not-received popup.
		CarrierSession.Tap(pin._pinCodeNotReceivedButton);
		CarrierSession.Tap(CarrierSession.WaitFor<CarrierBillingPinNotReceivedOrangePopup>()._correctPhone);
		phone = CarrierSession.WaitFor<CarrierBillingPhoneInputOrangePopup>();
		Assert.Equal("987654321", phone._phone.text);
		_session.CloseTo(phone._closeButton);
		// After the phone popup closes, one more back press must take the game from the wagon back
		// to the World scene.
		Assert.Equal("", _session.Game.RunCommand("back"));
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.World), 15f), "the world is not back");
	}

	[Fact]
	public void PartnerLinkWelcomesTheUserRefusesTheValidationAndOffersThePartnersCarriersToRestore()
	{
		_session.Url("bravavo://partner/com.syvelix.bravavo.sbs.oi.1/x/5521987654321");
		PartnerRestoreErrorPopup welcome = CarrierSession.WaitFor<PartnerRestoreErrorPopup>();
		CarrierSession.AssertShows(welcome.transform.Find("titleLabel").GetComponent<UILabel>(), "PartnerAutoRestoreSubscriptionTitleKey");
		CarrierSession.AssertShows(welcome.transform.Find("bodyLabel").GetComponent<UILabel>(), "PartnerAutoRestoreSubscriptionErrorKey");
		// The link must set the device's partner to OiBR, which Stop later clears.
		Assert.Equal(PartnerManager.Partner.OiBR, PartnerManager.Instance.GetPartner());

		CarrierSession.Tap(welcome.transform.Find("goButton"));
		RestoreSubscriptionPopupOrangePartners restore = CarrierSession.WaitFor<RestoreSubscriptionPopupOrangePartners>();
		SubscriptionItemController[] carriers = restore.GetComponentsInChildren<SubscriptionItemController>();
		// The four carriers are expected in this order, so index 2 below is "Oi".
		Assert.Equal(new[] { "Vivo", "Claro", "Oi", "Tim" }, carriers.Select(item => item.transform.Find("label").GetComponent<UILabel>().text));

		CarrierSession.Tap(carriers[2]);
		CarrierBillingRestorePhoneInputOrangePopup phone = CarrierSession.WaitFor<CarrierBillingRestorePhoneInputOrangePopup>();
		// This restore keypad gets a number starting with the area code "21".
		CarrierSession.Press(phone._keyboard, "21987654321");
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputOrangePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputOrangePopup>();
		CarrierSession.Press(pin._keyboard, "1234");
		CarrierSession.Tap(pin._submitButton);
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the restore was not refused");
		_session.CloseTo(pin._closeButton);
	}
}

/// Mexico (MX): Telcel's ten-digit number, then its PIN.
[Collection("Carrier markets")]
public class MexicoCarrierTests
{
	readonly CarrierSession _session;

	public MexicoCarrierTests(CarrierSession session) { _session = session; session.Start("MX"); }

	[Fact]
	public void TelcelRefusesANumberOfTheWrongLengthAndTakesARightOneToThePinStep()
	{
		_session.OpenPartnerPaywall();
		CarrierBillingPhoneInputBluePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
		// Telcel's phone step has no area-code field.
		Assert.False(phone._dddAnchor.activeInHierarchy);
		// Nine digits are refused and the ten typed next are accepted.
		_session.Type(phone._phoneInput, "551234567");
		CarrierSession.Tap(phone._submitButton);
		CarrierSession.AssertShows(phone._errorMessage, "TelephoneMinLength");

		_session.Type(phone._phoneInput, "5512345678");
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputBluePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
		_session.Type(pin._input, "1234");
		CarrierSession.Tap(pin._submitButton);
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the PIN was not refused");
		_session.CloseTo(pin._closeButton);
	}
}

/// France (FR): Fortumo, after its offer in French.
[Collection("Carrier markets")]
public class FranceCarrierTests
{
	readonly CarrierSession _session;

	public FranceCarrierTests(CarrierSession session) { _session = session; session.Start("FR"); }

	[Fact]
	public void FortumoIsRefusedWithItsMessage()
	{
		_session.Url("bravavo://subscription");
		CarrierSession.AnswerParentalGate();
		SubscriptionConfirmationPopup offer = CarrierSession.WaitFor<SubscriptionConfirmationPopup>();
		// The offer's title must be shown in French.
		Assert.Equal("Toutes les vidéos", offer._title.text);
		CarrierSession.Tap(offer._confirmButton);

		MessagePopup refusal = CarrierSession.WaitFor<MessagePopup>();
		Assert.Equal(LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"), refusal._title.text);
		Assert.Equal(LocationProvider.Instance.GetString("KiwiSubscriptionFailedMessage"), refusal._message.text);
		_session.CloseTo(refusal._okButton);
	}
}

/// Great Britain (GB): Boku.
[Collection("Carrier markets")]
public class BritainCarrierTests
{
	readonly CarrierSession _session;

	public BritainCarrierTests(CarrierSession session) { _session = session; session.Start("GB"); }

	[Fact]
	public void BokuIsRefusedWithItsMessage()
	{
		_session.Url("bravavo://subscription");
		CarrierSession.AnswerParentalGate();
		// Unlike France, no offer popup comes before the refusal.
		MessagePopup refusal = CarrierSession.WaitFor<MessagePopup>();
		Assert.Equal(LocationProvider.Instance.GetString("KiwiSubscriptionFailedTitle"), refusal._title.text);
		Assert.Equal(LocationProvider.Instance.GetString("KiwiSubscriptionFailedMessage"), refusal._message.text);
		_session.CloseTo(refusal._okButton);
	}
}

/// Colombia (CO), the Latam hub: its carriers, the carrier asked for a number it cannot detect, the
/// restore by phone.
[Collection("Carrier markets")]
public class LatamHubCarrierTests
{
	readonly CarrierSession _session;

	public LatamHubCarrierTests(CarrierSession session) { _session = session; session.Start("CO"); }

	[Fact]
	public void CarrierLinkShowsTheHubsCarriersAndAChosenOneLeadsToThePhoneStep()
	{
		_session.Url("bravavo://carrier_subscription");
		SubscriptionPopupBlueCarrierHub hub = CarrierSession.WaitFor<SubscriptionPopupBlueCarrierHub>();
		// Only active items are compared, but the tap below uses an index into the full item list.
		Assert.Equal(new[] { "Claro", "Movistar", "Tigo" }, hub._items.Where(item => item.gameObject.activeSelf)
			.Select(item => item.transform.Find("label").GetComponent<UILabel>().text));

		CarrierSession.Tap(hub._items[1]);
		CarrierBillingPhoneInputBluePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
		_session.Type(phone._phoneInput, "3001234567");
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputBluePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
		_session.Type(pin._input, "1234");
		CarrierSession.Tap(pin._submitButton);
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the PIN was not refused");
		_session.CloseTo(pin._closeButton);
	}

	[Fact]
	public void PartnerButtonAsksForTheCarrierOfANumberItCannotDetect()
	{
		_session.OpenPartnerPaywall();
		CarrierBillingPhoneInputBluePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
		_session.Type(phone._phoneInput, "3001234567");
		CarrierSession.Tap(phone._submitButton);

		CarrierSelectPopupBlue select = CarrierSession.WaitFor<CarrierSelectPopupBlue>();
		// Carrier names are the labels named "name", read in child order.
		Assert.Equal(new[] { "Claro", "Movistar", "Tigo" }, select.GetComponentsInChildren<UILabel>().Where(label => label.name == "name").Select(label => label.text));
		// The first carrier is tapped through the child object named "Carrier1".
		CarrierSession.Tap(select.transform.Find("Carrier1"));
		CarrierBillingPinInputBluePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
		_session.CloseTo(pin._closeButton);
	}

	[Fact]
	public void SettingsRestoreBySmsAsksForThePhoneAndThePinAndIsRefused()
	{
		int mark = _session.LogMark;
		CarrierSession.Tap(_session.SettingsRow<ListItemRestoreSms>()._button);
		CarrierBillingPhoneInputBluePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
		// The settings screen must close once the phone step opens.
		Assert.True(Engine.RunUntil(() => CarrierSession.Shown<SettingsScreen>() == null, 5f), "the settings stay open");
		_session.Type(phone._phoneInput, "3001234567");
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputBluePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
		// RESTORE_TIME_OUT in the log shows the restore request reached the carrier.
		Assert.True(_session.Logged(mark, "RESTORE_TIME_OUT"), "the carrier did not text a PIN");
		_session.Type(pin._input, "1234");
		CarrierSession.Tap(pin._submitButton);
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the restore was not refused");
		_session.CloseTo(pin._closeButton);
	}

	[Fact]
	public void CancelRowAsksTheCarrierAndShowsItsRefusal()
	{
		// The test's own call: a carrier subscriber.
		SubscriptionManager.Instance.SetSubscribed(SubscriptionType.Carrier, "com.syvelix.bravavo.sbs.claro.co.1");
		// The finally block undoes the subscription even when an assertion fails, so later tests
		// in this launch start unsubscribed.
		try
		{
			ListItemSubscriptionPanel row = _session.SettingsRow<ListItemSubscriptionPanel>();
			CarrierSession.AssertShows(row._title, "SettingsMenuItemCancelSubscription");
			CarrierSession.Tap(row._button);
			CarrierSession.Tap(CarrierSession.WaitFor<AlertPopup>()._rightButton);
			AlertPopupOneButton refusal = CarrierSession.WaitFor<AlertPopupOneButton>();
			CarrierSession.AssertShows(refusal._title, "AlertPopupOneButtonSubscriptionErrorTitle");
			Assert.True(Engine.RunUntil(() => CarrierSession.Shown<LoadingPopup>() == null, 5f), "the loading popup stays");
			// The refused cancellation leaves the subscription in place.
			Assert.True(SubscriptionManager.Instance.Subscribed);
			CarrierSession.Tap(refusal._button);
		}
		finally
		{
			SubscriptionManager.Instance.SetUnsubscribed();
			// The stored flag is removed so that later tests in this launch do not see a past
			// subscription.
			PlayerPrefs.DeleteKey("EverSubscribedKey");
		}
		// CloseTo comes after the finally block because it asserts that nothing is subscribed.
		_session.CloseTo(null);
	}
	[Fact]
	public void CarrierLinkStartsThePlatformPaywallsCarrierButton()
	{
		// The platform paywall's carrier button sells the code's own carrier product (its name read from the code).
		string carrierSku = typeof(ShowSubscriptionPopupActionHelper).GetField("SKUCarrierSBSValue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) + ".co.1";
		// The embedded scenario is parsed, and the carrier is taken from the locked-video paywall.
		// A click_shop_cart event is then added that shows a detailed paywall selling that
		// product. These casts throw if the JSON has another shape.
		Dictionary<string, object> scenario = (Dictionary<string, object>)MiniJSON.Json.Deserialize(LocationProvider.Instance.CurrentContentLocation.EmbeddedScenario.text);
		Dictionary<string, object> events = (Dictionary<string, object>)scenario["events"];
		Dictionary<string, object> paywall = (Dictionary<string, object>)((Dictionary<string, object>)events["click_locked_video"])["show_subscription_popup"];
		events["click_shop_cart"] = new Dictionary<string, object> { { "show_subscription_popup", new Dictionary<string, object> {
			{ "template", "detailed_subscription" }, { "popup_title", "Todos los videos" }, { "popup_button_1_sku", carrierSku }, { "carrier", paywall["carrier"] } } } };
		// The private scenario field is swapped for one built from the edited JSON, and the
		// original is put back in the finally block so later tests of this launch see the
		// original.
		FieldInfo current = typeof(ScenarioManager).GetField("_currentScenario", BindingFlags.NonPublic | BindingFlags.Instance);
		object started = current.GetValue(ScenarioManager.Instance);
		try
		{
			current.SetValue(ScenarioManager.Instance, new Scenario(MiniJSON.Json.Serialize(scenario), string.Empty));
			_session.Url("bravavo://carrier_subscription");
			// The carrier link must reach the phone step of the carrier named in the copied
			// paywall.
			CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
			_session.CloseTo(null);
		}
		finally
		{
			current.SetValue(ScenarioManager.Instance, started);
		}
	}
}

/// Argentina (AR): the carrier is chosen first; its own service texts the PIN and refuses it.
[Collection("Carrier markets")]
public class ArgentinaCarrierTests
{
	readonly CarrierSession _session;

	public ArgentinaCarrierTests(CarrierSession session) { _session = session; session.Start("AR"); }

	[Fact]
	public void CarrierChoiceComesFirstAndTheChosenCarriersPinIsRefused()
	{
		_session.OpenPartnerPaywall();
		CarrierSelectPopupBlue select = CarrierSession.WaitFor<CarrierSelectPopupBlue>();
		// The second carrier is chosen before any number is asked for.
		CarrierSession.Tap(select.transform.Find("Carrier2"));

		int mark = _session.LogMark;
		CarrierBillingPhoneInputBluePopup phone = CarrierSession.WaitFor<CarrierBillingPhoneInputBluePopup>();
		_session.Type(phone._phoneInput, "1123456789");
		CarrierSession.Tap(phone._submitButton);
		CarrierBillingPinInputBluePopup pin = CarrierSession.WaitFor<CarrierBillingPinInputBluePopup>();
		// The PIN request is recognized by the log line of the chosen carrier's own service.
		Assert.True(_session.Logged(mark, "KiwiPurchaseCybenoArManager - SubscribePinCodeTimeOut"), "Personal's service did not text a PIN");
		_session.Type(pin._input, "AB12CD34");
		// This PIN field keeps letters and all eight characters, unlike Brazil's four-digit field.
		Assert.Equal("AB12CD34", pin._input.value);
		CarrierSession.Tap(pin._submitButton);
		Assert.True(Engine.RunUntil(() => pin._errorMessage.text == LocationProvider.Instance.GetString("CarrierSubscriptionFailed"), 5f), "the PIN was not refused");
		_session.CloseTo(pin._closeButton);
	}
}
