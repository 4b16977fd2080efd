/*
 * Sends one deep link for each action family through GameSession.Url, which hands it to the game
 * and waits for a condition. Each test then checks the scene, popup, web page or store call that
 * link should bring. Links behind the parental gate are answered by AnswerParentalGate, which
 * touches the gate's keys through UICamera. LaunchLinkTests is not in the shared "Game"
 * collection: it launches its own game with a fresh data folder and content server, and sends its
 * link before the world is up.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// One deep link per action family, sent as the system sends it (to UrlSchemeManager).
[Collection("Game")]
public class UrlActionTests
{
	readonly GameSession _session;

	/// <summary>
	/// EnsureWorld runs before each test, so every link is sent from the world.
	/// </summary>
	public UrlActionTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void GroupLinkLoadsTheGroupWagonWithABoxForEachList()
	{
		int mark = _session.LogMark;
		Assert.True(_session.Url("bravavo://group/music", () => GameSession.SceneShown(SceneData.SceneCategory.VideoGroupWagon)),
			"current scene: " + SceneManager.Instance.CurrentScene);
		Assert.Equal("music", WagonGroupManager.CurrentSegment.Id);
		Assert.True(UrlSchemeManager.Instance.UrlSchemeFlow);
		// The number of lists the served videogroups.json gives the music group; the wagon must
		// show one box with an EnterGroup handler for each.
		int lists = GameSession.ServedJson("global", "videogroups.json").GetProperty("groups").EnumerateArray()
			.First(group => group.GetProperty("id").GetString() == "music").GetProperty("lists").GetArrayLength();
		_session.AssertNoExceptionSince(mark);
		Assert.Equal(lists, Object.FindObjectsOfType<VideoGroupBoxController>().Count(box => box.EnterGroup != null));
	}

	[Fact]
	public void SettingsLinkShowsTheSettingsBehindTheParentalGate()
	{
		Assert.True(_session.Url("bravavo://settings", () => Shown<ParentalGateOrangePopup>() != null),
			"no parental gate shown");
		// The settings stay hidden until the gate is answered.
		Assert.Null(Shown<SettingsScreen>());
		AnswerParentalGate(Shown<ParentalGateOrangePopup>());

		Assert.True(Engine.RunUntil(() => Shown<SettingsScreen>() != null, 10f), "no settings screen shown");
	}

	[Fact]
	public void OpenUrlLinkShowsThePageInTheWebViewUntilBack()
	{
		int mark = _session.LogMark;
		Assert.True(_session.Url("bravavo://open_url/example.com/news", () =>
			_session.LogSince(mark).Any(line => line.Contains("Web view shows"))), "the web view was not asked");

		string shown = _session.LogSince(mark).First(line => line.Contains("Web view shows"));
		// The link's path is sent to the local blog page, escaped, as its footurl parameter.
		Assert.Contains("blog/index.html?", shown);
		Assert.Contains("footurl=" + WWW.EscapeURL("example.com/news"), shown);
		Engine.RunFrames(30);
		// Thirty frames let the web view load before its dump line is checked.
		Assert.Contains("WebView  \"file:///android_asset/www/blog/index.html?", Game.Dump());
		// The value Blanks.Get returns for the audio manager's "_halt" is true while the page is
		// shown and false again after it closes.
		Assert.True((bool)Blanks.Get(AudioManager.Instance, "_halt"), "the blog page does not halt the sounds");

		_session.Game.RunCommand("back");
		Engine.RunFrames(3);
		Assert.DoesNotContain("WebView  ", Game.Dump());
		Assert.False((bool)Blanks.Get(AudioManager.Instance, "_halt"), "the game was not told the page closed");
	}

	[Fact]
	public void SubscriptionLinkAsksTheStoreBehindTheParentalGateAndChargesNothing()
	{
		int mark = _session.LogMark;
		Assert.True(_session.Url("bravavo://subscription/", () => Shown<ParentalGateOrangePopup>() != null),
			"no parental gate shown");
		AnswerParentalGate(Shown<ParentalGateOrangePopup>());

		// Fifteen seconds covers the gate's close and the store's answer.
		Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("[GoogleIABManager] purchaseFailed")), 15f),
			"the store was not asked");
		Assert.False(SubscriptionManager.Instance.Subscribed);
	}

	/// The popup of that type open in a window, or null.
	static T Shown<T>() where T : AbstractPopup
	{
		return Object.FindObjectsOfType<WindowWrapper>().Select(window => window.Popup).OfType<T>().FirstOrDefault();
	}

	/// Taps, in order, the keys of the three numbers the gate spells out in words.
	static void AnswerParentalGate(ParentalGateOrangePopup gate)
	{
		Assert.True(Engine.RunUntil(() => UICamera.InputEnabled, 10f), "touches stay disabled");
		foreach (string word in gate._randomNumbers.text.Split(',').Select(word => word.Trim()))
		{
			int number = Enumerable.Range(1, 9).First(n => LocationProvider.Instance.GetString("NumbersParentalGateValue" + n) == word);
			// Touches the key whose _input is that number; the touch must land for the gate to
			// count it.
			Assert.True(UICamera.Touch(gate._keys.First(key => key._input == number).gameObject), "key " + number + " not touched");
			Engine.RunFrames(3);
		}
	}

	[Fact]
	public void OpenPopupLinkShowsTheAppsMenu()
	{
		Assert.True(_session.Url("bravavo://open_popup/pk_world", () => Shown<TalviRix.TalviRixMenu>() != null), "no apps menu shown");
	}

	[Fact]
	public void PartnerLinkWelcomesThePartnersUserWhoseValidationIsRefused()
	{
		Assert.True(_session.Url("bravavo://partner/com.syvelix.bravavo.sbs.oi.1/x/5511999999999", () => Shown<PartnerRestoreErrorPopup>() != null),
			"no partner welcome shown");
		Assert.False(SubscriptionManager.Instance.Subscribed);
	}

	[Fact]
	public void PromocodeLinkRedeemsTheCodeAndShowsTheServersAnswer()
	{
		// The server's answer shows in a window, so a non-empty stack is the wait condition.
		Assert.True(_session.Url("bravavo://promocode/123456789", () => WindowsManager.Instance.GetStackSize() > 0), "no answer shown");
		string invalid = LocationProvider.Instance.GetString("PromocodeInvalidCodeTitle");
		// The invalid-code title must be on an active label, not merely loaded somewhere.
		Assert.Contains(Object.FindObjectsOfType<UILabel>(), label => label.text == invalid && label.gameObject.activeInHierarchy);
		Assert.False(SubscriptionManager.Instance.Subscribed);
	}

	[Fact]
	public void SigninLinkShowsTheSignInPopup()
	{
		Assert.True(_session.Url("bravavo://signin", () => WindowsManager.Instance.GetStackSize() > 0), "no window opened");
		Assert.NotNull(Shown<SignInBluePopup>());
	}
}

/// A link that comes with the launch (before the world is up) opens its screen once the world is up.
public class LaunchLinkTests : IDisposable
{
	readonly ContentServer _server = new ContentServer();
	/// <summary>
	/// A GUID makes a new data folder for each test instance, so no earlier launch's saved state is
	/// used.
	/// </summary>
	readonly string _dataPath = Path.Combine(Path.GetTempPath(), "bravavo-launch-" + Guid.NewGuid().ToString("N"));

	[Fact]
	public void ALinkGivenAtLaunchOpensItsScreenOnceTheWorldIsUp()
	{
		GameSession.Launch(_dataPath, _server.Start());
		// Sent right after the launch, before the world exists, so the link has to be held until
		// the world is up.
		Assert.Equal("", new Game().RunCommand("url bravavo://character/abc_list"));

		// Sixty seconds, since this waits through a whole launch and not only a scene change.
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.VideoWagon), 60f),
			"current scene: " + SceneManager.Instance.CurrentScene);
		Assert.Equal("abc_list", WagonVideosManager.CurrentCharacter.Id);
	}

	public void Dispose()
	{
		_server.Stop();
		// Errors while deleting the folder are ignored, so clean-up cannot fail the test.
		try { Directory.Delete(_dataPath, true); } catch (Exception) { }
	}
}
