/*
 * Holds a per-dot sound name, exposed read-only through SoundName.
 */
using UnityEngine;

public class ConnectDotsDot : MonoBehaviour
{
	public string _soundName;

	public string SoundName
	{
		get { return _soundName; }
	}
}
