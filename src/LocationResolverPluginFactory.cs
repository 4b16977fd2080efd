using UnityEngine;

public class LocationResolverPluginFactory : MonoBehaviour {
    public static ILocationResolverPlugin Create() {
#if UNITY_EDITOR
        return new LocationResolverPluginEditor();
#else
        return new LocationResolverPluginAndroid();
#endif
    }
}
