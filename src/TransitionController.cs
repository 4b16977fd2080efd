/*
 * Captures the main camera into a screen-sized render texture shown through an NGUI texture.
 * StartRecording redirects Camera.main to the texture and shows it; StopRecording hides it and
 * returns the camera to the screen. The widget is _baseHeight tall, with a width that keeps the
 * screen's aspect ratio.
 */
using UnityEngine;

public class TransitionController : MonoBehaviour
{
	[SerializeField]
	private UITexture _texture;
	public UITexture Texture
	{
		get
		{
			return _texture;
		}
	}

	[SerializeField]
	private int _baseHeight = 1536;

	private RenderTexture _renderTexture;

	private Camera _camera;

	private void Awake()
	{
		_renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
		_renderTexture.name = "TransitionTexture";
		_renderTexture.anisoLevel = 0;
		_renderTexture.wrapMode = TextureWrapMode.Clamp;
		_renderTexture.format = RenderTextureFormat.ARGB32;
		_renderTexture.filterMode = FilterMode.Bilinear;

		_texture.mainTexture = _renderTexture;
		// For example, 1920×1080 with 1536 gives ceil(2730.67) = 2731.
		_texture.width = Mathf.CeilToInt(_baseHeight * ((float)Screen.width / Screen.height));
		_texture.height = _baseHeight;
	}

	public void StartRecording()
	{
		_camera = Camera.main;
		_camera.targetTexture = _renderTexture;
		_texture.gameObject.SetActive(true);
	}
	
	public void StopRecording()
	{
		_texture.gameObject.SetActive(false);
		// Without a prior StartRecording, _camera is null and only the texture is hidden.
		if (_camera) 
		{
			_camera.targetTexture = null;
		}
	}
}
