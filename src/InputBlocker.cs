/*
 * Activating this GameObject disables input; deactivating it enables input again.
 */
using UnityEngine;

public class InputBlocker : MonoBehaviour {

	public void EnableInput() {
		this.gameObject.SetActive(false);
	}

	public void DisableInput() {
		this.gameObject.SetActive(true);
	}
}
