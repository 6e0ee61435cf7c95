/*
 * Holds the indicator image and its rotate and fade sequences. StartTween restarts both sequences
 * together, and only when both exist. Init and DeInit show or hide the image.
 */
using UnityEngine;
using UnityEngine.UI; 
using DG.Tweening;

public class SwapIndicatorController : MonoBehaviour {
	private Sequence rotateTweener_;
	private Sequence fadeTweener_;
	
	private Image swapIndicatorImage_;
	private Transform selfTrans_;
	
	private void StartTween() {
		if (rotateTweener_ != null && fadeTweener_ != null) {
			rotateTweener_.Restart(true);
			fadeTweener_.Restart(true);
		}
	}
	
	private void Init() {
		swapIndicatorImage_.enabled = true;
		swapIndicatorImage_.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	private void DeInit() {
		swapIndicatorImage_.enabled = false;
	}
}
