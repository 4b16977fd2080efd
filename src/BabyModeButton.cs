/*
 * Button whose click only writes a debug log message.
 */
using UnityEngine;

public class BabyModeButton : GraphicalButton
{
    private void OnClick()
    {
        Debug.Log("You clicked BabyModeButton");
    }
}
