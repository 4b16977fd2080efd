using UnityEngine;

public class EditorShaderLinker : MonoBehaviour 
{
    private UIChangableColorTexture _texture;

	// Use this for initialization
	void Start () 
	{
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            _texture = GetComponent<UIChangableColorTexture>();
            if (_texture.material != null)
            {
				#if UNITY_EDITOR
            	_texture.EditorTextureShader = true;
				#endif
            }
        }
	}
}
