/*
 * Shows one item's normal price beside a half price and buys the item at the preferential rate on
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreferentialItemController : MonoBehaviour {
	public ItemType type;
	public Text originPriceLabel;
	public Text curPriceLabel;
	public Button buyBtn;

	// Use this for initialization
	void Start () {
		DaojuItem item = Singleton<PlayerDataManager>.Instance().GetDaojuItemByType(type);
		if (item != null)
		{
			originPriceLabel.text = item.price.ToString();
			// Integer division rounds down: a price of 15 shows 7.
			curPriceLabel.text = (item.price / 2).ToString();
			// No listener is added when no item of this type exists.
			buyBtn.onClick.AddListener(OnBuyBtnClick);
		}
	}

	private void OnBuyBtnClick() {
		MasterAudio.PlaySoundAndForget("Button");
		Singleton<PlayerDataManager>.Instance().BuyPreferentialItem(type);
		Singleton<HomeUIManager>.Instance().UpdateCoinCount();
	}
}
