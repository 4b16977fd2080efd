using UnityEngine;

public class LocationResolverPluginFactory : MonoBehaviour {
    /// <summary>
    /// Always returns the Android bridge, so the editor resolver is never chosen here.
    /// </summary>
    public static ILocationResolverPlugin Create() {
        return new LocationResolverPluginAndroid();
    }
}
