/*
 * Shows a short floating message. AlertText resets the text's position and opacity, then a tween
 * moves it up, fades it out and hides the whole object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public partial class TextAlertController : MonoBehaviour {
	public Text alertText;

	private Vector3 startPos_;
	private GameObject selfGo_;
	private Transform alertTxtTrans_;

	// Use this for initialization
	void Awake () {
		selfGo_ = gameObject;
		alertTxtTrans_ = alertText.transform;
		startPos_ = alertText.transform.localPosition;
	}

	void OnTweenFinished(){
		selfGo_.SetActive(false);
	}
	
	public void AlertText(string info){
		selfGo_.SetActive(true);
		alertText.transform.localPosition = startPos_;
		// Opacity is restored to full because the previous alert's fade left it at zero.
		alertText.color = new Color(alertText.color.r,alertText.color.g,alertText.color.b,1f);
		// A null info keeps whatever text was shown last.
		if(info != null){
			alertText.text = info;
		}
		
		CreateTween();
	}

	/// <summary>
	/// The text floats up, then fades out, and the alert hides itself.
	/// </summary>
	void CreateTween(){
		Color clearColor = new Color(alertText.color.r, alertText.color.g, alertText.color.b, 0f);

		Sequence seq = DOTween.Sequence();
		// Rises 100 units over 1 second, then fades over 0.5 seconds, then hides the object.
		seq.Append(alertTxtTrans_.DOLocalMove(startPos_ + new Vector3(0, 100, 0), 1f));
		seq.Append(DOTween.To(() => alertText.color, x => alertText.color = x, clearColor, 0.5f));
		seq.AppendCallback(OnTweenFinished);
	}
}
