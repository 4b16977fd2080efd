/*
 * Drives the shared session's game through text commands (type, hold, click, drag) and checks what
 * the game's own objects then hold: an input field's value, the touch phases of a hold, the scene
 * a wagon opens, and the train's spacing and scrolling. The constructor calls EnsureWorld, so each
 * test starts from the World scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// The host's input as the game's code reads it (typing, holding, same-named objects) and the
/// train laid out from its wagons' skeletons.
[Collection("Game")]
public class HostTests
{
	readonly GameSession _session;

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test and readies the
	/// World before any command is sent.
	/// </summary>
	public HostTests(GameSession session) { _session = session; session.EnsureWorld(); }

	[Fact]
	public void TypedTextReachesTheSignInPopupsEmailField()
	{
		Assert.True(_session.Url("bravavo://signin", () => Object.FindObjectOfType<SignInBluePopup>() != null), "no sign-in popup");
		SignInBluePopup popup = Object.FindObjectOfType<SignInBluePopup>();

		// An empty reply means the command found its target. The field is addressed by its
		// object's own name, so the test depends on no fixed name.
		Assert.Equal("", _session.Game.RunCommand("type " + popup._emailInput.name + " parent@example.com"));
		Assert.Equal("parent@example.com", popup._emailInput.value);
		Assert.Equal("parent@example.com", popup._emailInput.label.text);
	}

	[Fact]
	public void HoldDeliversOnePressThatLastsItsSeconds()
	{
		Assert.True(Engine.RunUntil(() => WorldManager.WorldStarted(), 10f));
		Assert.Equal("", _session.Game.RunCommand("hold WorldManager 1"));
		// The world takes the press (OnPress true) and keeps it until the finger lifts (OnPress false).
		Assert.True(Engine.RunUntil(() => !WorldManager.DragReleased, 2f), "no press");
		float down = Time.time;
		List<TouchPhase> phases = new List<TouchPhase>();
		Assert.True(Engine.RunUntil(() => {
			if (Input.touchCount > 0) phases.Add(Input.GetTouch(0).phase);
			return WorldManager.DragReleased;
		}, 3f), "the press did not end");
		// The hold lasts 1 s. The extra half second covers the frames between the finger lifting
		// and DragReleased being seen.
		Assert.InRange(Time.time - down, 1f, 1.5f);
		Assert.Equal(TouchPhase.Began, phases.First());
		Assert.Equal(TouchPhase.Ended, phases.Last());
		// Every phase between the first and last sampled ones must be Stationary, because the
		// finger never moves during a hold.
		Assert.All(phases.Skip(1).Take(phases.Count - 2), phase => Assert.Equal(TouchPhase.Stationary, phase));
	}

	[Fact]
	public void ClickWithAnIndexReachesTheSecondOfTwoSameNamedObjects()
	{
		string[] wagons = Object.FindObjectsOfType<SkinnableVideoWagonController>().Select(w => w.WagonId).ToArray();
		Assert.Contains("WorldClassic/Train/VideoWagonClassic(Clone)#2", Game.Dump());

		Assert.Equal("", _session.Game.RunCommand("click VideoWagonClassic(Clone)#2"));
		Assert.True(Engine.RunUntil(() => !Game.WorldActive() && !SceneManager.IsLoading, 15f), "no wagon opened");
		// The opened scene decides which manager holds the id: a group wagon keeps a segment, a
		// video wagon a character. Either id must equal the second one FindObjectsOfType returned.
		Assert.Equal(wagons[1], SceneManager.Instance.CurrentScene == SceneData.SceneCategory.VideoGroupWagon
			? WagonGroupManager.CurrentSegment.Id : WagonVideosManager.CurrentCharacter.Id);
	}

	[Fact]
	public void TrainPiecesStandAWagonApartAndALongDragBringsTheRearIntoView()
	{
		Assert.True(Engine.RunUntil(() => WorldManager.WorldStarted(), 10f));
		SkinnableLocomotiveController train = Object.FindObjectOfType<SkinnableLocomotiveController>();
		List<GameObject> pieces = (List<GameObject>)Blanks.Get(train, "_locomotiveItems");
		float[] angles = pieces.Select(p => p.GetComponent<CircleController>().AngleInDegrees).ToArray();
		// Front to back, each piece a wagon's length (its skeleton's connection bones apart) behind the one before.
		Spine.Skeleton skeleton = pieces.First(p => p.GetComponent<SkinnableVideoWagonController>() != null).GetComponent<SkinnableVideoWagonController>().SkeletonAnimation.skeleton;
		// The bone X distance divided by the factor gives the wagon's length in degrees on the
		// circle. For example, 600 units over a factor of 50 gives 12 degrees.
		float wagon = (skeleton.FindSlot(train._rearConnection).Bone.WorldX - skeleton.FindSlot(train._frontConnection).Bone.WorldX) / train.SpineVideoWagonDistanceFactor;
		Assert.True(wagon > 5f, "wagon length in degrees: " + wagon);
		// Only the gaps from piece 1 through piece Count-2 are held to the wagon length. With a
		// wagon of 12, each gap must fall between 9 and 12.1 degrees.
		for (int i = 2; i < pieces.Count - 1; i++)
			Assert.InRange(angles[i - 1] - angles[i], wagon - 3f, wagon + 0.1f);

		// The rear comes to rest where the last piece is shown (80 degrees) and the front leaves the view.
		Assert.Equal("", _session.Game.RunCommand("drag WorldManager -2500 0"));
		CircleController rear = pieces.Last().GetComponent<CircleController>();
		// The wait also requires the release, so a rear that passes 80 degrees in the middle of
		// the drag does not count.
		Assert.True(Engine.RunUntil(() => WorldManager.DragReleased && Mathf.Abs(rear.AngleInDegrees - 80f) < 1f, 10f), "rear at " + rear.AngleInDegrees);
		Assert.True(rear.gameObject.activeInHierarchy);
		Assert.False(pieces[0].activeInHierarchy);

		_session.Game.RunCommand("drag WorldManager 2500 0");
		Assert.True(Engine.RunUntil(() => WorldManager.DragReleased && Mathf.Abs(pieces[0].GetComponent<CircleController>().AngleInDegrees - 100f) < 1f, 10f));
	}
}
