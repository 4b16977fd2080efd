/*
 * On Awake, shows the character image for the region whose location matches the current content
 * location group, then masks it with a new material built from the serialized shader and mask
 * texture. Every region is checked, so when more than one matches, the last one wins. If none
 * match, the label keeps whatever texture it already had, and that texture is masked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChurnPopupLoadCharacters : MonoBehaviour
{
    [SerializeField]
    private TopCharactersByRegion subscriptionCharacters;
    [SerializeField]
    private UITexture _character;

	[SerializeField]
	private Texture2D _tumbsMask;
	[SerializeField]
	private Shader _shaderTumb;

    /// <summary>
    /// Polls every half second until the list is ready; with a list that never becomes ready it
    /// never ends.
    /// </summary>
    protected IEnumerator WaitForLoading(VideoGroupData.ListData list)
    {
        while (!MainContentController.Instance.IsListReady(list))
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void Awake()
    {
        SetPlaykidsCharacters();
    }

    private void SetPlaykidsCharacters()
    {
        foreach (var region in subscriptionCharacters.regions)
        {
            if(IsSameCountry(region))
            {
                LoadCharacterImage(_character, region.topCharacters.firstPlaceImage);
            }
        }

		// Runs after the loop because it reads _character.mainTexture as set there.
		ApplyMask(_character, this._shaderTumb, _character.mainTexture, this._tumbsMask);
    }

    private bool IsSameCountry(TopCharactersByRegion.CharacterRegion region)
    {
        string locationGroup = LocationProvider.Instance.CurrentContentLocation.LocationGroup;

        return (locationGroup.Equals(region.location.ToString("g")));
    }

    private void LoadCharacterImage(UITexture target, Texture image)
    {
        target.mainTexture = image;
        target.gameObject.SetActive(true);
    }

    /// <summary>
    /// Asks for the segment's image from a local path and a remote URL built from the base URL. The
    /// texture is applied in a callback, and the coroutine yields once without waiting for that
    /// callback.
    /// </summary>
    private IEnumerator LoadCharacterImage(UITexture target, string groupId)
    {
        MainJsonData.SegmentData segment = MainContentController.Instance.FindSegment(groupId);

        string remoteUrl = MainContentController.Instance.GetMainJsonData().BaseUrl + segment.Image;
        string localUrl = DirectoriesManager.GetLocalWagonTextureUrl(segment.Image);

        AssetRequestManager.Instance.TryLoadOrDownloadImage(localUrl, remoteUrl, (texture) =>
        {
            target.mainTexture = texture;

            target.gameObject.SetActive(true);
        });

        yield return null;
    }

	private void ApplyMask(UITexture target, Shader shaderThumb, Texture previewTexture, Texture2D maskTexture)
	{
		// A new Material is created on each call.
		target.material = new Material(shaderThumb);
		target.material.SetTexture("_MainTex", previewTexture);
		target.material.SetTexture("_Mask", maskTexture);
	}
}
