/*
 * Hold-to-trigger control. A press starts a wait of MAX_HOLD_SECONDS, after which
 * OnSecretCommandSuccess fires and IsScreenOpen becomes true.
 */
using UnityEngine;
using System.Collections;
using System;

public class SettingsScreenSecretButtonController : MonoBehaviour {
	public Action OnSecretCommandSuccess;

	public int MAX_HOLD_SECONDS;

	public bool IsScreenOpen { get; private set;	}

	void OnWake() {
		IsScreenOpen = false;
	}

	void OnDestroy() {
		StopAllCoroutines();
	}

	public void OnPressHandler(bool isPresed) {
		if (isPresed) {

			IsScreenOpen = false;
			// Each new press clears IsScreenOpen before the timer starts.
			StartCoroutine(ExecuteOnPressStart());
		} else {
			// Releasing or dragging out stops all coroutines, which cancels a hold that has not
			// finished.
			StopAllCoroutines();
		}
	}

	public void OnDragOutHandler(bool isOver) {
		if (!isOver) {
			StopAllCoroutines();
		}
	}

	private IEnumerator ExecuteOnPressStart() {
		yield return new WaitForSeconds(MAX_HOLD_SECONDS);
		
		OnSecretCommandSuccess.Fire();
		IsScreenOpen = true;
	}
}
