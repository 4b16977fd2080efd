using UnityEngine;

/// <summary>
/// Hides the logo while a scene loads or the World scene is active and shows it otherwise, checking
/// every frame.
/// </summary>
public class WaterMarkController : MonoBehaviour {
   
    public GameObject _logo;

    void Update()
    {
        if(_logo.activeInHierarchy && (SceneManager.IsLoading || SceneManager.Instance.CurrentSceneName.Equals("World")))
        {
            _logo.SetActive(false);
        }
        else if(!_logo.activeInHierarchy && !SceneManager.IsLoading && !SceneManager.Instance.CurrentSceneName.Equals("World"))
        {
            _logo.SetActive(true);
        }
    }
}
