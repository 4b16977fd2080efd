using UnityEngine;

public class PartnerPluginFactory : MonoBehaviour
{
    public static IPartnerPlugin Create()
    {
#if UNITY_EDITOR
        return new PartnerPluginEditor();
#else
        return new PartnerPluginAndroid();
#endif
    }
}
