/*
 * Shows a purchase panel for one item and buys it when its button is pressed.
 * OpenInGamePurchasePanel opens the shared window, fills in the name, description and icon, then
 * remembers the item. The button handler asks PlayerDataManager to buy that item. A successful
 * lantern filler purchase goes to LanternManager, while any other item refreshes every listed item
 * row. Either way the window then closes. A failed purchase opens the insufficient-coin alert
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InGamePurchaseManager : Singleton<InGamePurchaseManager>
{
	[System.Serializable]
	public class DaojuSpritePair {
		public ItemType type;
		public Sprite sprite;
	}
	
	
	public Text daojuNameLabel;
	public Text daojuDesLabel;
	public Image daojuIcon;
	
	public Button purchaseButton;
	
	public List<DaojuSpritePair> daojuSpritePairList;
	
	public List<DaojuItemController> daojuItemControllerList;
	
	private DaojuItem item_;
	
	void Start() {
		purchaseButton.onClick.AddListener(OnPurchaseButtonClick);
		Singleton<InGamePurchaseManager>.Instance();
	}
	
	/// <summary>
	/// Does a linear search and returns the first sprite paired with the type, or null when the
	/// list is null or has no match.
	/// </summary>
	private Sprite GetItemSpriteByType(ItemType type) {
		if (daojuSpritePairList != null) {
			for (int i = 0; i < daojuSpritePairList.Count; i++) {
				DaojuSpritePair pair = daojuSpritePairList[i];
				if (pair.type == type) {
					return pair.sprite;
				}
			}
		}
		return null;
	}
	
	private void UpdatePurchasePanelInfo(DaojuItem item) {
		daojuNameLabel.text = item.name;
		daojuDesLabel.text = item.des;
		daojuIcon.sprite = GetItemSpriteByType(item.type);
	}
	
	private void OnPurchaseButtonClick() {
		if (item_ != null) {
			if (Singleton<PlayerDataManager>.Instance().BuyDaoju(item_.type)) {
				// Relies on enum order: RedLanternFiller and every type after it are treated as
				// lantern fillers.
				if (item_.type >= ItemType.RedLanternFiller) {
					Singleton<LanternManager>.Instance().OnLanternFillerPurchased(item_.type);
				} else {
					// 更新道具
					for (int i = 0; i < daojuItemControllerList.Count; i++) {
						daojuItemControllerList[i].UpdateDaojuItemInfo();
					}
				}
			
				Singleton<CommonWindowManager>.Instance().CloseCurWindow();
			} else {
				// 金币数不足
				Singleton<AlertManager>.Instance().OpenInsufficientCoinWindow();
			}
		}
	}
	
	/// <summary>
	/// The window is opened before its labels are filled. item_ is set last, so the button acts on
	/// the item most recently shown.
	/// </summary>
	public void OpenInGamePurchasePanel(DaojuItem item) {
		Singleton<CommonWindowManager>.Instance().OpenWindow("InGamePurchase");
		UpdatePurchasePanelInfo(item);
		
		item_ = item;
	}
}
