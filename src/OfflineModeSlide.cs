/*
 * Shows the offline download slider only when videos are streamed, styling its labels for night
 * and filling their text from localized strings; otherwise it removes itself and expands the
 * parent menu.
 */
using UnityEngine;
public class OfflineModeSlide : MonoBehaviour {
	private const string DownloadModeKey = "DownloadModeSliderKey";
	private const string SlideToActivateKey = "SlideToActivateKey";

	[SerializeField] private UILabel _offlineMessage;
	[SerializeField] private UILabel _slideMessage;
	[SerializeField] private UISprite _spriteNight;
	[SerializeField] private UISprite _spriteDay;
	[SerializeField] private ParentMenu _parentMenu;

	void Start(){
		// Destroy is not followed by a return, so the styling and text steps below still run in
		// this Start call.
		if (!VideoManager.Instance.StreamVideos) {
			Destroy ();
		}

		//Night mode
		if (DayCycleManager.IsNight ()) {
			_spriteNight.gameObject.SetActive (true);
			_spriteDay.gameObject.SetActive (false);
			_offlineMessage.effectStyle = UILabel.Effect.Outline;
			_slideMessage.effectStyle = UILabel.Effect.Outline;
			Color outline = new Color (0.0f, 0.117f, 0.447f);
			Color inside = new Color (1, 1, 1, 0.5f); // white
			_offlineMessage.effectColor = outline;
			_slideMessage.effectColor = outline;
			_offlineMessage.color = inside;
			_slideMessage.color = inside;

		}
		_offlineMessage.text = LocationProvider.Instance.GetString (DownloadModeKey);
		_slideMessage.text = LocationProvider.Instance.GetString (SlideToActivateKey);
	}
	/// <summary>
	/// Expands the parent menu first, then destroys the whole GameObject rather than only this
	/// component.
	/// </summary>
	public void Destroy(){
		_parentMenu.Expand();
		Destroy (gameObject);
	}
}
