/*
 * Exercises the world scene and what opens from it: the HUD and the app open handled once per
 * launch, the video wagon's download and playback, chest and lullaby links, the companion-app
 * wagons, day and night art, and the Elvivo offers in BR. Open sends a deep link and waits until
 * its scene is shown and its fade is over, and OpenFirstVideo builds on it to return the box of
 * the list's first free video. Night and day are set by changing the process's TZ variable through
 * ZoneAt and SetHostZone. Each test that changes the stream mode, a PlayerPrefs key, the location
 * or the zone puts it back in a finally block.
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

/// The world's start, videos and downloads, chests, lullaby, companion apps, day and night, Elvivo.
[Collection("Game")]
public class WorldTests
{
	readonly GameSession _session;

	public WorldTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void FirstWorldViewShowsTheHudAndHandlesTheAppOpen()
	{
		Assert.True(WorldManager.WorldStarted());
		Assert.True(ParentMenu.Instance.gameObject.activeInHierarchy);
		Assert.True(TalviRixButton.Instance.gameObject.activeInHierarchy);
		Assert.True(GoPremiumButton.Instance.gameObject.activeInHierarchy);
		// The app's open: the automatic sign-in by token, and the scenario's first open is marked.
		Assert.Contains(_session.LogSince(0), line => line.Contains("Automatically logging using token"));
		// IsFirstOpen is non-public, so it is called by reflection; false means the scenario
		// already marked the first open.
		Assert.False((bool)typeof(ScenarioManager).GetMethod("IsFirstOpen", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ScenarioManager.Instance, null));
	}

	[Fact]
	public void AppOpenIsHandledOnlyOncePerLaunch()
	{
		int mark = _session.LogMark;
		// What the intro does when it ends again (a World scene built anew).
		WorldManager.IntroExecuted();
		Engine.RunFrames(5);

		// No second token sign-in after the mark shows that the open was not handled again.
		Assert.DoesNotContain(_session.LogSince(mark), line => line.Contains("Automatically logging using token"));
		Assert.True(ParentMenu.Instance.gameObject.activeInHierarchy);
	}

	[Fact]
	public void IntroDescendsFromAboveTheWorld()
	{
		// The camera's height recorded at launch must be above 1.5, while the world camera ends at
		// 0.
		Assert.True(_session.IntroCameraY > 1.5f, "the intro started at " + _session.IntroCameraY);
		Assert.Equal(0f, WorldCameraController.Instance.transform.position.y);
	}

	[Fact]
	public void GoPremiumButtonShowsItsTexts()
	{
		UILabel title = (UILabel)Blanks.Get(GoPremiumButton.Instance, "_title"), message = (UILabel)Blanks.Get(GoPremiumButton.Instance, "_message");
		Assert.Equal(LocationProvider.Instance.GetString("GoPremiumButtonTitleKey"), title.text);
		Assert.Equal(LocationProvider.Instance.GetString("GoPremiumButtonMessageKey"), message.text);
		// The title is fully opaque, not left faded.
		Assert.Equal(1f, title.color.a);
	}

	[Fact]
	public void ContentCheckThatFindsNothingNewKeepsTheContentTreeLoaded()
	{
		Assert.True(MainContentController.Instance.IsVideoGroupLoaded());
		// The world's content check: the main JSON served is the one loaded.
		WindowsManager.Instance.ShowLoadNewDataScreen();
		// The check closes its screen when it finds nothing new, and the content tree must still
		// be loaded after it.
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<LoadNewDataScreen>() == null, 10f), "the content check stays on screen");
		Assert.True(MainContentController.Instance.IsVideoGroupLoaded());
	}

	[Fact]
	public void DownloadModeDownloadsAFreeVideoPlaysItFromTheFileAndEraseAllRemovesIt()
	{
		// What the parent menu's download button calls.
		VideoManager.Instance.ChangeStreamMode(false);
		try
		{
			VideoBoxController box = OpenFirstVideo("lupi_list");
			VideoListData.VideoData video = WagonVideosManager.CurrentCharacter.VideoList.Videos[box.VideoIndex];
			// The add icon means the video is not downloaded yet; the first touch starts the
			// download.
			Assert.True(Engine.RunUntil(() => box._addIcon.activeSelf, 10f), "no add icon");

			Assert.True(UICamera.Touch(box.gameObject));
			Assert.True(Engine.RunUntil(() => box._downloadingIcon.activeSelf, 5f), "no progress icon");
			Assert.True(Engine.RunUntil(() => box._playIcon.activeSelf, 10f), "no play icon");
			string path = VideoManager.GetVideoPath("lupi_list", video.Id, false);
			// The download must leave the file at the path VideoManager gives for that list and
			// video.
			Assert.True(File.Exists(path));

			int mark = _session.LogMark;
			// A second touch now plays the downloaded video; the log line below names the local
			// path, not a stream.
			Assert.True(UICamera.Touch(box.gameObject));
			Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("[Android] Video player ends")), 10f), "not played");
			Assert.Contains(_session.LogSince(mark), line => line.Contains("Video player plays " + video.Name + " (" + path + ")"));

			// What the settings' free space row calls once confirmed.
			VideoManager.Instance.EraseAllVideos();
			Assert.False(File.Exists(path));
			// Erasing all videos also resets the video's state to Empty, not only the file.
			Assert.Equal(VideoManager.VideoState.Empty, VideoManager.Instance.GetVideoStateById("lupi_list", video.Id));
		}
		finally
		{
			// Stream mode is the default the other tests expect.
			VideoManager.Instance.ChangeStreamMode(true);
		}
	}

	[Fact]
	public void DownloadThatFailsReturnsTheBoxToItsAddIcon()
	{
		VideoManager.Instance.ChangeStreamMode(false);
		try
		{
			VideoBoxController box = OpenFirstVideo("lupi_list");
			Assert.True(Engine.RunUntil(() => box._addIcon.activeSelf, 10f), "no add icon");
			// With the server not answering, the download fails and the box goes back to the add
			// icon.
			_session.Server.Answering = false;
			Assert.True(UICamera.Touch(box.gameObject));
			Assert.True(Engine.RunUntil(() => box._downloadingIcon.activeSelf, 5f), "no progress icon");

			Assert.True(Engine.RunUntil(() => box._addIcon.activeSelf, 10f), "the box stays downloading");
			VideoListData.VideoData video = WagonVideosManager.CurrentCharacter.VideoList.Videos[box.VideoIndex];
			// No partial file is left behind by the failed download.
			Assert.False(File.Exists(VideoManager.GetVideoPath("lupi_list", video.Id, false)));
		}
		finally
		{
			// Restored first, before the stream mode, so later tests reach the server again.
			_session.Server.Answering = true;
			VideoManager.Instance.ChangeStreamMode(true);
		}
	}

	[Fact]
	public void AutoRepeatPlaysThePlaylistOnUntilBack()
	{
		// What the settings' auto-repeat and baby mode rows store.
		PlayerPrefs.SetInt("auto_repeat", 1);
		PlayerPrefs.SetInt("baby_mode", 1);
		try
		{
			VideoBoxController box = OpenFirstVideo("lupi_list");
			Assert.True(Engine.RunUntil(() => box._playIcon.activeSelf, 10f), "no play icon");
			int mark = _session.LogMark;
			Assert.True(UICamera.Touch(box.gameObject));
			// Two plays with no end between them show the playlist started over.
			Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Count(line => line.Contains("Video player plays")) >= 2, 10f), "the playlist did not play again");
			Assert.Contains(_session.LogSince(mark), line => line.Contains("Video player: auto-repeat on, baby mode on"));
			Assert.DoesNotContain(_session.LogSince(mark), line => line.Contains("Video player ends"));

			_session.Game.RunCommand("back");
			Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Video player ends")), 5f), "back did not stop it");
			Engine.RunFrames(10);
			// The wagon must still be shown after back, so back stopped the player and did not go
			// past the wagon.
			Assert.True(GameSession.SceneShown(SceneData.SceneCategory.VideoWagon), "back reached the wagon behind the player");
		}
		finally
		{
			PlayerPrefs.SetInt("auto_repeat", 0);
			PlayerPrefs.SetInt("baby_mode", 0);
		}
	}

	[Fact]
	public void ChestLinkFromAFreshWorldOpensTheListInItsGroupWagon()
	{
		// A null segment is what the game holds when no group has been entered.
		WagonGroupManager.CurrentSegment = null;
		// The first segment with more than one playable is where the chest link must place
		// songs_list.
		string group = GameSession.ServedJson("global", "main.json").GetProperty("segments").EnumerateArray()
			.First(segment => segment.GetProperty("playables").GetArrayLength() > 1).GetProperty("id").GetString();

		Open("bravavo://chest/songs_list", SceneData.SceneCategory.VideoWagon);
		Assert.Equal("songs_list", WagonVideosManager.CurrentCharacter.Id);
		Assert.Equal(group, WagonGroupManager.CurrentSegment.Id);

		// Waits for any popup to close so back reaches the scene; the result is not asserted.
		Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f);
		_session.Game.RunCommand("back");
		Assert.True(Engine.RunUntil(() => GameSession.SceneShown(SceneData.SceneCategory.VideoGroupWagon), 10f), "back did not lead to the group");
	}

	[Fact]
	public void ChestLinkOfAListInNoGroupSegmentIsDropped()
	{
		WagonGroupManager.CurrentSegment = null;
		// lupi_list is not in a group segment, so the link is dropped and the world stays, with no
		// scene loading.
		_session.Game.RunCommand("url bravavo://chest/lupi_list");
		Engine.RunFrames(20);

		Assert.True(Game.WorldActive());
		Assert.False(SceneManager.IsLoading);
	}

	[Fact]
	public void PartyAndStoriesWagonsOpenTheirAppPopupWhoseGetLeadsToTheStore()
	{
		// A long drag brings the end of the train, where the two wagons are, into view.
		Assert.Equal("", _session.Game.RunCommand("drag WorldManager -2500 0"));
		try
		{
			foreach (string wagon in new[] { "PartyClassic(Clone)", "StoriesClassic(Clone)" })
			{
				// DragReleased must hold so the wagon is clicked only after the train stopped
				// moving.
				Assert.True(Engine.RunUntil(() => WorldManager.DragReleased && Game.Find(wagon) != null, 10f), wagon + " not in view");
				SkinnableTalviRixWagonController app = Game.Find(wagon).GetComponent<SkinnableTalviRixWagonController>();
				int mark = _session.LogMark;
				Assert.Equal("", _session.Game.RunCommand("click " + wagon));
				Assert.True(Engine.RunUntil(() => Shown<TalviRixAppPopup>() != null, 10f), "no popup for " + wagon);
				TalviRixAppPopup popup = Shown<TalviRixAppPopup>();
				// The balloon label shows the localized text for the popup's _ballonTextKey.
				Assert.Equal(LocationProvider.Instance.GetString((string)Blanks.Get(popup, "_ballonTextKey")), ((UILabel)Blanks.Get(popup, "_balloonLabel")).text);

				Assert.True(UICamera.Touch(popup.transform.Find("GetButton").gameObject));
				// The Get button opens the store page for the StoreId set on the wagon's
				// controller.
				Assert.True(Engine.RunUntil(() => _session.LogSince(mark).Any(line => line.Contains("Application.OpenURL: market://details?id=" + app.StoreId)), 5f),
					"no store page for " + wagon);
				Assert.True(UICamera.Touch(popup.transform.Find("CloseButton").gameObject));
				Assert.True(Engine.RunUntil(() => Shown<TalviRixAppPopup>() == null, 5f), "not closed");
				_session.AssertNoExceptionSince(mark);
			}
		}
		finally
		{
			// Drags back and waits for the first locomotive's angle to reach 99 degrees, so the
			// train is where later tests expect it.
			_session.Game.RunCommand("drag WorldManager 2500 0");
			Engine.RunUntil(() => WorldManager.DragReleased && WorldManager.FirstLocomotiveCircleController.AngleInDegrees >= 99f, 10f);
		}
	}

	[Fact]
	public void LullabyLampTurnsOnPlaysALullabyAndTurnsOff()
	{
		Open("bravavo://lullaby", SceneData.SceneCategory.Lullaby);
		SkinnableLullabyPlayer lamp = Object.FindObjectOfType<SkinnableLullabyPlayer>();
		// The lamp's songs; playing is true while any one of them sounds.
		string[] songs = (string[])Blanks.Get(lamp, "_songs");
		Func<bool> playing = () => songs.Any(song => AudioManager.Instance.SoundPlaying(song));
		// The lamp comes on by itself a moment after the room opens; a tap turns it off, another on.
		Assert.True(Engine.RunUntil(playing, 5f), "no lullaby");
		Assert.Equal("", _session.Game.RunCommand("click " + lamp.name));
		Assert.True(Engine.RunUntil(() => !playing(), 3f), "still playing");
		// Track 0 of the lamp's skeleton shows its off animation after the tap, and its on
		// animation after the next one.
		Assert.Equal((string)Blanks.Get(lamp, "_lampOffAnimation"), lamp.GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);
		Assert.Equal("", _session.Game.RunCommand("click " + lamp.name));
		Assert.True(Engine.RunUntil(playing, 3f), "not on again");
		Assert.Equal((string)Blanks.Get(lamp, "_lampOnAnimation"), lamp.GetComponent<SkeletonAnimation>().state.GetCurrent(0).Animation.Name);
	}

	[Fact]
	public void AtNightTheWorldsLayersAndWagonsAndTheLullabyRoomSwitchToNight()
	{
		// The world's content check on being shown runs first, on the clock as it was.
		Engine.RunUntil(() => !(bool)Blanks.Get(Object.FindObjectOfType<WorldManager>(), "_canCheckUpdate"), 5f);
		// Saved so the finally block can put back the host's zone, which may be null.
		string zone = Environment.GetEnvironmentVariable("TZ");
		try
		{
			// Sets a zone where it is now about 22:00, which the world takes as night.
			SetHostZone(ZoneAt(22));
			LayerManager layers = Object.FindObjectOfType<LayerManager>();
			// The wagons and the sky switch at once, the layers after the sky's fade.
			Assert.True(Engine.RunUntil(() => layers._nightLayers.All(layer => layer.gameObject.activeSelf) && layers._dayLayers.All(layer => !layer.gameObject.activeSelf), 8f),
				"the layers stay by day at " + DateTime.Now);
			Assert.All(Object.FindObjectOfType<SkyController>()._stars, star => Assert.True(star.GetComponent<Renderer>().enabled));
			Assert.All(Object.FindObjectsOfType<SkinnableVideoWagonController>(), wagon => Assert.All(wagon._doubleStateElements,
				lights => Assert.Equal(lights.State1, wagon.SkeletonAnimation.skeleton.FindSlot(lights.SlotName).Attachment.Name)));
			SkinnableSpineLocomotiveController locomotive = Object.FindObjectOfType<SkinnableSpineLocomotiveController>();
			Assert.All(locomotive._doubleStateElements, lights => Assert.Equal(lights.State1,
				locomotive.GetComponent<SkeletonAnimation>().skeleton.FindSlot(lights.SlotName).Attachment.Name));
			DayCycleColorController hills = layers._worldLayers[0].GetComponentInChildren<DayCycleColorController>();
			// The first world layer's hills take a colour other than their day colour, over up to
			// two seconds.
			Assert.True(Engine.RunUntil(() => hills.GetComponent<SpriteRenderer>().color != hills._dayColor, 2f), "the hills stay by day");

			// The lullaby room too (the clock goes back to day there, so the world comes back by day).
			Open("bravavo://lullaby", SceneData.SceneCategory.Lullaby);
			SkinnableLullabyController room = Object.FindObjectOfType<SkinnableLullabyController>();
			// The room's camera background is its night colour.
			Assert.Equal((Color)Blanks.Get(room, "_nightColor"), ((Camera)Blanks.Get(room, "_camera")).backgroundColor);
		}
		finally
		{
			SetHostZone(zone);
		}
	}

	[Fact]
	public void MountainsStandApartOnTheirArcAndTakeTheirNightArtEveryNight()
	{
		MountainsController mountains = Object.FindObjectOfType<MountainsController>();
		// The mountains list is read through Blanks.Get and checked against their CircleController
		// angles.
		List<GameObject> all = (List<GameObject>)Blanks.Get(mountains, "_mountains");
		// Each starts 22.5 degrees further along its 180-degree arc, so no two stand on one spot.
		Assert.Equal(all.Count, all.Select(m => m.GetComponent<CircleController>().AngleInDegrees).Distinct().Count());

		Sprite[] night = { mountains.Mountain01Night, mountains.Mountain02Night, mountains.Mountain03Night };
		string zone = Environment.GetEnvironmentVariable("TZ");
		try
		{
			// Night, then day, then night again, so the art must switch both ways and not stay in
			// one state.
			foreach (int hour in new[] { 22, 10, 22 })
			{
				SetHostZone(ZoneAt(hour));
				// Each mountain shows a night sprite exactly when the hour is 22.
				Assert.True(Engine.RunUntil(() => all.All(m => night.Contains(m.GetComponent<SpriteRenderer>().sprite) == (hour == 22)), 8f),
					"the mountains' art at " + DateTime.Now);
			}
		}
		finally
		{
			SetHostZone(zone);
		}
	}

	[Fact]
	public void InBrazilTheVideoWagonsElvivoButtonOpensItsPopupElsewhereItStaysHidden()
	{
		// Saved so the finally block can put back the location this test started with.
		string country = LocationProvider.Instance.CurrentContentLocation.LocationCode;
		try
		{
			// Where the loader's location lookup would put the user.
			LocationProvider.Instance.SetContentLocation("US");
			OpenFirstVideo("lupi_list");
			GameObject button = Object.FindObjectOfType<WagonVideosManager>()._specialOfferButton;
			// Outside BR the wagon's special offer button stays inactive.
			Assert.False(button.activeSelf);
			// Back to the world, so the next link opens the wagon anew for the BR location.
			_session.EnsureWorld();

			LocationProvider.Instance.SetContentLocation("BR");
			OpenFirstVideo("lupi_list");
			Assert.True(button.activeInHierarchy, "no Elvivo button");
			Assert.True(UICamera.Touch(button));
			Assert.True(Engine.RunUntil(() => Shown<ElvivoPopup>() != null, 5f), "no Elvivo popup");

			Assert.True(UICamera.Touch(Shown<ElvivoPopup>().transform.Find("CloseButton").gameObject));
			Assert.True(Engine.RunUntil(() => WindowsManager.Instance.GetStackSize() == 0, 5f), "not closed");
		}
		finally
		{
			LocationProvider.Instance.SetContentLocation(country);
		}
	}

	[Fact]
	public void InBrazilASubscribersGoPremiumButtonTakesTheElvivoOfferUntilItIsSeen()
	{
		string country = LocationProvider.Instance.CurrentContentLocation.LocationCode;
		int mark = _session.LogMark;
		try
		{
			LocationProvider.Instance.SetContentLocation("BR");
			// Subscribing makes the game show or hide the go premium button; a GooglePlay
			// subscriber in BR sees the Elvivo offer on it.
			SubscriptionManager.Instance.SetSubscribed(SubscriptionType.GooglePlay, "test");
			Engine.RunFrames(3);
			Assert.True(GoPremiumButton.Instance.gameObject.activeInHierarchy, "the Elvivo offer is hidden");
			_session.AssertNoExceptionSince(mark);

			// With this key set to "false", the same subscription no longer shows the offer.
			PlayerPrefs.SetString("ShouldShowElvivoPopup", "false");
			SubscriptionManager.Instance.SetSubscribed(SubscriptionType.GooglePlay, "test");
			Engine.RunFrames(3);
			Assert.False(GoPremiumButton.Instance.gameObject.activeInHierarchy);
		}
		finally
		{
			PlayerPrefs.DeleteKey("ShouldShowElvivoPopup");
			SubscriptionManager.Instance.SetUnsubscribed();
			PlayerPrefs.DeleteKey("EverSubscribedKey");
			LocationProvider.Instance.SetContentLocation(country);
			// Three frames let the button settle after the location is put back.
			Engine.RunFrames(3);
		}
	}

	[Fact]
	public void ElvivoSegmentsWagonOpensItsListWithTheBanner()
	{
		int mark = _session.LogMark;
		// _locomotiveItems lists the locomotive's items; exactly one has a WagonController with
		// the id elvivo, and it must be the Elvivo wagon clone.
		var train = (System.Collections.Generic.List<GameObject>)Blanks.Get(Object.FindObjectOfType<SkinnableLocomotiveController>(), "_locomotiveItems");
		Assert.Equal("ElvivoWagonClassic(Clone)", train.Single(item => item.GetComponent<WagonController>() != null && item.GetComponent<WagonController>().WagonId == "elvivo").name);
		Open("bravavo://character/elvivo_list", SceneData.SceneCategory.VideoWagon);
		ElvivoBannerController banner = Object.FindObjectOfType<ElvivoBannerController>();
		Assert.NotNull(banner);
		// The Elvivo list shows its banner instead of the special offer button.
		Assert.False(Object.FindObjectOfType<WagonVideosManager>()._specialOfferButton.activeSelf);

		Assert.True(UICamera.Touch(banner.transform.Find("LearnMoreButton").gameObject));
		Engine.RunFrames(3);
		// The banner's Learn more button opens its url field, which the game logs with OpenURL.
		Assert.Contains(_session.LogSince(mark), line => line.Contains("Application.OpenURL: " + Blanks.Get(banner, "url")));
		_session.AssertNoExceptionSince(mark);
	}

	/// Opens the list's video wagon by its character link; returns the box of its first free video.
	VideoBoxController OpenFirstVideo(string list)
	{
		Open("bravavo://character/" + list, SceneData.SceneCategory.VideoWagon);
		// FindIndex gives -1 when no video is available, and then First below throws, failing the
		// test.
		int free = WagonVideosManager.CurrentCharacter.VideoList.Videos.FindIndex(video => VideoManager.Instance.IsVideoAvailable(video));
		// Only boxes with a PlayVideo handler count, so the box returned is the one for that
		// video.
		return Object.FindObjectsOfType<VideoBoxController>().First(box => box.PlayVideo != null && box.VideoIndex == free);
	}

	/// Sends the link and waits until its scene is shown and its fade is over.
	void Open(string url, SceneData.SceneCategory scene)
	{
		// Waiting for the fade to end keeps the next tap or link from landing during the scene
		// change.
		Assert.True(_session.Url(url, () => GameSession.SceneShown(scene) && !SceneManager.Instance.IsFading), "current scene: " + SceneManager.Instance.CurrentScene);
	}

	static T Shown<T>() where T : AbstractPopup
	{
		return Object.FindObjectsOfType<WindowWrapper>().Select(window => window.Popup).OfType<T>().FirstOrDefault();
	}

	/// A zone of the host clock where it is now that hour or so (Etc/GMT-N is N hours ahead of UTC).
	static string ZoneAt(int hour)
	{
		// How many hours the target zone must be ahead of UTC, from 0 to 23. For example, at 09
		// UTC a target hour of 22 gives 13.
		int ahead = (hour - DateTime.UtcNow.Hour + 24) % 24;
		// Values above 14 go the other way, behind UTC: at 06 UTC, 22 gives 16 and then -8. This
		// keeps the offset from -9 to 14. Minutes are ignored, hence "or so".
		if (ahead > 14) ahead -= 24;
		// Etc zone signs are reversed: 13 hours ahead is "Etc/GMT-13", 8 hours behind is
		// "Etc/GMT+8", and 0 gives "Etc/GMT+0".
		return "Etc/GMT" + (ahead > 0 ? "-" : "+") + Math.Abs(ahead);
	}

	static void SetHostZone(string zone)
	{
		Environment.SetEnvironmentVariable("TZ", zone);
		// .NET caches the local zone, so the cache is cleared for DateTime.Now to read the new TZ.
		TimeZoneInfo.ClearCachedData();
	}
}
