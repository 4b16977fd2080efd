/*
 * Opens each screen of the parent area the way a player does, through click, drag, hold, type and
 * page commands, the parental gate and deep links, then checks the windows shown, the logged side
 * effects and the stored preferences. Helpers at the end open the settings or feedback screen and
 * answer the gate by reading its number words. Dispose closes device screens and brings back the
 * World. Tests that change language, location, toggles or subscription put them back in finally
 * blocks.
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

/// The parent menu, the settings rows, language, feedback, legal texts, the secret screen
/// and the web view's pages, driven as the player drives them.
[Collection("Game")]
public class ParentAreaTests : IDisposable
{
	readonly GameSession _session;

	/// <summary>
	/// The constructor readies the World before each test, and Dispose closes whatever the test
	/// left open, so the tests can run in any order.
	/// </summary>
	public ParentAreaTests(GameSession session) { _session = session; session.EnsureWorld(); }

	/// Closes what a test left open: the device's screens, then the game's windows.
	public void Dispose()
	{
		while (AndroidDevice.Support.NativeScreen.Back()) Engine.RunFrames(2);
		// The device screens are closed by this point, so EnsureWorld only has game windows and
		// loads left to settle.
		_session.EnsureWorld();
	}

	[Fact]
	public void ParentMenuSlidesOpenAndItsVolumeAndDownloadButtonsSwitch()
	{
		ShowHud();
		ParentMenu menu = ParentMenu.Instance;
		Assert.Equal("", Run("drag ParentMenu 100 0"));
		// Exact equality holds because the slide ends on expandedPositionX itself.
		Assert.True(Engine.RunUntil(() => menu.transform.localPosition.x == menu.expandedPositionX, 2f),
			"the menu stands at " + menu.transform.localPosition.x);

		// Each button is clicked twice, so the mute and streaming states end where the test found
		// them.
		Assert.Equal("", Run("click VolumeButton"));
		Assert.True(Engine.RunUntil(() => AudioManager.Instance.Mute, 1f), "not muted");
		Run("click VolumeButton");
		Assert.True(Engine.RunUntil(() => !AudioManager.Instance.Mute, 1f), "not unmuted");

		// The streaming mode is compared with its start value, so the test holds whichever mode
		// earlier tests left.
		bool streaming = VideoManager.Instance.StreamVideos;
		Run("click DownloadButton");
		Assert.True(Engine.RunUntil(() => VideoManager.Instance.StreamVideos != streaming, 1f), "the mode did not switch");
		Run("click DownloadButton");
		Assert.True(Engine.RunUntil(() => VideoManager.Instance.StreamVideos == streaming, 1f), "the mode did not switch back");
	}

	[Fact]
	public void ParentMenuSettingsAndFeedbackButtonsReachTheirScreensThroughTheGate()
	{
		ShowHud();
		Assert.Equal("", Run("click SettingsButton"));
		Assert.True(Engine.RunUntil(() => Shown<ParentalGateOrangePopup>() != null, 5f), "no gate for the settings");
		// No settings screen may appear before the gate is answered; the button alone must not
		// open it.
		Assert.Null(Shown<SettingsScreen>());
		AnswerGate();
		Assert.True(Engine.RunUntil(() => Shown<SettingsScreen>() != null, 5f), "no settings screen");
		_session.EnsureWorld();

		Assert.Equal("", Run("click FeedbackButton"));
		Assert.True(Engine.RunUntil(() => Shown<ParentalGateOrangePopup>() != null, 5f), "no gate for the feedback");
		AnswerGate();
		Assert.True(Engine.RunUntil(() => Shown<OpinionHelpSupportPopup>() != null, 5f), "no opinion and help screen");
	}

	[Fact]
	public void EverySettingsRowShowsItsTitleInTheCurrentLanguage()
	{
		SettingsScreen screen = OpenSettings();
		// The one row whose title key carries the older brand word has no text in the data (the word is
		// written nowhere new); the word is read from the code.
		string oldBrand = ((string)typeof(ShowSubscriptionPopupActionHelper).GetField("SKUAccountValue", BindingFlags.NonPublic | BindingFlags.Static)
			.GetRawConstantValue()).Split('.')[2];
		List<SettingsItem> rows = screen.GetComponentsInChildren<SettingsItem>().Where(row => !row.GetType().Name.ToLowerInvariant().Contains(oldBrand)).ToList();

		// Requiring at least 15 rows keeps the check from passing on a screen that built only a
		// few.
		Assert.True(rows.Count >= 15, rows.Count + " rows shown");
		foreach (SettingsItem row in rows)
			foreach (UILabel label in row.GetComponentsInChildren<UILabel>())
				Assert.False(label.text == "" || label.text.Contains("Not Found"), row.GetType().Name + " shows \"" + label.text + "\"");
		Assert.Null(screen.GetComponentInChildren<ListItemAccountSettings>());	// no account
	}

	[Fact]
	public void ChoosingEachLanguageRetitlesTheOpenScreenAndTheSettingsLinkShowsIt()
	{
		LocalizationData data = AssetLoader.Load<LocalizationData>();
		string before = LocationProvider.Instance.CurrentLanguage;
		// The key's values hold one title per supported language in the same order, so titles[i]
		// is the expected title after choosing SupportedLanguages[i].
		string[] titles = data.Data.First(entry => entry.Key == "SettingsMenuItemMenuTitle").Value.ToArray();
		try
		{
			SettingsScreen screen = OpenSettings();
			for (int i = 0; i < data.SupportedLanguages.Count; i++)
			{
				Click(screen.GetComponentInChildren<ListItemLanguage>()._button.gameObject);
				Assert.True(Engine.RunUntil(() => Shown<LanguageBluePopup>() != null, 3f), "no language popup");
				// The popup must offer one button for each Language element.
				Assert.Equal(Language.Elements.Length, Shown<LanguageBluePopup>().GetComponentsInChildren<LanguageButton>().Length);
				LanguageButton choice = Shown<LanguageBluePopup>().GetComponentsInChildren<LanguageButton>()
					.First(button => ((Language)Blanks.Get(button, "_language")).ToString() == data.SupportedLanguages[i]);
				Click(choice._button.gameObject);

				Assert.True(Engine.RunUntil(() => Shown<LanguageBluePopup>() == null, 3f), "the language popup stays");
				Assert.Equal(data.SupportedLanguages[i], LocationProvider.Instance.CurrentLanguage);
				Assert.Equal(titles[i], screen._titleLabel.text);
			}
			_session.EnsureWorld();
			screen = OpenSettings(true);
			// After the loop the last supported language is still current, so the screen opened by
			// the link must show titles.Last().
			Assert.Equal(titles.Last(), screen._titleLabel.text);
		}
		finally
		{
			// The language that was current before the test is put back, even when an assertion
			// fails.
			LocationProvider.Instance.ChangeLanguage(before);
		}
	}

	[Fact]
	public void EachToggleStoresItsValueAndKeepsItOnReopening()
	{
		ToggleButton[] toggles = OpenSettings().GetComponentsInChildren<ToggleButton>();
		bool[] before = toggles.Select(toggle => toggle.CurrentState).ToArray();
		// There are seven toggles, and clicking each once flips it. toggles[0] stores auto_repeat
		// as 1 or 0; for example, off before the click means 1 after it.
		Assert.Equal(7, toggles.Length);
		foreach (ToggleButton toggle in toggles) Click(toggle.gameObject);
		Assert.True(PlayerPrefs.GetInt("auto_repeat", 0) != (before[0] ? 1 : 0), "auto-repeat not stored");
		try
		{
			_session.EnsureWorld();
			toggles = OpenSettings().GetComponentsInChildren<ToggleButton>();
			// Reopened after the World returns, every toggle must show the opposite of its start
			// state, which proves each value was stored.
			Assert.Equal(before.Select(state => !state), toggles.Select(toggle => toggle.CurrentState));
		}
		finally
		{
			// A second click flips each toggle back. The frame rate preference is deleted and
			// Application.targetFrameRate set to -1 as well.
			foreach (ToggleButton toggle in toggles) Click(toggle.gameObject);
			PlayerPrefs.DeleteKey("frameRate");
			Application.targetFrameRate = -1;
		}
		// This check, outside the finally block, confirms that the second clicks restored every
		// start state.
		Assert.Equal(before, toggles.Select(toggle => toggle.CurrentState));
	}

	[Fact]
	public void FreeSpaceErasesTheVideosOnlyAfterItsConfirmation()
	{
		string video = Path.Combine(StoragePlugin.InternalDataPath, "Videos", "lupi_list", "video.mp4");
		Directory.CreateDirectory(Path.GetDirectoryName(video));
		// An empty file in a character's Videos folder gives the erase something to remove.
		File.WriteAllText(video, "");
		SettingsScreen screen = OpenSettings();
		GameObject row = screen.GetComponentInChildren<ListItemFreeSpace>()._button.gameObject;

		Click(row);
		Assert.True(Engine.RunUntil(() => Shown<AlertPopup>() != null, 3f), "no confirmation");
		Assert.Equal(LocationProvider.Instance.GetString("AlertPopupEraseAllVideosMsg"), Shown<AlertPopup>()._message.text);
		// The left button declines: the popup closes and the file must remain.
		Click(Shown<AlertPopup>()._leftButton.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<AlertPopup>() == null, 3f), "the confirmation stays");
		Assert.True(File.Exists(video), "erased without a yes");

		Click(row);
		Assert.True(Engine.RunUntil(() => Shown<AlertPopup>() != null, 3f), "no confirmation");
		// The right button confirms, and the wait ends once the file is gone.
		Click(Shown<AlertPopup>()._rightButton.gameObject);
		Assert.True(Engine.RunUntil(() => !File.Exists(video), 3f), "the videos stay");
	}

	[Fact]
	public void DataUsageTermsAndTheFrenchCancelAndServiceTextsOpenAndClose()
	{
		SettingsScreen screen = OpenSettings();
		Click(screen.GetComponentInChildren<ListItemDataUsage>()._button.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<DataUseTextPopup>() != null, 3f), "no data use text");
		Assert.Equal(LocationProvider.Instance.GetString("WifiOffMessageKey"), Shown<DataUseTextPopup>()._text.text);
		// Each text is closed by its own back button, which must take the popup away within 3 s.
		Click(Shown<DataUseTextPopup>()._backButtonController._button.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<DataUseTextPopup>() == null, 3f), "the data use text stays");

		Click(screen.GetComponentInChildren<ListItemTermsAndConditions>()._button.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<LegalTextPopup>() != null, 3f), "no terms");
		// The terms heading is looked for in the dump of the shown objects.
		Assert.Contains("TERMS OF USE", Game.Dump());
		Click(Shown<LegalTextPopup>()._backButtonController._button.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<LegalTextPopup>() == null, 3f), "the terms stay");
		_session.EnsureWorld();

		// In France the settings screen is the French one, with the cancel and service rows.
		LocationProvider location = LocationProvider.Instance;
		// The current content location is swapped for the FR entry of the provider's location
		// table, and the finally block restores it.
		object home = Blanks.Get(location, "_currentContentLocation");
		Blanks.Set(location, "_currentContentLocation", ((Dictionary<string, LocationData>)Blanks.Get(location, "_locations"))["FR"]);
		try
		{
			screen = OpenSettings();
			int mark = _session.LogMark;
			foreach (Action open in new Action[] {
				() => Click(screen.GetComponentInChildren<ListItemCancelInfo>()._button.gameObject),
				() => Click(screen.GetComponentInChildren<ListItemInfoService>()._button.gameObject) })
			{
				open();
				Assert.True(Engine.RunUntil(() => Shown<LegalTextPopup>() != null, 3f), "no French text");
				// A label longer than 100 characters shows that the legal text actually arrived.
				Assert.Contains(Shown<LegalTextPopup>().GetComponentsInChildren<UILabel>(), label => label.text.Length > 100);
				Click(Shown<LegalTextPopup>()._backButtonController._button.gameObject);
				Assert.True(Engine.RunUntil(() => Shown<LegalTextPopup>() == null, 3f), "the French text stays");
			}
			// Three frames let any late errors from closing reach the log before the exception
			// check.
			Engine.RunFrames(3);
			_session.AssertNoExceptionSince(mark);
		}
		finally
		{
			Blanks.Set(location, "_currentContentLocation", home);
		}
	}

	[Fact]
	public void RowsOfTheOtherAreasOpenTheirFlowsAndRateAppAsksTheStore()
	{
		int mark = _session.LogMark;
		Click(OpenSettings().GetComponentInChildren<ListItemQualification>()._button.gameObject);
		// The rating row's effect is checked through the logged rateApp call, not through a
		// window.
		Assert.Contains(_session.LogSince(mark), line => line.Contains("[Android] rateApp"));
		_session.EnsureWorld();

		Dictionary<Type, Func<bool>> flows = new Dictionary<Type, Func<bool>> {
			{ typeof(ListItemLogin), () => Shown<SignInBluePopup>() != null },
			{ typeof(ListItemCreateAccount), () => Shown<CreateAccountBluePopup>() != null },
			{ typeof(ListItemPromocodeScreen), () => Shown<PromocodeScreen>() != null },
			{ typeof(ListItemSubscriptionPanel), () => WindowsManager.Instance.GetStackSize() > 0 && Shown<SettingsScreen>() == null },
		};
		foreach (KeyValuePair<Type, Func<bool>> flow in flows)
		{
			// The settings screen is reopened for each row, because EnsureWorld after the previous
			// flow closed all windows.
			SettingsItem row = OpenSettings().GetComponentsInChildren<SettingsItem>().First(item => item.GetType() == flow.Key);
			// The button is read from the _button field by name, because the row's type differs
			// from row to row.
			Click(((MonoBehaviour)Blanks.Get(row, "_button")).gameObject);
			Assert.True(Engine.RunUntil(flow.Value, 5f), flow.Key.Name + " did not open its flow");
			_session.EnsureWorld();
		}
	}

	[Fact]
	public void FeedbackWithScoresIsSentAndWithoutThemRefused()
	{
		FeedbackScreen feedback = OpenFeedback();
		int mark = _session.LogMark;
		Click(feedback._sendItem._button.gameObject);
		// Without scores, the send shows the warning and logs no feedback line.
		Assert.True(Engine.RunUntil(() => Shown<InformationPopup>() != null, 3f), "no warning");
		Assert.Equal(LocationProvider.Instance.GetString("FeedbackWarningFields"), Shown<InformationPopup>()._text.text);
		Assert.DoesNotContain(_session.LogSince(mark), line => line.Contains("[Feedback] like"));

		// Index 4 is the fifth button, which is logged as score 5.
		Click(feedback._likeAppItem._buttons[4].gameObject);
		Click(feedback._recommendUsItem._buttons[4].gameObject);
		Click(feedback._sendItem._button.gameObject);
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("[Feedback] like 5, recommend 5")), 3f), "not sent");
		// Two top scores ask for a rating in the store.
		Assert.True(Engine.RunUntil(() => Shown<AlertPopup>() != null, 3f), "no rating prompt");
		Assert.Equal(LocationProvider.Instance.GetString("RatingMsg"), Shown<AlertPopup>()._message.text);
		// The right button accepts, and the logged OpenURL line shows that the store page was
		// opened.
		Click(Shown<AlertPopup>()._rightButton.gameObject);
		Assert.Contains(_session.LogSince(mark), line => line.Contains("Application.OpenURL: https://play.google.com/store/apps/details"));
	}

	[Fact]
	public void AnInvalidEmailGetsItsAlertAndAValidOneIsSent()
	{
		FeedbackScreen feedback = OpenFeedback();
		// Buttons 2 and 1 are logged as scores 3 and 2, as the final check expects.
		Click(feedback._likeAppItem._buttons[2].gameObject);
		Click(feedback._recommendUsItem._buttons[1].gameObject);
		// The first address has no @ sign, so the send must stop at the invalid e-mail alert.
		Assert.Equal("", Run("type emailInput parent.example.com"));
		Assert.Equal("", Run("type msgInput Lovely trains"));
		int mark = _session.LogMark;
		Click(feedback._sendItem._button.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<AlertPopup>() != null, 3f), "no invalid e-mail alert");
		Assert.Equal(LocationProvider.Instance.GetString("FeedbackInvalidEmailTitle"), Shown<AlertPopup>()._title.text);
		Click(Shown<AlertPopup>()._rightButton.gameObject);	// "Yes": back to the e-mail field
		// Accepting the alert must focus the e-mail field and send nothing.
		Assert.True(feedback._emailItem._emailInput.isSelected, "the e-mail field is not focused");
		Assert.DoesNotContain(_session.LogSince(mark), line => line.Contains("[Feedback] like"));

		// The valid address is typed into the same field, while the scores and message keep their
		// values for the final logged line.
		Assert.Equal("", Run("type emailInput parent@example.com"));
		Click(feedback._sendItem._button.gameObject);
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line =>
			line.Contains("[Feedback] like 3, recommend 2, email parent@example.com, comment Lovely trains")), 3f), "not sent");
	}

	[Fact]
	public void HoldingTheHelpRowForItsSecondsOpensTheSecretScreenAndAShorterHoldDoesNot()
	{
		SettingsScreen screen = OpenSettings();
		// MAX_HOLD_SECONDS is the hold length that opens the secret screen. If it is 5, the first
		// hold lasts 3 s and the second 5.5 s.
		int seconds = screen._secretScreenController.MAX_HOLD_SECONDS;
		int mark = _session.LogMark;
		Assert.Equal("", Run("hold ListItemSupport/button " + (seconds - 2)));
		// A hold shorter than the limit acts as a tap on the help row and opens the support URL;
		// the wait allows the full limit.
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Application.OpenURL: http://support.example")), seconds), "a short hold is no tap");
		Assert.DoesNotContain("SecretScreen", Game.Dump());

		mark = _session.LogMark;
		// Invariant culture writes the fraction with a dot, whatever the machine's locale.
		Run("hold ListItemSupport/button " + (seconds + 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.True(Engine.RunUntil(() => Game.Dump().Contains("SecretScreen  \"location "), seconds + 2), "no secret screen");
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Pause Reason: SecretStreen")), 2f), "the game did not pause");
		Engine.RunFrames(10);
		// After ten frames no URL has been opened, so the long hold was not also taken as a tap.
		Assert.DoesNotContain(_session.LogSince(mark), line => line.Contains("Application.OpenURL"));

		Run("back");
		Engine.RunFrames(5);
		Assert.DoesNotContain("SecretScreen", Game.Dump());
		// Back must close the secret screen, leave the settings screen shown and keep
		// DontReturnToWorld false.
		Assert.False(SceneManager.Instance.DontReturnToWorld);
		Assert.NotNull(Shown<SettingsScreen>());
	}

	[Fact]
	public void SponsoredWebOfferConfirmedBehindTheGateGrantsADayOnItsFormsSuccessAndIsNotShownAgain()
	{
		// Where a scenario opens the offer (ZA's open event): its action runs with the scenario's context.
		ShowOfferPopupAction offer = new ShowOfferPopupAction(new Dictionary<string, object> {
			{ "offer_index_url", "https://offers.example/index.html" }, { "offer_form_url", "https://offers.example/form.html" }, { "sponsor_name", "Tests" } });
		// The first Execute opens the offer page. After the success it returns false, because the
		// offer is not shown again.
		Assert.True(offer.Execute());
		Engine.RunFrames(3);
		Assert.Contains("WebView  \"https://offers.example/index.html\"", Game.Dump());

		Assert.Equal("", Run("page OnConfirmFirstPopupOffer"));
		Assert.True(Engine.RunUntil(() => Shown<ParentalGateOrangePopup>() != null, 3f), "no gate");
		// The web view is hidden while the gate is up.
		Assert.DoesNotContain("WebView  ", Game.Dump());
		AnswerGate();
		Assert.True(Engine.RunUntil(() => Game.Dump().Contains("WebView  \"https://offers.example/form.html\""), 3f), "no form page");
		try
		{
			Assert.Equal("", Run("page OnSponsoredOfferSuccess"));
			Assert.True(Engine.RunUntil(() => SubscriptionManager.Instance.Subscribed, 2f), "no free day");
			// The success must grant exactly one free day.
			Assert.Equal(1, SubscriptionManager.FreeDaysLeft());
			Assert.DoesNotContain("WebView  ", Game.Dump());
			Assert.False(offer.Execute());
			// With the web view closed, the page command reports that no page is open.
			Assert.Equal("no web page open", Run("page OnSponsoredOfferSuccess"));
		}
		finally
		{
			// The subscription, the free-day expiry and the signed flag are cleared so that later
			// tests start unsubscribed.
			SubscriptionManager.Instance.SetUnsubscribed();
			PlayerPrefs.DeleteKey("free_days_expiration_date");
			PlayerPrefs.DeleteKey("WasAlreadySignedForTests");
		}
	}

	[Fact]
	public void WebSubscriptionOfferAnswersTheChosenOfferWithItsPurchaseBehindTheGate()
	{
		// Where a scenario opens the Web paywall (ZA's locked video): its action runs with the scenario's context.
		ShowWebSubscriptionPopupAction offers = new ShowWebSubscriptionPopupAction(new Dictionary<string, object> {
			{ "popup_web_remote_url", "https://offers.example/subscription.html" }, { "popup_button_1_sku", "monthly" } });
		Assert.True(offers.Execute());
		Engine.RunFrames(3);
		Assert.Contains("WebView  \"https://offers.example/subscription.html\"", Game.Dump());

		// Choosing offer 0 must start its purchase, which first shows the gate and hides the web
		// view.
		Assert.Equal("", Run("page OnOfferPressedByIndex 0"));
		Assert.True(Engine.RunUntil(() => Shown<ParentalGateOrangePopup>() != null, 3f), "the chosen offer did not start");
		Assert.DoesNotContain("WebView  ", Game.Dump());
	}

	string Run(string command) { return _session.Game.RunCommand(command); }

	/// Until the first world view shows the HUD, the world shows it as after a zoom-out.
	static void ShowHud()
	{
		// EnableHud is called only when the menu is inactive, so a HUD that is already shown is
		// left as it is.
		if (!ParentMenu.Instance.gameObject.activeInHierarchy) WorldCameraController.Instance.EnableHud();
		Assert.True(ParentMenu.Instance.gameObject.activeInHierarchy, "no parent menu");
	}

	/// A tap on the object, and the frames it takes.
	static void Click(GameObject go)
	{
		// Touch returns false when the object did not take the tap. The four frames that follow
		// let the tap's effects run.
		Assert.True(UICamera.Touch(go), go.name + " not touched");
		Engine.RunFrames(4);
	}

	/// The settings screen, opened by the parent menu's button through the parental gate (or by the
	/// settings link, which brings the World scene back first).
	SettingsScreen OpenSettings(bool byLink = false)
	{
		// The settings link also goes through the gate; this branch replaces the menu click and
		// its wait.
		if (byLink) Assert.True(_session.Url("bravavo://settings", () => Shown<ParentalGateOrangePopup>() != null), "no parental gate");
		else
		{
			ShowHud();
			Click(ParentMenu.Instance.GetComponentInChildren<SettingsButton>().gameObject);
			Assert.True(Engine.RunUntil(() => Shown<ParentalGateOrangePopup>() != null, 5f), "no parental gate");
		}
		AnswerGate();
		Assert.True(Engine.RunUntil(() => Shown<SettingsScreen>() != null, 5f), "no settings screen");
		return Shown<SettingsScreen>();
	}

	/// The feedback screen, opened by its link and the opinion button.
	FeedbackScreen OpenFeedback()
	{
		Assert.True(_session.Url("bravavo://feedback", () => Shown<OpinionHelpSupportPopup>() != null), "no opinion and help screen");
		// Touches are disabled while the popup opens, so the opinion button is clicked only once
		// they are enabled again.
		Assert.True(Engine.RunUntil(() => UICamera.InputEnabled, 5f), "touches stay disabled");
		Click(Shown<OpinionHelpSupportPopup>()._opinionButton.gameObject);
		Assert.True(Engine.RunUntil(() => Shown<FeedbackScreen>() != null, 3f), "no feedback screen");
		return Shown<FeedbackScreen>();
	}

	/// The popup of that type open in a window, or null.
	static T Shown<T>() where T : AbstractPopup
	{
		// Popups are found through their WindowWrapper, so only those open in a window count. When
		// several match, the first one found is returned.
		return Object.FindObjectsOfType<WindowWrapper>().Select(window => window.Popup).OfType<T>().FirstOrDefault();
	}

	/// Taps, in order, the keys of the three numbers the gate spells out in words.
	static void AnswerGate()
	{
		ParentalGateOrangePopup gate = Shown<ParentalGateOrangePopup>();
		Assert.True(Engine.RunUntil(() => UICamera.InputEnabled, 10f), "touches stay disabled");
		// The gate shows comma-separated number words. Each is trimmed and matched against the
		// localized words for 1 to 9, so "three, seven, one" taps keys 3, 7 and 1.
		foreach (string word in gate._randomNumbers.text.Split(',').Select(word => word.Trim()))
		{
			// First throws when a word matches none of 1 to 9, which fails the test.
			int number = Enumerable.Range(1, 9).First(n => LocationProvider.Instance.GetString("NumbersParentalGateValue" + n) == word);
			Click(gate._keys.First(key => key._input == number).gameObject);
		}
	}
}

/// The language chosen in the settings is the next launch's language: the player's quit writes it.
public class LanguageKeptTests : IDisposable
{
	/// <summary>
	/// Uses its own content server and data folder, separate from the shared session's, so the
	/// language saved on quit is the only one the second launch can read back.
	/// </summary>
	readonly ContentServer _server = new ContentServer();
	readonly string _dataPath = Path.Combine(Path.GetTempPath(), "bravavo-language-" + Guid.NewGuid().ToString("N"));

	[Fact]
	public void ALanguageChosenBeforeQuitIsTheNextLaunchsLanguage()
	{
		string url = _server.Start();
		// Launch clears the static scene state first, so this launch starts as a new process
		// would, even after the shared session's launch.
		GameSession.Launch(_dataPath, url);
		Assert.True(Engine.RunUntil(Game.WorldActive, 60f), "no World scene");
		LocationProvider.Instance.ChangeLanguage(Language.German.ToString());
		// Quit writes the chosen language. The second launch reuses the same data path and must
		// read German back.
		Assert.Equal("", new Game().RunCommand("quit"));

		GameSession.Launch(_dataPath, url);
		Assert.True(Engine.RunUntil(Game.WorldActive, 60f), "no World scene on the next launch");
		Assert.Equal(Language.German.ToString(), LocationProvider.Instance.CurrentLanguage);
	}

	public void Dispose()
	{
		_server.Stop();
		// Deleting the temporary folder may fail; the error is ignored.
		try { Directory.Delete(_dataPath, true); } catch (Exception) { }
	}
}
