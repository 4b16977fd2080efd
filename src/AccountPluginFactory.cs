using UnityEngine;

public class AccountPluginFactory : MonoBehaviour {
    
    public static IAccountPlugin Create(){
#if UNITY_EDITOR
        return new AccountPluginEditor();
#else
        return new AccountPluginAndroid();
#endif
    }
}
