/*
 * Copies the serialized alpha onto the panel every frame, so the panel follows that field.
 */
using UnityEngine;

public class UpdateFader : MonoBehaviour {

	[SerializeField]
	private float alpha;

	[SerializeField]
	private UIPanel panel;

	private void Update() {
		panel.alpha = alpha;	
	}
}
