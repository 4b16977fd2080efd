/*
 * On Start, destroys the object in _ideasKidsPTButton if it is assigned and clears the field,
 * leaving _ideasKidsESButton untouched.
 */
using UnityEngine;

public class HelpButtonLocalizer : MonoBehaviour
{
	public GameObject	_ideasKidsESButton;
	public GameObject	_ideasKidsPTButton;

	// Use this for initialization
	void Start ()
	{
		if (_ideasKidsPTButton != null)
		{
			GameObject.Destroy (_ideasKidsPTButton);
			_ideasKidsPTButton = null;
		}
	}
}
