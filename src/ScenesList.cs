/*
 * Asset listing the skin types marked free and the scene entries that SkinManager searches by
 * category.
 */
using UnityEngine;

public class ScenesList : ScriptableObject
{
    public SceneData.SkinType[] _freeSkins;
    public SceneData[] _sceneData;
    public SceneData.SkinType[] FreeSkins { get { return _freeSkins; } }
    public SceneData[] SceneData { get { return _sceneData; } }
}
