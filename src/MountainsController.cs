/*
 * Builds six mountains from a prefab, places them on a circle through CircleController and spreads
 * three sprites across them. It then swaps in day or night sprite variants when DayCycleManager
 * calls back. Mountains are created in Awake, before OnEnable registers the listener, so the list
 * is filled before any callback arrives. While the component is disabled, no day or night changes
 * are received.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvelix.BravaVo;

public class MountainsController : MonoBehaviour, IDayCycleListener
{
	private const float MountainsRadius     = 2.75f;
	private const int   MountainsAmount     = 6;
	private const float MountainsInitialAngle = 22.5f;
	private const float MountainsYOffset    = 1.6f;

	//Mountain Sprites
	public Sprite  Mountain01;
	public Sprite  Mountain02;
	public Sprite  Mountain03;

    public Sprite Mountain01Day;
    public Sprite Mountain02Day;
    public Sprite Mountain03Day;

    public Sprite Mountain01Night;
    public Sprite Mountain02Night;
    public Sprite Mountain03Night;

	public GameObject _mountainPrefab;

    //Saved Mountains
	private List<GameObject> _mountains = new List<GameObject>();

	//Begin Monobehaviour
	void Awake()
	{
		InitMontains();
	}   
	
	void OnEnable()
	{
		DayCycleManager.RegisterWorldTimeListener(this);
	}

	void OnDisable()
	{
		DayCycleManager.UnregisterWorldTimeListener(this);
	}
	//End Monobehaviour

	private void InitMontains()
	{
		// Start angles step by 22.5: 0, 22.5, 45, 67.5, 90 and 112.5 for i = 0 to 5.
		for(int i = 0; i < MountainsAmount; i++)
		{
			//INSTANTIATING
			GameObject mountain = (GameObject)Instantiate(_mountainPrefab);
			_mountains.Add(mountain);

			CircleController mountainCircle = mountain.GetComponent<CircleController>();
			// Passes radius 2.75, centre (0, 1.6), the step angle, 180 and true.
			mountainCircle.Init(MountainsRadius, new Vector2(0, MountainsYOffset), (MountainsInitialAngle * i), (180 - 0), true);

			// Assigning the parent keeps the world position; the next line then forces local z to
			// 0 so every mountain sits in the controller's plane.
			mountain.transform.parent = transform;

			mountain.transform.localPosition = new Vector3(mountain.transform.localPosition.x, mountain.transform.localPosition.y, 0);

			SpriteRenderer sprite = mountain.GetComponent<SpriteRenderer>();
			// Index 0 gets Mountain03, 1 gets Mountain02 and 2 gets Mountain01. So mountains 0 and
			// 3 share Mountain03, 1 and 4 share Mountain02, and 2 and 5 share Mountain01.
			int spriteIndex = i % 3;
			switch(spriteIndex)
			{
				case 0: sprite.sprite = this.Mountain03; break;
				case 1: sprite.sprite = this.Mountain02; break;
				case 2: sprite.sprite = this.Mountain01; break;
			}
		}
	}

	//Time Period Listener Behavior

	public void HandleNight()
	{
		UpdateTimeState(true);
	}

	public void HandleDay()
	{
		UpdateTimeState(false);
	}

	/// <summary>
	/// Night replaces the base or day sprites and day only replaces the night sprites, so a
	/// mountain never returns to its base sprite.
	/// </summary>
	private void UpdateTimeState(bool isNight)
	{
		// Sprites are matched by reference; a sprite matching none of the checked references is
		// left unchanged.
		foreach(var mountain in this._mountains)
		{
			SpriteRenderer sprite = mountain.GetComponent<SpriteRenderer>();

            if (isNight)
            {
                if (sprite.sprite == this.Mountain01 || sprite.sprite == this.Mountain01Day)
                {
                    sprite.sprite = this.Mountain01Night;
                }
                else if (sprite.sprite == this.Mountain02 || sprite.sprite == this.Mountain02Day)
                {
                    sprite.sprite = this.Mountain02Night;
                }
                else if (sprite.sprite == this.Mountain03 || sprite.sprite == this.Mountain03Day)
                {
                    sprite.sprite = this.Mountain03Night;
                }
            }
            else
            {
                if (sprite.sprite == this.Mountain01Night)
                {
                    sprite.sprite = this.Mountain01Day;
                }
                else if (sprite.sprite == this.Mountain02Night)
                {
                    sprite.sprite = this.Mountain02Day;
                }
                else if (sprite.sprite == this.Mountain03Night)
                {
                    sprite.sprite = this.Mountain03Day;
                }
            }
		}
	}

	//End Time Period Listener Behavior
}
