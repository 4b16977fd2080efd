/*
 * Gives the attached UIScrollView momentum dragging on Awake and resets its position each enable.
 */
using UnityEngine;

public class ScrollViewReset : MonoBehaviour {


	public void Awake(){
		var scrollView = GetComponent<UIScrollView>();
		if(scrollView != null)
			scrollView.dragEffect = UIScrollView.DragEffect.Momentum;
	}

	public void OnEnable() {
		GetComponent<UIScrollView>().ResetPosition();
	}

}
