/*
 * Create returns a new Android plugin with no platform check.
 */
using UnityEngine;


public class DirectIABPluginFactory : MonoBehaviour
{	
	public static IDirectIABPlugin Create()
	{
        return new DirectIABPluginAndroid();
	}
}
