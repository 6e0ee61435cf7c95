/*
 * Writes a given base score as decimal text into one UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseScoreText : MonoBehaviour {
	
	public Text baseScoreText;

	public void SetScore(int baseScore)
	{
		baseScoreText.text = baseScore.ToString();
	}
}
