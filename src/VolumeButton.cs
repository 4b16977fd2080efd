/*
 * Toggles mute on each release and plays the select sound; the mute state is a local flag that
 * starts unmuted and is never read back from AudioManager.
 */
using UnityEngine;

public class VolumeButton : GraphicalButton
{
    private bool isMute;
    
    private void OnPress(bool isDown)
	{
        LogFeatureHit(name, ContextState.ParentMenu);

        base.OnPress(isDown);
        
        if (isDown == false)
        {
            isMute = !isMute;
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.Play("Select");
                AudioManager.Instance.SetMute(isMute);
            }
        }
	}
}
