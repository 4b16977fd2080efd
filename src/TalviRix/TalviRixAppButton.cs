/*
 * Shows a UI app button that starts at zero scale, pops open after a delay and shrinks closed over
 * a quarter second. Clicks run a two-step state: the first click plays a highlight and raises
 * highlighted, the next raises launch, and an already downloaded button instead plays its
 * animation and raises launch once that ends. Every click raises clicked. OnOtherButtonClick lets
 * the last pressed button undo its highlight, then fades the button out once its animations
 * finish.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TalviRix {
	
	public class TalviRixAppButton : MonoBehaviour {
		
		public RawImage back;
		public RawImage label;
		public RawImage front;
		
		[HideInInspector] public bool alreadyDownloaded;
		[HideInInspector] public string applicationId;
		[HideInInspector] public string applicationUrlScheme;
		[HideInInspector] public string balloonText;
		[HideInInspector] public string audioClipPath;
		[HideInInspector] public string androidBundleId;
		[HideInInspector] public string itunesAppId;

		public event Action<TalviRixAppButton> launch;
		public event Action<TalviRixAppButton> clicked;
		public event Action<TalviRixAppButton> highlighted;

		private string buttonState = "normal";
		private Animation buttonAnimations;
		
		void Awake() {
			buttonAnimations = GetComponent<Animation>();
			// Stays invisible at zero scale until Open runs.
			transform.localScale = Vector3.zero;
		}

		public void Open (float interval) {
			StartCoroutine(OpenCR(interval));
		}

		IEnumerator OpenCR (float interval) {
			yield return new WaitForSeconds(interval);
			transform.localScale = Vector3.one;
			buttonAnimations.Play("pop");
		}

		public void Close(){
			StartCoroutine(CloseCR());
		}

		IEnumerator CloseCR () {
			float progress = 1f;
			
			while(progress > 0) {
				// Progress falls from 1 to 0 over 0.25 seconds; at 60 fps each frame subtracts
				// about 0.067, so about 15 frames, and Lerp clamps the final negative value to
				// zero scale.
				progress -= Time.deltaTime / 0.25f;
				transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, progress);
				yield return null;
			}
		}

		//Animate the button when clicked
		public void OnClick () {

			if(alreadyDownloaded) {
				 StartCoroutine(StartAppCR());
			}
			 else if(buttonState == "highlight") {
				buttonAnimations.Play("download_clicked");

				if(launch != null) {
					launch(this);
				}

			} else {
				buttonAnimations.Play("highlight");

				if(highlighted != null) {
					highlighted(this);
				}
			}
			// Set after the branches, so the next click on a button that is not downloaded takes
			// the launch branch.
			buttonState = "highlight";

			if(clicked != null) {
				clicked(this);
			}
		}

		public void OnOtherButtonClick (TalviRixAppButton lastPressedButton) {
			StartCoroutine(OnOtherButtonClickCR(lastPressedButton));
		}

		IEnumerator OnOtherButtonClickCR (TalviRixAppButton lastPressedButton) {

			if(lastPressedButton == this) {
				buttonAnimations.Play("highlight_back");
				buttonState = "normal";
			}

			// Waits for highlight_back or any running animation to finish before fading.
			while (buttonAnimations.isPlaying) {
				yield return null;
			}

			// Keeps repeated calls from replaying fade_out.
			if(buttonState != "fade_out") {
				buttonAnimations.Play("fade_out");
			}
			buttonState = "fade_out";

			yield return null;
		}

		IEnumerator StartAppCR() {
			buttonAnimations.Play("highlight_no_download_button");
			
			while (buttonAnimations.isPlaying) {
				yield return null;
			}

			if(launch != null) {
				launch(this);
			}
		}
	}
}
