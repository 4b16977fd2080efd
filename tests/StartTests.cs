using System.Linq;
using UnityEngine;
using Xunit;

/// The game starts through its loader and shows the World with the served content.
[Collection("Game")]
public class StartTests
{
	readonly GameSession _session;

	public StartTests(GameSession session) { _session = session; }

	[Fact]
	public void WorldShowsAWagonForEachSegmentOfTheMainJson()
	{
		Assert.True(_session.WorldStarted, "the World scene did not start once the host answered");
		_session.EnsureWorld();

		string[] segments = GameSession.ServedJson("global", "main.json").GetProperty("segments").EnumerateArray()
			.Select(segment => segment.GetProperty("id").GetString()).ToArray();
		string[] wagons = UnityEngine.Object.FindObjectsOfType<SkinnableVideoWagonController>().Select(wagon => wagon.WagonId).ToArray();

		Assert.NotEmpty(segments);
		Assert.Equal(segments.OrderBy(id => id), wagons.OrderBy(id => id));
		Assert.All(segments, id => Assert.Contains("(" + id + ")", Game.WorldReport()));
	}

	[Fact]
	public void LoaderShowsItsErrorAndRetriesWhileTheHostIsDown()
	{
		// A failed download starts the loader's error schedule: its first message 10 s on, the
		// download error text last (55 s).
		Assert.Equal(LocationProvider.Instance.GetString("LoadingMessage1"), _session.ErrorTextWhileDown);
		// The bundles properties were asked for again and again (0, 2, 4, 6... s apart).
		int attempts = _session.LogWhileDown.Count(line => line.Contains("[BundlesManager] Invalid BundlesProperties"));
		Assert.True(attempts >= 3, "attempts while the host was down: " + attempts);
		Assert.DoesNotContain(_session.LogWhileDown, line => line.Contains("[LoaderManager] Total:"));
		// Once the host answered, the loader went on to the World and hid its error.
		Assert.True(_session.WorldStarted);
		LoaderSecondaryMessageManager messages = UnityEngine.Object.FindObjectOfType<LoaderSecondaryMessageManager>();
		Assert.True(messages == null || !messages._errorLabel.gameObject.activeInHierarchy);
	}
}
