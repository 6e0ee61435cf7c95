/*
 * Runs the item store window. At Start each button is bound to the player's store item with the
 * same index and its price label is filled from that item. A click buys the item through
 * PlayerDataManager and then either refreshes the home coin and energy displays or opens the
 * insufficient-coin window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DaojuStoreUIManager : Singleton<DaojuStoreUIManager>
{
	public Button[] daojuItemButtonArr;
    public GameObject daojuStorePanelGo;

	private PlayerDataManager playerDataManager_;
	private List<DaojuItem> storeItemList_;
	private HomeUIManager homeUIManager_;

	// Use this for initialization
	void Start ()
	{
		playerDataManager_ = Singleton<PlayerDataManager>.Instance();
		storeItemList_ = playerDataManager_.daojuItemList;
		homeUIManager_ = Singleton<HomeUIManager>.Instance();

        for(int i = 0; i < daojuItemButtonArr.Length; i++)
        {
            // A fresh copy on each pass, so each listener keeps its own index instead of the
            // loop's final value.
            int idx = i;
            daojuItemButtonArr[ i ].onClick.AddListener(() => { OnDaojuItemButtonClick(idx); });

            var curItemTrans = daojuItemButtonArr[i].transform;
            // The price label is optional, but daojuItemList needs at least as many entries as
            // there are buttons.
            var priceLabelTrans = curItemTrans.Find("PriceBg/CoinIcon/PriceLabel");
            if (priceLabelTrans != null)
            {
                Text priceLabel = priceLabelTrans.GetComponent<Text>();
                priceLabel.text = storeItemList_[i].price.ToString();
            }
        }
	}

    private void OnDaojuItemButtonClick(int idx) {
        MasterAudio.PlaySoundAndForget("Button");
        DaojuItem item = storeItemList_[idx];
        bool suc = playerDataManager_.BuyDaoju(item.type);
        if (suc)
        {
            // Only the energy-upgrade item changes the energy display.
            if (item.type == ItemType.UpgradeEnergy)
            {
                homeUIManager_.UpdateEnergyInfo();
            }

            homeUIManager_.UpdateCoinCount();
            Singleton<AlertManager>.Instance().AlertText(null);
        }
        else
        {
            Singleton<AlertManager>.Instance().OpenInsufficientCoinWindow();
        }
    }

    // 购买升级体力道具
    public void OnPurchaseUpgradeEnergy()
    {
        // Buys whatever item sits at index 0 of the store list.
        OnDaojuItemButtonClick(0);
    }

    //购买新人大礼包
    public void OnPurchaseGiftClick()
    {
        Singleton<SMSPayManager>.Instance().Pay(CoinItemType.Coin_BeginnerGift);
    }

    public void OpenDaojuStoreManager() {
        if (daojuStorePanelGo != null)
        {
            daojuStorePanelGo.SetActive(true);
        }
    }
}
