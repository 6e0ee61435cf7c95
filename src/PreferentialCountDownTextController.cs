/*
 * Shows a countdown to the end of the current local hour while the preferential period is active,
 * and zeros otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PreferentialCountDownTextController : MonoBehaviour {
	private Text preferentialCountDownLabel_;
	
	// Use this for initialization
	void Start () {
		preferentialCountDownLabel_ = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		if (TimeUtility.IsPreferentialTime())
		{
			// minute ： second
			int minute = DateTime.Now.Minute;
			int second = DateTime.Now.Second;
			
			int curSecond = minute * 60 + second;
			// Seconds left in the hour: at 45:10 past the hour, 2710 s have passed and 890 remain,
			// shown as 14:50.
			int deltaSecond = 3600 - curSecond;
			
			minute = deltaSecond / 60;
			second = deltaSecond % 60;
			
			string secondStr;
			if (second >= 10)
			{
				secondStr = second.ToString();
			}
			else
			{
				secondStr = "0" + second;
			}
			
			preferentialCountDownLabel_.text = string.Format(GlobalRef.stringFormatResource.preferentialOverStr, minute, secondStr);
		}
		else
		{
			preferentialCountDownLabel_.text = string.Format(GlobalRef.stringFormatResource.preferentialOverStr, 0, 0);
		}
	}
}
