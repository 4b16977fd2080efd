/*
 * A light texture that is on at night and off by day, driven by the day cycle manager while
 * enabled; a tap toggles it with a sound.
 */
using UnityEngine;
using Syvelix.BravaVo;

public class LightController : MonoBehaviour, IDayCycleListener
{
	private UITexture _light;

	void OnEnable()
	{
		// The texture is fetched before registering so the day and night handlers have something
		// to toggle.
		_light = gameObject.GetComponent<UITexture>();

		DayCycleManager.RegisterWorldTimeListener(this);
	}

	void OnDisable()
	{
		DayCycleManager.UnregisterWorldTimeListener(this);
	}

    public void HandleDay()
    {
        _light.enabled = false;
    }

    public void HandleNight()
    {
        _light.enabled = true;
	}

	void OnClick()
	{
		if(_light.enabled)
		{
			_light.enabled = false;
            AudioManager.Instance.Play("TrainLightOff");
		}
		else
		{
			_light.enabled = true;
            AudioManager.Instance.Play("TrainLightOn");
		}
	}
}
