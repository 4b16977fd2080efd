/*
 * Emits 10 particles from each system in _particlesToEmit in turn, one every
 * _timeInBetweenEmissions seconds after an initial delay, wrapping back to the first. Each
 * emission plays a sound. Enabling the component or pressing any key restarts the delay through
 * Reset. With _resetEachRound, the delay is also applied again after each full round.
 */
using UnityEngine;

public class ParticleEmissionsManager : MonoBehaviour 
{
	public ParticleSystem[] _particlesToEmit;
	public float _initialDelay = 5.0f;
	public float _timeInBetweenEmissions = 3.0f;
	public bool _resetEachRound;
	private int _currentEmittingIndice = 0;
	private float _currentDelay;
	private float _currentTimeInBetweenEmissions;
	public string _soundToPlayOnEmission;
	private bool _emiting;

	private void OnEnable()
	{
		Reset();
	}
	
	/// <summary>
	/// The emitting index is left as is, so after a reset the sequence resumes with the next system
	/// rather than the first.
	/// </summary>
	void Reset()
	{
		_emiting = false;
		_currentDelay = _initialDelay;
		_currentTimeInBetweenEmissions = _timeInBetweenEmissions;
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if(Input.anyKeyDown)
		{
			Reset();
		}
		
		// An empty array skips all work, which also keeps the modulo below from dividing by zero.
		if(_currentEmittingIndice < _particlesToEmit.Length)
		{
			if(!_emiting)
			{
				_currentDelay -=  Time.deltaTime;
				if(_currentDelay <= 0.0f)
				{
					 _emiting = true;
				}
			}
			else
			{
				_currentTimeInBetweenEmissions -= Time.deltaTime;
				if(_currentTimeInBetweenEmissions <= 0.0f)
				{
					_currentTimeInBetweenEmissions = _timeInBetweenEmissions;
					_particlesToEmit[_currentEmittingIndice].Emit(10);
					_currentEmittingIndice++;
					// Wraps the index: with 3 systems, index 2 becomes 3, then 0.
					_currentEmittingIndice %= _particlesToEmit.Length;
					if(_currentEmittingIndice == 0 && _resetEachRound)
					{
						Reset();
						
					}
					AudioManager.Instance.PlayWithDynamicAudioSource(_soundToPlayOnEmission);
				}
			}
		}
	}
}
