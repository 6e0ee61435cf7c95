/*
 * Pop-up offering the Yimao gift. Buying or closing it marks the gift received, so
 * StartSceneManager does not show it again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class YimaoGiftManager : MonoBehaviour {
	public Button buyButton;
	public Button closeButton;

	private Transform selfTrans_;

	// Use this for initialization
	void Start () {
		buyButton.onClick.AddListener(OnBuyBtnClick);
		closeButton.onClick.AddListener(OnCloseBtnClick);

		selfTrans_ = transform;
		// Moved to the last sibling so it draws above the rest of the home canvas, then scaled
		// from 5% to full size over 0.2 seconds.
		selfTrans_.SetAsLastSibling();
		selfTrans_.localScale = 0.05f*Vector3.one;
		selfTrans_.DOScale(Vector3.one, 0.2f);
	}
	
	public void OnCloseBtnClick(){
		Singleton<PlayerDataManager>.Instance().isYimaoGiftReceived = true;
		selfTrans_.DOScale(0.05f*Vector3.one, 0.2f).OnComplete( delegate() {
			Destroy(gameObject);
		});
	}

	public void OnBuyBtnClick(){
		// The gift is marked received as soon as payment is requested, whatever the result, and
		// the panel is destroyed at once without the closing animation.
		Singleton<SMSPayManager>.Instance().Pay(CoinItemType.Coin_Yimao);
		Singleton<PlayerDataManager>.Instance().isYimaoGiftReceived = true;
		Destroy(gameObject);
	}
}
