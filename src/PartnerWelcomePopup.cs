/*
 * Welcome popup for partner users: it localizes four labels and fades in. Either button fades it
 * out, and the start button also opens the account flow when no account exists yet.
 */
using System.Collections;
using UnityEngine;

public class PartnerWelcomePopup : AbstractPopup
{
	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private Clickable _closeButton;

	[SerializeField]
	private Clickable _startButton;

	[SerializeField]
	private UILabel _message01Label;

	[SerializeField]
	private UILabel _message02Label;

	[SerializeField]
	private UILabel _message03Label;

	[SerializeField]
	private UILabel _buttonLabel;

	[SerializeField]
	private SpriteFader _logoFader;

	public override IEnumerator Init()
	{
		yield return null;
	}

	public override IEnumerator Exit()
	{
		yield return null;
	}

	public void SetupPopup()
	{
		_closeButton.AddMethodToCallOnClick(ClosePopup);
		_startButton.AddMethodToCallOnClick(OpenAccountButton);
		_message01Label.text = LocationProvider.Instance.GetString("PartnerWelcomePopupMessage01Key");
		_message02Label.text = LocationProvider.Instance.GetString("PartnerWelcomePopupMessage02Key");
		_message03Label.text = LocationProvider.Instance.GetString("PartnerWelcomePopupMessage03Key");
		_buttonLabel.text = LocationProvider.Instance.GetString("PartnerWelcomePopupButtonLabelKey");
		StartCoroutine(_panel.AlphaFade(0f, 1f, 0.5f));
	}

	public void OpenAccountButton()
	{
		StartCoroutine(ClosePopupAsync());

		// The account check runs at once rather than after the fade, so the flow starts while this
		// popup is still fading out.
		if (!LoginManager.Instance.HasKiwiAccount())
		{
			LoginManager.Instance.StartAccountFlow(true);
		}
	}

	public void ClosePopup()
	{
		StartCoroutine(ClosePopupAsync());
	}

	private IEnumerator ClosePopupAsync()
	{
		float duration = 0.5f;
		_logoFader.FadeOut(duration);
		// Fading from the panel's current alpha avoids a jump when the popup is closed during its
		// fade-in. The logo and the panel both take 0.5 seconds.
		yield return StartCoroutine(_panel.AlphaFade(_panel.alpha, 0f, duration));
		Close();
	}
}
