/*
 * Buy button for one coin pack. A click plays the button sound and requests payment for the
 * configured coinItemType. Disabling the object kills any running scale or mask tween and clears
 * its reference.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CoinItemController : MonoBehaviour {
	public Button coinItemButton;
	public Transform discountTrans;	
	public Image maskImage;
	public CoinItemType coinItemType;

	private Tweener loopScaleTweener_;
	private Sequence maskImpulseTweener_;

	private void Start() {
		coinItemButton.onClick.AddListener(OnCoinItemButtonClick);
	}

	private void OnDisable() {
		if (loopScaleTweener_ != null) {
			loopScaleTweener_.Kill (false);
			loopScaleTweener_ = null;
		}
		
		if (maskImpulseTweener_ != null) {
			maskImpulseTweener_.Kill (false);
			maskImpulseTweener_ = null;
		}
	}
	
	private void OnCoinItemButtonClick() {
		MasterAudio.PlaySoundAndForget("Button", 1f, null, 0f, null);
		Singleton<SMSPayManager>.Instance().Pay(coinItemType);
	}
}
