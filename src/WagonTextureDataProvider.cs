/*
 * A lazily created singleton caches wagon textures by segment id, along with a load status for
 * each segment. Load marks every segment in the main JSON data LOADING and asks
 * AssetRequestManager for the image from a local path or from BaseUrl plus the image name. On
 * success the callback stores the texture and marks SUCCESS; on failure it marks ERROR. Release
 * drops the singleton, so the next Instance access builds a fresh, empty cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Syvelix.BravaVo;

public class WagonTextureDataProvider
{
	private Dictionary<string, Texture2D> _textures;
	private Dictionary<string, WagonAssetStatus> _status;

	private static WagonTextureDataProvider _instance;
	
	private WagonTextureDataProvider ()
	{
		_textures = new Dictionary<string, Texture2D> ();
		_status = new Dictionary<string, WagonAssetStatus>();

		DirectoriesManager.CreateWagonTextureDirectories();
	}

	public static WagonTextureDataProvider Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WagonTextureDataProvider();
			}
			
			return _instance;
		}
	}

	public void Load ()
	{
		MainJsonData mainJsonData = MainContentController.Instance.GetMainJsonData();
		List<MainJsonData.SegmentData> segments = mainJsonData.Segments;

		foreach (MainJsonData.SegmentData segment in segments)
		{
			Load(mainJsonData, segment);
		}
	}

	public void Load (MainJsonData mainJsonData, MainJsonData.SegmentData segment)
	{
		_status[segment.Id] = WagonAssetStatus.LOADING;
			
		string localUrl = DirectoriesManager.GetLocalWagonTextureUrl (segment.Image);
		string remoteUrl = mainJsonData.BaseUrl + segment.Image;

		AssetRequestManager manager = AssetRequestManager.Instance;
		TryLoadOrDownloadImage (manager, localUrl, remoteUrl, segment.Id);
	}
	
	public Texture2D GetTexture(string segmentId)
	{
		// Throws KeyNotFoundException for an id whose texture has not arrived, so check GetStatus
		// for SUCCESS first.
		return _textures[segmentId];
	}

	public WagonAssetStatus GetStatus(string segmentId)
	{
		// Empty or unknown ids report LOADING, the same as a pending load.
		WagonAssetStatus status = WagonAssetStatus.LOADING;
		
		if (!string.IsNullOrEmpty(segmentId) && _status.ContainsKey(segmentId))
		{
			status = _status[segmentId];
		}

		return status;
	}

	public void Release ()
	{
		_instance = null;
	}

	public void TryLoadOrDownloadImage(AssetRequestManager manager, string localUrl, string remoteUrl, string id)
	{
		manager.TryLoadOrDownloadImage(
			localUrl,
			remoteUrl,
			(Texture2D texture) => OnSuccess(id, texture),
			() => OnFailure(id)
		);
	}

	private void OnSuccess(string id, Texture2D texture)
	{
		texture.name = id;
		_textures[id] = texture;
		_status[id] = WagonAssetStatus.SUCCESS;
	}
	
	private void OnFailure(string id)
	{
		_status [id] = WagonAssetStatus.ERROR;
	}
}
