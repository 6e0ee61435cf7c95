/*
 * While enabled, the object pulses: X and Y scale each loop between 1 and scaleFactor in yoyo. Y
 * starts tweenTime later, so the two axes alternate. Disabling the object kills both tweens.
 */
using UnityEngine;
using DG.Tweening;

public class ImageTweenEffect : MonoBehaviour {
  public float tweenTime = 2;
  public float scaleFactor = 0.9f;

  Tweener scaleXTweener_;
  Tweener scaleYTweener_;

	void OnEnable () {
    Transform selfTrans = transform;
    // Scale is reset to 1 so each enable starts from the same base, whatever scale the killed
    // tweens left behind.
    selfTrans.localScale = Vector3.one;
    scaleXTweener_ = selfTrans.DOScaleX(scaleFactor, tweenTime).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    scaleYTweener_ = selfTrans.DOScaleY(scaleFactor, tweenTime).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetDelay(tweenTime);
	}

  void OnDisable () {
    if (scaleXTweener_ != null) {
      // Kill(false) stops the tween where it is, without snapping to its end value.
      scaleXTweener_.Kill(false);
      scaleXTweener_ = null;
    }

    if (scaleYTweener_ != null) {
      scaleYTweener_.Kill(false);
      scaleYTweener_ = null;
    }
  }
}
