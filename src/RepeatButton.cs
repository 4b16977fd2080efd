/*
 * A graphical button whose click only writes a debug log message.
 */
using UnityEngine;

public class RepeatButton : GraphicalButton
{
	private void OnClick()
	{
		Debug.Log( "You clicked RepeatButton" );
	}
}
