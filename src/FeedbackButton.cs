/*
 * On release, plays the select sound and opens the parental gate, handing it the feedback and
 * support selection screen method.
 */
using UnityEngine;

public class FeedbackButton : GraphicalButton
{
	private void OnPress(bool isDown)
	{
		LogFeatureHit(this.name, FeatureBase.ContextState.ParentMenu);

		base.OnPress(isDown);

		if(!isDown)
		{
			if(AudioManager.Instance != null)
			{
				AudioManager.Instance.Play("Select");
			}
			WindowsManager.Instance.ShowParentalGateOrangePopup(WindowsManager.Instance.ShowFeedBackHelpSupportSelectionScreen);
		}
	}
}
