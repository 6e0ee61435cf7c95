/*
 * Drives the score slider and the three star icons. UpdateScore converts a score to a slider value
 * on a piecewise scale whose star points sit at starThresholdArr. A coroutine then walks the
 * slider toward that value by 0.02 per frame and shows a star with a pickup effect whenever a
 * threshold is crossed. The slider only ever moves forward; ScoreManager fills star1Score to
 * star3Score from level data.
 */
#region

using DG.Tweening;
using PathologicalGames;
using System.Collections;
using UnityEngine;
using UI = UnityEngine.UI;

#endregion

public class ScoreProgressBar : MonoBehaviour {
  public UI.Slider scoreSlider;
  public GameObject[] starGoArr;

  private float dstSliderValue_;
  private bool isUpdatingScore_;
  private float sliderValueStep_;

  // 0.3, 0.643, 1
  public static float[] starThresholdArr = new float[3] {0.3f, 0.643f, 1f};
  public int star1Score { get; set; }
  public int star2Score { get; set; }
  public int star3Score { get; set; }

  public int curStarCount { get; private set; }

  #region Unity callback

  private void Start() {
    scoreSlider.value = 0.0f;

    for (var i = 0; i < starGoArr.Length; ++i) {
      starGoArr[i].SetActive(false);
    }

    dstSliderValue_ = 0f;
    isUpdatingScore_ = false;
    sliderValueStep_ = 0.02f;
  }

  #endregion

  #region private

  /// <summary>
  /// The value is linear within each band. For example, with star1 1000 and star2 2000, a score of
  /// 1500 gives 0.3 + 0.343 × 500 / 1000 ≈ 0.47. A score of star3Score or more gives 1.
  /// </summary>
  private float GetProgressValueOfScore(int score) {
    if (score < 0) {
      return 0f;
    }
    if (score < star1Score) {
      return starThresholdArr[0] * score / star1Score;
    }
    if (score >= star1Score && score < star2Score) {
      return (starThresholdArr[0] +
              (starThresholdArr[1] - starThresholdArr[0]) *
              (score - star1Score) / (star2Score - star1Score));
    }
    if (score >= star2Score && score < star3Score) {
      return (starThresholdArr[1] +
              (starThresholdArr[2] - starThresholdArr[1]) *
              (score - star2Score) / (star3Score - star2Score));
    }
    return starThresholdArr[2];
  }

  /// <summary>
  /// Returns the index of the first threshold lying between the two values, or -1 if none does.
  /// Because a step is at most 0.02, one step crosses at most one threshold.
  /// </summary>
  private int CheckGetStarOrNot(float beforeValue, float afterValue) {
    if (beforeValue < starThresholdArr[0] && afterValue >= starThresholdArr[0]) {
      return 0;
    }
    if (beforeValue < starThresholdArr[1] && afterValue >= starThresholdArr[1]) {
      return 1;
    }
    if (beforeValue < starThresholdArr[2] && afterValue >= starThresholdArr[2]) {
      return 2;
    }
    return -1;
  }

  /// <summary>
  /// A star that is already visible is skipped. Otherwise it starts at 1.5 scale and the PickupStar
  /// effect is spawned at its position with z -100; after 1 s the star appears and shrinks to
  /// normal size over 0.7 s.
  /// </summary>
  private void OnGetStar(int starIdx) {
    var starGo = starGoArr[starIdx];
    if (starGo.activeSelf) {
      return;
    }

    var trans = starGo.transform;
    trans.localScale = new Vector3(1.5f, 1.5f, 1f);
    var fStar = PoolManager.Pools["EffectPool"].Spawn("PickupStar");

    var pos = trans.position;
    pos.z = -100;

    fStar.position = pos;

    var seq = DOTween.Sequence();
    seq.AppendInterval(1f);
    seq.AppendCallback(
      () => {
        starGo.SetActive(true);
      });
    seq.Append(trans.DOScale(Vector3.one, 0.7f));

    seq.Play();
  }

  // 当下落时避免motion increment 的情况
  private IEnumerator UpdateSliderValue() {
    isUpdatingScore_ = true;
    // dstSliderValue_ is read again each frame, so a raise that UpdateScore makes while this runs
    // extends the same walk.
    while (scoreSlider.value < dstSliderValue_) {
      var nValue = scoreSlider.value + sliderValueStep_;
      if (nValue > dstSliderValue_) {
        nValue = dstSliderValue_;
      }
      var starIdx = CheckGetStarOrNot(scoreSlider.value, nValue);
      if (starIdx >= 0) {
        OnGetStar(starIdx);
      }
      scoreSlider.value = nValue;
      yield return null;
    }
    isUpdatingScore_ = false;
  }

  #endregion

  #region public

  public void UpdateScore(int score) {
    // Update the star and the progress bar;
    var beforeValue = scoreSlider.value;
    var afterValue = GetProgressValueOfScore(score);
    // Equal or lower values are ignored, and isUpdatingScore_ stops a second coroutine from
    // starting while one is running.
    if (afterValue > beforeValue) {
      dstSliderValue_ = afterValue;
      if (!isUpdatingScore_) {
        StartCoroutine("UpdateSliderValue");
      }
    }
  }

  #endregion
}
