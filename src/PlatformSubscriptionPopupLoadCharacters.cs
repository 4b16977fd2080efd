/*
 * Sets up the subscription popup's character art on Awake. It finds the region entry whose
 * location name equals the current content location code and puts its first, second and third
 * place images into the center, left and right bubbles. It then gives each bubble a new masked
 * material built from its current texture. Separately, it picks the stories cover sprite from the
 * current location group.
 */
using UnityEngine;
using System.Collections;
using Syvelix.BravaVo;

public class PlatformSubscriptionPopupLoadCharacters : MonoBehaviour {
	
	public TopCharactersByRegion subscriptionCharacters;

	public UITexture _centerBubbleTexture;

	public UITexture _leftBubbleTexture;

	public UITexture _rightBubbleTexture;

	public UISprite _storiesCharacters;
		
	public Texture2D _tumbsMask;

	public Shader _shaderTumb;

	protected IEnumerator WaitForLoading(VideoGroupData.ListData list)
	{
		// Polls every half second until the content controller reports the list ready, so a caller
		// can yield on it to wait.
		while (!MainContentController.Instance.IsListReady(list))
		{
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void Awake()
	{
		SetPlaykidsCharacters();
		SetStoriesCharacters();
	}

	private void SetPlaykidsCharacters()
	{
		// Order matters: the mask material samples each bubble's mainTexture, so the images must
		// be assigned first.
		LoadCharacters();
		ApplyMask();
	}

	private void LoadCharacters()
	{
		// Every region is checked, so if several match the last one wins; with no match the
		// bubbles keep their existing textures.
		foreach (var region in subscriptionCharacters.regions)
		{
			if (IsSameCountry(region))
			{
                LoadCharacterImage(_centerBubbleTexture, region.topCharacters.firstPlaceImage);
                LoadCharacterImage(_leftBubbleTexture, region.topCharacters.secondPlaceImage);
                LoadCharacterImage(_rightBubbleTexture, region.topCharacters.thirdPlaceImage);
            }
		}
	}

	private void ApplyMask()
	{
		if (_shaderTumb != null && _tumbsMask)
		{
			if (_centerBubbleTexture != null)
			{
				ApplyMask(_centerBubbleTexture, _shaderTumb, _centerBubbleTexture.mainTexture, _tumbsMask);
			}
			if (_leftBubbleTexture != null)
			{
				ApplyMask(_leftBubbleTexture, _shaderTumb, _leftBubbleTexture.mainTexture, _tumbsMask);
			}
			if (_rightBubbleTexture != null)
			{
				ApplyMask(_rightBubbleTexture, _shaderTumb, _rightBubbleTexture.mainTexture, _tumbsMask);
			}
		}
	}

	private bool IsSameCountry(TopCharactersByRegion.CharacterRegion region)
	{
		string currentCountry = LocationProvider.Instance.CurrentContentLocation.LocationCode;
		// The "g" format yields the enum member's name, such as BR, which is compared
		// case-sensitively with the location code.
		return currentCountry.Equals(region.location.ToString("g"));
	}

	private void SetStoriesCharacters()
	{
		if (_storiesCharacters != null)
		{
			// Groups are compared by enum name; a group matching none of these leaves the sprite
			// as set in the scene.
			if (LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.Brazil.ToString()))
			{
				_storiesCharacters.spriteName = "storiesCoverBr";
			}

			if (LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.France.ToString()))
			{
				_storiesCharacters.spriteName = "storiesCoverFr";
			}
				
			if (LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.UnitedStates.ToString()))
			{
				_storiesCharacters.spriteName = "storiesCoverUs";
			}

			if (LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.Global.ToString()))
			{
				_storiesCharacters.spriteName = "storiesCoverGlobal";
			}
						
			if (LocationProvider.Instance.CurrentContentLocation.LocationGroup.Equals(LocationGroup.LatinAmerica.ToString()))
			{
				_storiesCharacters.spriteName = "storiesCoverLatam";
			}
		}
	}

	private void LoadCharacterImage(UITexture target, Texture image)
	{
		if (target != null)
		{
			target.mainTexture = image;
			target.gameObject.SetActive(true);
		}
	}

	private IEnumerator LoadCharacterImage(UITexture target, string groupId)
	{
        MainJsonData.SegmentData segment = MainContentController.Instance.FindSegment(groupId);
		string remoteUrl = MainContentController.Instance.GetMainJsonData().BaseUrl + segment.Image;
		string localUrl = DirectoriesManager.GetLocalWagonTextureUrl(segment.Image);

        AssetRequestManager.Instance.TryLoadOrDownloadImage(localUrl, remoteUrl,
            delegate(Texture2D texture)
            {
                target.mainTexture = texture;
                target.gameObject.SetActive(true);
            }, null);

		yield return null;
	}

	private void ApplyMask(UITexture target, Shader shaderThumb, Texture previewTexture, Texture2D maskTexture)
	{
		// Each call creates a new Material, with the preview as _MainTex and the mask as _Mask,
		// replacing the bubble's previous material.
		target.material = new Material(shaderThumb);
		target.material.SetTexture("_MainTex", previewTexture);
		target.material.SetTexture("_Mask", maskTexture);
	}
}
