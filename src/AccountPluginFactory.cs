using UnityEngine;

public class AccountPluginFactory : MonoBehaviour {
    
    /// <summary>
    /// Always returns the Android plugin, so the editor implementation is never chosen here.
    /// </summary>
    public static IAccountPlugin Create(){
        return new AccountPluginAndroid();
    }
}
