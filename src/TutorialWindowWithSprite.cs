/*
 * Pooled window that pops in on each spawn, scaling from 10% to full over 0.2 seconds. Its label,
 * button and image are only held as references here.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialWindowWithSprite : MonoBehaviour {
  public Text desLabel;
  public Button windowBtn;
  public Image windowImg;

  Transform selfTrans_;
  
  void Awake () {
    selfTrans_ = transform;
  }

  void OnSpawned () {
    Perform();
  }

  void Perform () {
    selfTrans_.localScale = Vector3.one * 0.1f;
    selfTrans_.DOScale(Vector3.one, 0.2f);
  }
}
