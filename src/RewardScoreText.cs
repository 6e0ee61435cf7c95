/*
 * Fills the praise line and the numeric score of a pooled reward popup.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

public class RewardScoreText : MonoBehaviour {
  public Text praiseText;
  public Text scoreText;

  public void SetScore(string praiseStr, int score) {
    praiseText.text = praiseStr;
    scoreText.text = score.ToString();
  }
}
