/*
 * Fills two UI Text fields: the combo label exactly as given and the score as decimal text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboScoreText : MonoBehaviour {
	
	public Text comboText;
	public Text scoreText;

	public void SetScore(string comboStr, int score)
	{
		comboText.text = comboStr;
		scoreText.text = score.ToString();
	}
}
