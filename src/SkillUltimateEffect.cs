/*
 * Pooled effect: on each spawn it grows from 10% to full scale over 0.6 seconds and spins
 * lightTrans endlessly at 90 degrees per second. Despawning stops the spin and resets the light's
 * rotation.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SkillUltimateEffect : MonoBehaviour {

  public Transform lightTrans;

  Tweener lightRotateTweener_;
	
  void OnSpawned () {
    PerformEffect();
  }

  void OnDespawned () {
    if (lightTrans != null) {
      lightTrans.localRotation = Quaternion.identity;
    }

    if (lightRotateTweener_ != null) {
      // The tween is killed here so that the next spawn runs only one fresh spin.
      lightRotateTweener_.Kill(false);
      lightRotateTweener_ = null;
    }
  }

  void PerformEffect () {
    StartCoroutine(TweenScale(0.6f));
    // Relative Incremental loops add another 90 degrees each second, so the light keeps turning
    // instead of swinging back.
    lightRotateTweener_ = lightTrans.DOLocalRotate(new Vector3(0, 0, 90), 1, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetRelative();
  }

  IEnumerator TweenScale (float totalTime) {
    float curTime = 0;
    Transform selfTrans = transform;
    selfTrans.localScale = 0.1f * Vector3.one;
    while (curTime < totalTime) {
      // For example, 0.3 s into 0.6 s gives a scale of 0.55.
      float curScale = Mathf.Lerp(0.1f, 1, curTime / totalTime);
      selfTrans.localScale = curScale * Vector3.one;
      curTime += Time.deltaTime;
      yield return null;
    }
    // The loop exits before curTime reaches totalTime, so the full scale is set at the end.
    selfTrans.localScale = Vector3.one;
  }
}
