/*
 * Hides its own GameObject whenever OnClick is invoked on it.
 */
using UnityEngine;

public class PopupController : MonoBehaviour
{
	void OnClick()
	{
		gameObject.SetActive(false);
	}
}
