/*
 * Sets the magic piano's starting mode to COLORS, then runs the base game button click.
 */
using UnityEngine;

public class SkinnablePlaygroundPianoColorsButton : SkinnablePlaygroundGameButton
{
    override public void OnClick()
    {
        MagicPianoGameController.SetInitialPianoMode(MagicPianoGameController.MagicPianoMode.COLORS);
        base.OnClick();
    }
}
