/*
 * Logs every press; on release it plays the select sound and asks WindowsManager to show the
 * settings screen behind the parental gate popup.
 */
using UnityEngine;

public class SettingsButton : GraphicalButton
{
    private void OnPress(bool isDown)
	{
        LogFeatureHit(name, ContextState.ParentMenu);

        base.OnPress(isDown);
        
        if (isDown == false)
        {
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.Play("Select");
            }

            WindowsManager.Instance.ShowParentalGateOrangePopup(WindowsManager.Instance.ShowSettingsScreen);
        }
	}
}
