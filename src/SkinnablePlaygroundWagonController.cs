/*
 * Sets up a playground wagon by hanging two title text meshes and a configured list of objects on
 * named slots of the wagon's Spine skeleton, so they move with its animation. The titles take
 * their colors from the slots' setup colors and their scale from the current language. Their text
 * comes from localized keys in Start and again whenever the language provider calls back through
 * the explicit interface method. The wagon registers for those callbacks in Start and unregisters
 * in OnDestroy. SetupWagonAnimations runs last in Start and resets the tint of the main and
 * attached skeletons.
 */
using UnityEngine;
using Spine;
using ArabicSupport;
using Syvelix.BravaVo;

public class SkinnablePlaygroundWagonController : SkinnableWagonController, ILanguageChangeListener
{
	public GameObject _spinObject;
	public float _zSpacing;
	public ObjectSlotPair[] _attachObjects;
	private SkeletonAnimation[] _attachedSkeletonAnimation;
	public Color _unaviableColor = Color.white;

	public TextMesh _title1;
	public TextMesh _title2;

	public Sprite _playGroundSelection;

	/// <summary>
	/// Explicit implementation, so only calls made through the interface reach it; it refreshes the
	/// title texts but leaves their scale as Start set it.
	/// </summary>
	void ILanguageChangeListener.LanguageChanged()
	{
		SetLocalizedTexts();
	}

	new void Start()
	{
		base.Start();
		// Copied to the skeleton before any GameObjects are attached to its slots.
		_skeletonAnimation.zSpacing = _zSpacing;

		Slot positionSlot = _skeletonAnimation.skeleton.FindSlot("text_position_01");
		positionSlot.Attachment = new GameObjectAttachment(_title1.gameObject, "Title");
		// The title takes the slot's setup color from the skeleton data, not the slot's current
		// runtime color.
		_title1.color = new Color(positionSlot.Data.R, positionSlot.Data.G, positionSlot.Data.B, positionSlot.Data.A);

		positionSlot = _skeletonAnimation.skeleton.FindSlot("text_position_02");
		positionSlot.Attachment = new GameObjectAttachment(_title2.gameObject, "Title");
		_title2.color = new Color(positionSlot.Data.R, positionSlot.Data.G, positionSlot.Data.B, positionSlot.Data.A);

		// Sized to match _attachObjects, so entry i holds the SkeletonAnimation of
		// _attachObjects[i].SlotObject, or null if that object has none.
		_attachedSkeletonAnimation = new SkeletonAnimation[_attachObjects.Length];

		// Change scale according to current language
		if(LocationProvider.Instance.CurrentLanguage == Language.Russian.ToString()){
			this._title1.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
			this._title2.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
		}else if(LocationProvider.Instance.CurrentLanguage == Language.Arabic.ToString()){
			this._title1.transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
			this._title2.transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
		}else{
			this._title1.transform.localScale = new Vector3(6.0f, 6.0f, 6.0f);
			this._title2.transform.localScale = new Vector3(6.0f, 6.0f, 6.0f);
		}

		// Attach objects to SkeletonAnimation's slots
		// This is made so because SkeletonAnimations attached to wagons do not respond to parent colors (atm)
		for (int i = 0; i < _attachObjects.Length; i++)
		{
			// These references are what SetupWagonAnimations tints along with the main skeleton.
			_attachedSkeletonAnimation[i] = _attachObjects[i].SlotObject.GetComponent<SkeletonAnimation>();
		}

		if(_attachObjects != null)
		{
			foreach(ObjectSlotPair osp in _attachObjects)
				_skeletonAnimation.skeleton.FindSlot(osp.SlotName).Attachment = new GameObjectAttachment(osp.SlotObject, osp.SlotObject.name);
		}

		SetLocalizedTexts();

		// Watch for language changes so Title object can be properly updated
		LocationProvider.Instance.RegisterLanguageChangeListener(this);

		SetupWagonAnimations();
	}

	private void SetLocalizedTexts()
	{
		string title1 = LocationProvider.Instance.GetString("PlaygroundWagonTitle1Key");
		string title2 = LocationProvider.Instance.GetString("PlaygroundWagonTitle2Key");
		// Arabic strings pass through the provider's fixer before display; other languages are
		// shown exactly as returned.
		if(LocationProvider.Instance.CurrentLanguage == Language.Arabic.ToString())
		{
			title1 = LocationProvider.Instance.FixArabicString(title1);
			title2 = LocationProvider.Instance.FixArabicString(title2);
		}
		
		_title1.text = title1;
		_title2.text = title2;
	}

	void OnDestroy()
	{
		if (LocationProvider.Instance != null)
		{
			LocationProvider.Instance.UnregisterLanguageChangeListener(this);
		}
	}

	/// <summary>
	/// Tints the main and attached skeletons with _unaviableColor, destroys the spinner if one is
	/// set, then tints them all white, so they end white.
	/// </summary>
	public void SetupWagonAnimations()
	{
		ApplySpineColor(_skeletonAnimation, _unaviableColor);

		if (_attachedSkeletonAnimation != null)
		{
			foreach (SkeletonAnimation sk in _attachedSkeletonAnimation)
			{
				ApplySpineColor(sk, _unaviableColor);
			}
		}

		if (_spinObject != null)
		{
			Destroy(_spinObject);
			_spinObject = null;
		}

		ApplySpineColor(_skeletonAnimation, Color.white);

		if (_attachedSkeletonAnimation != null)
		{
			foreach (SkeletonAnimation sk in _attachedSkeletonAnimation)
			{
				ApplySpineColor(sk, Color.white);
			}
		}
	}
}
