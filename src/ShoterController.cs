/*
 * Switches between shooter animations kept as separate objects, one per ShoterAnimationType, and
 * times the bubble release. A shot animation schedules the onShotBubble callback after a
 * side-dependent delay and a return to the middle idle pose after 0.6667 s. Win and lose
 * animations move on to their idle loops after 1.3333 s and 0.9 s.
 */
using System;
using UnityEngine;

public class ShoterController : Singleton<ShoterController> {
  public SkeletonAnimation[] shoterAnimationArr;

  // Shoter shot bubble event handler.
  public Action onShotBubble;
  // Middle must be longer than other 2.
  public float shotDelayMiddle;

  public float shotDelayLeftAndRight;

  private ShoterAnimationType curAnimationType_;

  /// <summary>
  /// True from a shot call until BackToIdle switches to Idle_Middle, whichever side took the shot.
  /// </summary>
  public bool isInShotting {
    get {
      return curAnimationType_ == ShoterAnimationType.Shot_Left ||
             curAnimationType_ == ShoterAnimationType.Shot_Middle ||
             curAnimationType_ == ShoterAnimationType.Shot_Right;
    }
  }

  public void PlayAnimation(ShoterAnimationType type) {
    // Only the entry whose index equals the enum value stays active, so the array order must match
    // ShoterAnimationType.
    for (var i = 0; i < shoterAnimationArr.Length; ++i) {
      if (i == (int) type) {
        shoterAnimationArr[i].gameObject.SetActive(true);

        if (type != ShoterAnimationType.Idle_Left &&
            type != ShoterAnimationType.Idle_Middle &&
            type != ShoterAnimationType.Idle_Right) {
     shoterAnimationArr[i]. Reset() ;
        }

        switch (type) {
          case ShoterAnimationType.Shot_Left:
            // Invoke finds these methods by name, so renaming ShotBubble, BackToIdle, PlayWinIdle
            // or PlayLoseIdle breaks the scheduled calls.
            Invoke("ShotBubble",  shotDelayLeftAndRight);
            Invoke("BackToIdle", 0.6667f);
            break;
          case ShoterAnimationType.Shot_Middle:
            Invoke("ShotBubble", shotDelayMiddle);
            Invoke("BackToIdle", 0.6667f);
            break;
          case ShoterAnimationType.Shot_Right:
            Invoke("ShotBubble",  shotDelayLeftAndRight);
            Invoke("BackToIdle", 0.6667f);
            break;
          case ShoterAnimationType.Win:
            Invoke("PlayWinIdle", 1.3333f);
            break;
          case ShoterAnimationType.Lose:
            Invoke("PlayLoseIdle", 0.9f);
            break;
        }
      } else {
        shoterAnimationArr[i].gameObject.SetActive(false);
      }
    }
    curAnimationType_ = type;
  }

  // Private method

  private void ShotBubble() {
    if (onShotBubble != null) {
      onShotBubble();
    }
  }

  private void BackToIdle() {
    PlayAnimation(ShoterAnimationType.Idle_Middle);
  }

  private void PlayWinIdle() {
    PlayAnimation(ShoterAnimationType.Win_Idle);
  }

  private void PlayLoseIdle() {
    PlayAnimation(ShoterAnimationType.Lose_Idle);
  }

  private void Start() {
    Instance();
  }
}
