/*
 * Exposes the comet's sprite so its controller can move and recolour it.
 */
using UnityEngine;

public class ConnectDotsComet : MonoBehaviour
{
	public UISprite _commetSprite;

	public UISprite CommetSprite
	{
		get { return _commetSprite; }
	}
}
