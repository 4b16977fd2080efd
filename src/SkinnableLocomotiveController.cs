/*
 * Builds a train of wagon GameObjects through SkinnableWagonFactory and keeps them moving within
 * elastic limits. The locomotive comes first, then the playground and one video wagon per segment,
 * then optional stories, party, lullaby and rear wagons. A float position is passed by ref into
 * each factory call and carried on to the next one. Each frame, wagons are shown only inside a
 * visible angle range, and a spring rotation pulls the world back when the first or last wagon
 * passes its limit angle. A static instance lets ScheduleReset and ResetLocomotive rebuild the
 * train, deferred to the next OnEnable when the World scene is not current.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinnableLocomotiveController : MonoBehaviour
{
	public const int PlaygroundWagonPosition = 0;
	private const string WagonNamePrefix = "Wagon_";
	private const string WagonChildImageName = "Image";
	private const string WagonThumbCacheName = "Wagons";

	public float SceneCameraScale = 20f;
	public float Bounds2Angle = 20f;

	public float MinCompression = 25.0f;
	public float MaxCompression = 50.0f;
	public float SpringConstant = .25f;
	public float WagonRadiusOffset;
	public float VideoWagonDepthOffset;
	public float RearOffSet = 2f;
	public float PlayGroundOffSet = 2f;
	public float SpineVideoWagonDistanceFactor = 39f;
	public float SpinePlaygroundWagonDistanceFactor = 39f;
	public float WagonInitialAngle = 40;
	public float LocomotiveRadius = 1850f;
	public float TrainAngleOffset = .615f;

	public string _frontConnection = "front_connection";
	public string _rearConnection = "rear_connection";

	public GameObject _locomotivePrefab;
	public GameObject _wagonPrefab;
	public GameObject _playgroundPrefab;
	public GameObject _lullabyPrefab;
	public GameObject _partyPrefab;
	public GameObject _storiesPrefab;
	public GameObject _rearPrefab;

	/// <summary>
	/// How far the train has been dragged past a limit, in degrees, with MinCompression as the
	/// floor while bouncing back; it is reset to 0 once the train is back inside its limits.
	/// </summary>
	private float _compression;
	private bool _releasedByCompression;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy so the static reset methods only touch a live
	/// controller.
	/// </summary>
	private static SkinnableLocomotiveController _instance;
	/// <summary>
	/// Cleared when the pending rebuild runs on the next enable.
	/// </summary>
	private static bool isResetLocomotivePending = false;

	private bool _isStarted;

	protected List<GameObject> _locomotiveItems = new List<GameObject>();
	protected List<CircleController> _wagonCicleControllers = new List<CircleController>();

	public string _motorSound = string.Empty;

	void Awake()
	{
		_instance = this;
		VideoManager.Instance.SetupCharactersVideos(null);
		// Paired with the Release call in OnDestroy.
		WagonTextureDataProvider.Instance.Load();
		InitTrain();

	}

	void Start()
	{
		// Records that Start ran, so ResetLocomotive knows whether it must call SetupWagons
		// itself.
		_isStarted = true;
		SetupWagons();
	}

	private void SetupWagons()
	{
		foreach (var item in _locomotiveItems)
		{
			SkinnableWagonController skinnableWagon = item.GetComponent<SkinnableWagonController>();
			if (skinnableWagon)
			{
				skinnableWagon.Setup();
			}
		}
	}

	private void OnEnable()
	{
		if (isResetLocomotivePending)
		{
			isResetLocomotivePending = false;
			ResetLocomotive();
		}
	}

	private void OnDestroy()
	{
		_instance = null;

		WorldManager.FirstLocomotiveCircleController = null;
		WorldManager.LastLocomotiveCircleController = null;

		WagonTextureDataProvider.Instance.Release();
	}

	void Update()
	{
		DisableInvisibleWagons();
		ApplyElastic();
	}

	private IEnumerator WaitIntroForMotor()
	{
		yield return new WaitForSeconds(3f);
		PlayMotorSound(string.Empty);
	}

	/// <summary>
	/// The sound argument is ignored; _motorSound is played only when it is non-empty.
	/// </summary>
	private void PlayMotorSound(string sound)
	{
		if (!string.IsNullOrEmpty(_motorSound))
			AudioManager.Instance.Play(_motorSound, PlayMotorSound, false);
	}

	private void DisableInvisibleWagons()
	{
		foreach (var item in _wagonCicleControllers)
		{
			// A wagon stays active only while its accumulated angle is strictly between 0 and 180
			// degrees, so exactly 0 or 180 counts as hidden.
			if (item.AccumulatedAngle > 0 && item.AccumulatedAngle < 180)
			{
				if (!item.gameObject.activeSelf)
					item.gameObject.SetActive(true);
			}
			else
			{
				if (item.gameObject.activeSelf)
					item.gameObject.SetActive(false);
			}
		}
	}

	void ApplyElastic()
	{
		// Max Angle in Degrees for First and Last Locomotive to display.
		const float firstLocomotiveMaxAngle = 100f;
		const float lastLocomotiveMaxAngle = 80f;
		CircleController lastController = WorldManager.LastLocomotiveCircleController;
		CircleController firstController = WorldManager.FirstLocomotiveCircleController;

		// Cancel the releasing by compression once the user start touching again.
		if (Input.GetMouseButtonDown(0))
		{
			_releasedByCompression = false;
		}
		else if (_compression > MaxCompression)
		{
			_releasedByCompression = true;
		}

		if (WorldManager.WorldStarted())
		{
			//Bounds at the first movie
			if (firstController.AngleInDegrees < firstLocomotiveMaxAngle)
			{
				if (_compression < MinCompression)
					_compression = MinCompression;
				if (!(Input.GetMouseButton(0)) || _releasedByCompression)
				{
					float compression = _compression * SpringConstant;
					// The step shrinks towards 0.25 as the angle nears the limit; Mathf.Lerp
					// clamps t to the range 0 to 1.
					float lerpedValue = Mathf.Lerp(compression, .25f, firstController.AngleInDegrees / firstLocomotiveMaxAngle);
					//Schedule to avoid the limits
					if (firstController.AngleInDegrees + lerpedValue > firstLocomotiveMaxAngle)
						lerpedValue = firstLocomotiveMaxAngle - firstController.AngleInDegrees;

					WorldManager.RotateWorld(lerpedValue);
				}
				else
				{
					// While held, the compression tracks the current overshoot so the release
					// bounce matches how far the user dragged.
					_compression = firstLocomotiveMaxAngle - firstController.AngleInDegrees;
				}
			}

			//Bounds at the last movie
			else if (lastController.AngleInDegrees > lastLocomotiveMaxAngle)
			{
				if (_compression < MinCompression)
					_compression = MinCompression;

				if (!(Input.GetMouseButton(0)) || _releasedByCompression)
				{
					float compression = _compression * SpringConstant;
					// Here t = 2 - angle/80. At angle 90, t is 0.875, so with _compression 25 the
					// step is Lerp(6.25, 0.25, 0.875) = 1. Since 89 is still above 80, the world
					// rotates by -1.
					float lerpedValue = Mathf.Lerp(compression, .25f, 1 - (lastController.AngleInDegrees / lastLocomotiveMaxAngle - 1));
					//Schedule to avoid the limits
					if (lastController.AngleInDegrees - lerpedValue < lastLocomotiveMaxAngle)
						lerpedValue = lastController.AngleInDegrees - lastLocomotiveMaxAngle;

					WorldManager.RotateWorld(-lerpedValue);
				}
				else
				{
					_compression = lastController.AngleInDegrees - lastLocomotiveMaxAngle;
				}
			}
			else
			{
				_releasedByCompression = false;
				_compression = 0;
			}
		}
	}

	/// <summary>
	/// Rebuilds at once in the World scene; otherwise it sets the flag that OnEnable consumes.
	/// </summary>
	public static void ScheduleReset()
	{
		if (SceneManager.Instance.CurrentScene == SceneData.SceneCategory.World)
			SkinnableLocomotiveController.ResetLocomotive();
		else
			isResetLocomotivePending = true;
	}

	/// <summary>
	/// Does nothing when no controller is alive. SetupWagons runs here only after Start, because
	/// before that Start calls it itself.
	/// </summary>
	public static void ResetLocomotive()
	{
		if (_instance != null)
		{
			_instance.InitTrain();
			if (_instance._isStarted)
				_instance.SetupWagons();
		}
	}

	private void ClearLocomotive()
	{
		_wagonCicleControllers.Clear();

		foreach (GameObject item in _locomotiveItems)
		{
			// Unity delays Destroy until the end of the frame, so the GetComponent calls below
			// still find the component.
			Destroy(item);

			if (item.GetComponent<WagonController>() != null)
				SceneManager.UnregisterLifeCycleListener(item, item.GetComponent<WagonController>());
		}

		_locomotiveItems.Clear();
	}

	private void InitTrain()
	{
		// Clears first so the locomotive always lands at list index 0.
		ClearLocomotive();
		InitLocomotive();

		MainJsonData jsonData = MainContentController.Instance.GetMainJsonData();

		if (jsonData != null && jsonData.Segments != null)
		{
			List<MainJsonData.SegmentData> segments = new List<MainJsonData.SegmentData>();
			// Segments that the partner manager ignores are filtered out before sponsor
			// reordering, and the count is taken before that reordering.
			foreach (var item in jsonData.Segments)
			{
				if (!PartnerManager.Instance.ShouldIgnoreSegment(item.Type))
				{
					segments.Add(item);
				}
			}

			int segmentsCount = segments.Count();
			float position = 0f;

			SponsoredSession.ReorderWagonBySponsor(segments);

			for (int index = 0; index < segmentsCount; index++)
			{
				// With PlaygroundWagonPosition at 0, the playground is created just before the
				// first video wagon and takes the position that wagon would have had.
				if (index == PlaygroundWagonPosition)
					position = InitPlayground(position, false);

				position = InitVideoWagon(position, segments[index], index);
			}

			// Playground wagon only added last if there are no segments. 
			if (segmentsCount <= 0)
				position = InitPlayground(position, true);

			if (!ScenarioManager.Instance.ShouldHideOtherAppsWagon())
			{
				if (_storiesPrefab != null)
				{
					position = InitStories(position);
				}

				if (_partyPrefab != null)
				{
					position = InitParty(position);
				}
			}

			if (_lullabyPrefab != null)
			{
				position = InitLullaby(position);
			}

			if (_rearPrefab != null)
			{
				InitRear(position);
			}
		}
	}

	private void InitLocomotive()
	{
		GameObject locomotiveObj = SkinnableWagonFactory.CreateLocomotive(this);
		AddWagonItem(locomotiveObj);
	}

	private float InitVideoWagon(float position, MainJsonData.SegmentData segment, int count)
	{
		GameObject wagonObj = SkinnableWagonFactory.CreateVideoWagon(this, segment, count, ref position);
		AddWagonItem(wagonObj);

		return position;
	}

	private float InitPlayground(float position, bool isLast)
	{
		GameObject wagonObj = SkinnableWagonFactory.CreatePlayground(this, isLast, ref position);
		AddWagonItem(wagonObj);

		return position;
	}

	private float InitParty(float position)
	{
		// The current item count is passed as this wagon's index in the train.
		GameObject wagonObj = SkinnableWagonFactory.CreateParty(this, _locomotiveItems.Count, ref position);
		AddWagonItem(wagonObj);

		return position;
	}

	private float InitStories(float position)
	{
		GameObject wagonObj = SkinnableWagonFactory.CreateStories(this, _locomotiveItems.Count, ref position);
		AddWagonItem(wagonObj);

		return position;
	}

	private float InitLullaby(float position)
	{
		GameObject wagonObj = SkinnableWagonFactory.CreateLullaby(this, _locomotiveItems.Count, ref position);
		AddWagonItem(wagonObj);

		return position;
	}

	private void InitRear(float position)
	{
		GameObject wagonObj = SkinnableWagonFactory.CreateRear(this, position, _locomotiveItems.Count);
		AddWagonItem(wagonObj);
	}

	/// <summary>
	/// It expects _locomotiveItems to already hold an entry at the given index. Example: index 2
	/// becomes 3, and the wagon is linked both ways with _locomotiveItems[2]. A passed index of 0
	/// links nothing.
	/// </summary>
	public void InitNeighbourWagons(SkinnableWagonController wagon, int index)
	{
		// because its first is loco
		index++;

		if (index - 1 > 0)
		{
			wagon.LeftWagonController = _locomotiveItems[index - 1].GetComponent<SkinnableWagonController>();
			wagon.LeftWagonController.RightWagonController = wagon;
		}
	}

	private void AddWagonItem(GameObject item)
	{
		_locomotiveItems.Add(item);
		// The two lists are filled together and stay parallel; DisableInvisibleWagons reads this
		// one.
		_wagonCicleControllers.Add(item.GetComponent<CircleController>());
	}
}
