/*
 * Maps a scene category to a scene name by scanning the ScenesList that SceneManager provides.
 * Entries tagged All match any skin. It also exposes a lazily found singleton and holds the
 * current skin choice.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    private ScenesList _scenesList;

    /// <summary>
    /// Looks up the first SkinManager in the scene on first access and caches it; this stays null
    /// if none exists.
    /// </summary>
    public static SkinManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (SkinManager)FindObjectOfType(typeof(SkinManager));
            }
            return _instance;
        }
    }

    private static SkinManager _instance;

    /// <summary>
    /// The skin picked on the skin wagon; Classic until one is picked, as GetSceneName loads.
    /// </summary>
    public SceneData.SkinType CurrentSkin { get; set; } = SceneData.SkinType.Classic;

    void Start()
    {
        // The list is read in Start, so both lookup methods throw if they are called before Start
        // has run.
        _scenesList = SceneManager.Instance.ScenesList;
    }

    /// <summary>
    /// Returns the first entry in array order whose category matches and whose type is the given
    /// skin or All. For example, an All entry listed before a Neon one wins even when Neon is asked
    /// for.
    /// </summary>
    public string GetSceneNameFromSkin(SceneData.SkinType type, SceneData.SceneCategory sceneCategory)
    {
        foreach (SceneData sceneData in _scenesList.SceneData)
        {
            if (sceneData.Category == sceneCategory)
            {
                if (sceneData.Type == type || sceneData.Type == SceneData.SkinType.All)
                {
                    return sceneData.Name;
                }
            }
        }
        Debug.Log("[SkinManager] No name found for: " + sceneCategory);
        return string.Empty;
    }

    /// <summary>
    /// Unlike GetSceneNameFromSkin, this does not read CurrentSkin; it accepts only Classic or All
    /// entries.
    /// </summary>
    public string GetSceneName(SceneData.SceneCategory sceneCategory)
    {
        foreach (SceneData sceneData in _scenesList.SceneData)
        {
            if (sceneData.Category == sceneCategory)
            {
                if (sceneData.Type == SceneData.SkinType.Classic || sceneData.Type == SceneData.SkinType.All)
                {
                    return sceneData.Name;
                }
            }
        }
        Debug.Log("[SkinManager] No name found for: " + sceneCategory);
        // An empty name is returned when no entry matches, so callers must check for it before
        // loading.
        return string.Empty;
    }
}
