/*
 * Keeps the player's saved progress and inventory (coins, energy, audio and gift flags, daily
 * half-price purchase counters and per-level records) and writes each change to PlayerPrefs as
 * soon as it happens. The Start coroutine loads each stored value or seeds a default, builds the
 * level list, and then over several frames reads item catalogs from JSON resources; isReady turns
 * true only after all of that. Purchases spend coins through UseItem and grant goods through
 * AddItem. Level methods map GlobalRef's one-based big and small level onto a flat list holding
 * ten small levels per big level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
/// <summary>
/// Gift data casts its numeric ids straight to this enum in AddBeginnerGift, so these explicit
/// values must match the ids in the JSON resources.
/// </summary>
public enum ItemType
{
	Coin = 0,
	UpgradeEnergy = 1,
	AddFiveBubble = 2,
	SuperAimer = 3,
	RainbowBubble = 4,
	GuanyinStone = 5,
	RedLanternFiller = 101,
	/// <summary>
	/// This member and the next two take 102, 103 and 104, counting on from 101.
	/// </summary>
	GreenLanternFiller,
	YellowLanternFiller,
	BlueLanternFiller,
	BuyThreeStar = 201
}

public class PlayerDataManager : Singleton<PlayerDataManager> {

	/// <summary>
	/// These backing fields hold 1 for on and 0 for off, the same ints written to PlayerPrefs; the
	/// getters treat any value other than 1 as false.
	/// </summary>
	int isMusicOn_;
	int isSoundOn_;
	int isBeginnerGiftReceived_;
	int isYimaoGiftReceived_;

	/// <summary>
	/// These are PlayerPrefs key names. Renaming one makes an existing save look missing, so Start
	/// seeds the default for it again.
	/// </summary>
	public static string COIN_COUNT_KEY = "coin_count";
	public static string ENERGY_COUNT_KEY = "energy_count";
	public static string ENERGY_MAX_KEY = "energyMax_count";
	public static string LAST_ENERGY_RECOVER_TIME_KEY = "lastEnergyRecover_time";

	public static string MUSIC_KEY = "isMusicOn";
	public static string SOUND_KEY = "isSoundOn";
	public static string BEGINNER_GIFT_KEY = "isBeginnerGiftBought";

	public static string PREFERENTIAL_ADDFIVEBUBBLE_COUNT_KEY = "preferential_addfivebubble_count";
	public static string PREFERENTIAL_AIMER_COUNT_KEY = "preferential_aimer_count";
	public static string PREFERENTIAL_RAINBOW_COUNT_KEY = "preferential_rainbow_count";
	public static string PREFERENTIAL_GUANYINSTONE_COUNT_KEY = "preferential_guanyinstone_count";
	public static string PREFERENTIAL_RESET_DAY_KEY = "preferential_reset_day";

	public static string YIMAO_GIFT_RECEIVED_KEY = "is_yimao_gift_received";


	public int Coin { get; private set;}
	public int Energy { get; private set;}
	public int EnergyMax { get; private set;}		
	/// <summary>
	/// Unix time in seconds. UseEnergy restarts it when energy first drops below full, and
	/// RecoverEnergy and UpgradeMaxEnergy restart it too.
	/// </summary>
	public int LastEnergyRecoverTime { get; private set; }


	public List<DaojuItem> daojuItemList { get; private set; }
	public List<CoinItem> coinItemList { get; private set; }
	public BeginnerGift beginnerGift { get; private set; }
	/// <summary>
	/// This is loaded only while the yimao gift is not yet received; otherwise it stays null and
	/// AddYimaoGift does nothing.
	/// </summary>
	public BeginnerGift yimaoGift { get; private set; }

	/// <summary>
	/// Flat index is (big - 1) * 10 + (small - 1); for example big 2, small 3 gives 12.
	/// </summary>
	public List<LevelInfo> levelInfoList { get; private set; }

	/// <summary>
	/// Counts half-price purchases per item. ResetPreferentialItemCount clears them when the day
	/// changes, and BuyPreferentialItem refuses once a count is 20 or more.
	/// </summary>
	public int preferentialAddFiveBubbleCount { get; private set; }
	public int preferentialAimerCount { get; private set; }
	public int preferentialRainbowCount { get; private set; }
	public int preferentialGuanyinstoneCount { get; private set; }
	/// <summary>
	/// Holds only DateTime.Day, the day of the month from 1 to 31, not a full date.
	/// </summary>
	public int preferentialResetDay { get; private set; }


	public bool isMusicOn
	{
		get
		{
			return isMusicOn_ == 1;
		}

		// The setter persists the flag and mutes or unmutes playlists. Start fills the backing
		// field directly, so loading does not go through this MasterAudio call.
		set
		{
			isMusicOn_ = value ? 1 : 0;
			PlayerPrefs.SetInt(MUSIC_KEY, isMusicOn_);
			if (!value)
			{
				MasterAudio.MuteAllPlaylists();
			}
			else
			{
				MasterAudio.UnmuteAllPlaylists();
			}
		}
	}

	public bool isSoundOn
	{
		get
		{
			return isSoundOn_ == 1;
		}

		set
		{
			isSoundOn_ = value ? 1 : 0;
			PlayerPrefs.SetInt(SOUND_KEY, isSoundOn_);
			// Sound mutes the whole mixer, while music only mutes playlists.
			MasterAudio.MixerMuted = !value;
		}
	}

	public bool isBeginnerGiftReceived
	{
		get
		{
			return isBeginnerGiftReceived_ == 1;
		}
		set
		{
			isBeginnerGiftReceived_ = value ? 1 : 0;
			PlayerPrefs.SetInt(BEGINNER_GIFT_KEY, isBeginnerGiftReceived_);
		}
	}

	public bool isYimaoGiftReceived
	{
		get
		{
			return isYimaoGiftReceived_ == 1;
		}
		set
		{
			isYimaoGiftReceived_ = value ? 1 : 0;
			PlayerPrefs.SetInt(YIMAO_GIFT_RECEIVED_KEY, isYimaoGiftReceived_);
		}
	}

	/// <summary>
	/// Until this is true, calls that read coinItemList, daojuItemList or levelInfoList can find
	/// them still null.
	/// </summary>
	public bool isReady { get; private set;}

	// Use this for initialization
	IEnumerator Start () {

		// Start runs as a coroutine, and this flag stays false across every yield below.
		isReady = false;

		// Each block reads the stored value, or writes the default so the key exists on the next
		// launch.
		if (PlayerPrefs.HasKey(COIN_COUNT_KEY))
		{
			Coin = PlayerPrefs.GetInt(COIN_COUNT_KEY);	
		}
		else
		{
			Coin = GameConfig.InitCoint;
			PlayerPrefs.SetInt(COIN_COUNT_KEY,Coin);
		}

		// EnergyMax is loaded before Energy because a missing energy value defaults to EnergyMax,
		// a full bar.
		if (PlayerPrefs.HasKey(ENERGY_MAX_KEY))
		{
			EnergyMax = PlayerPrefs.GetInt(ENERGY_MAX_KEY);	
		}
		else
		{
			EnergyMax = GameConfig.InitMaxEnergy;
			PlayerPrefs.SetInt(ENERGY_MAX_KEY,EnergyMax);
		}

		if (PlayerPrefs.HasKey(ENERGY_COUNT_KEY))
		{
			Energy = PlayerPrefs.GetInt(ENERGY_COUNT_KEY);	
		}
		else
		{
			Energy = EnergyMax;
			PlayerPrefs.SetInt(ENERGY_COUNT_KEY,Energy);
		}

		if (PlayerPrefs.HasKey(LAST_ENERGY_RECOVER_TIME_KEY))
		{
			LastEnergyRecoverTime = PlayerPrefs.GetInt(LAST_ENERGY_RECOVER_TIME_KEY);	
		}
		else
		{
			// On the first launch the recovery clock starts now.
			LastEnergyRecoverTime = TimeUtility.GetUnixTimeSeconds();
			PlayerPrefs.SetInt(LAST_ENERGY_RECOVER_TIME_KEY, LastEnergyRecoverTime);
		}

		levelInfoList = new List<LevelInfo>(GameConfig.MaxLevel);
		for (int i = 0; i < GameConfig.MaxLevel; i++)
		{
			// i = 0 gives level 1-1, i = 9 gives 1-10 and i = 10 gives 2-1.
			int bigLevel = i / 10 + 1;
			int smallLevel = i % 10 + 1;
			LevelInfo levelInfo = new LevelInfo(bigLevel, smallLevel);
			levelInfo.Init();
			levelInfoList.Add(levelInfo);
		}

		// The first level must be unlocked so play can start; the star-counting loops also stop at
		// the first locked level.
		if (!levelInfoList[0].IsUnlocked())
		{
			levelInfoList[0].Unlock();
		}

		if (PlayerPrefs.HasKey(MUSIC_KEY))
		{
			isMusicOn_ = PlayerPrefs.GetInt(MUSIC_KEY);	
		}
		else
		{
			isMusicOn_ = 1;
			PlayerPrefs.SetInt(MUSIC_KEY, isMusicOn_);
		}

		if (PlayerPrefs.HasKey(SOUND_KEY))
		{
			isSoundOn_ = PlayerPrefs.GetInt(SOUND_KEY);	
		}
		else
		{
			isSoundOn_ = 1;
			PlayerPrefs.SetInt(SOUND_KEY, isSoundOn_);
		}

		if (PlayerPrefs.HasKey(BEGINNER_GIFT_KEY))
		{
			isBeginnerGiftReceived_ = PlayerPrefs.GetInt(BEGINNER_GIFT_KEY);	
		}
		else
		{
			isBeginnerGiftReceived_ = 0;
			PlayerPrefs.SetInt(BEGINNER_GIFT_KEY, isBeginnerGiftReceived_);
		}

		if (PlayerPrefs.HasKey(YIMAO_GIFT_RECEIVED_KEY))
		{
			isYimaoGiftReceived_ = PlayerPrefs.GetInt(YIMAO_GIFT_RECEIVED_KEY);	
		}
		else
		{
			isYimaoGiftReceived_ = 0;
			PlayerPrefs.SetInt(YIMAO_GIFT_RECEIVED_KEY, isYimaoGiftReceived_);
		}

		if (PlayerPrefs.HasKey(PREFERENTIAL_ADDFIVEBUBBLE_COUNT_KEY))
		{
			preferentialAddFiveBubbleCount = PlayerPrefs.GetInt(PREFERENTIAL_ADDFIVEBUBBLE_COUNT_KEY);	
		}
		else
		{
			preferentialAddFiveBubbleCount = 0;
			PlayerPrefs.SetInt(PREFERENTIAL_ADDFIVEBUBBLE_COUNT_KEY, preferentialAddFiveBubbleCount);
		}

		if (PlayerPrefs.HasKey(PREFERENTIAL_AIMER_COUNT_KEY))
		{
			preferentialAimerCount = PlayerPrefs.GetInt(PREFERENTIAL_AIMER_COUNT_KEY);	
		}
		else
		{
			preferentialAimerCount = 0;
			PlayerPrefs.SetInt(PREFERENTIAL_AIMER_COUNT_KEY, preferentialAimerCount);
		}

		if (PlayerPrefs.HasKey(PREFERENTIAL_RAINBOW_COUNT_KEY))
		{
			preferentialRainbowCount = PlayerPrefs.GetInt(PREFERENTIAL_RAINBOW_COUNT_KEY);	
		}
		else
		{
			preferentialRainbowCount = 0;
			PlayerPrefs.SetInt(PREFERENTIAL_RAINBOW_COUNT_KEY, preferentialRainbowCount);
		}

		if (PlayerPrefs.HasKey(PREFERENTIAL_GUANYINSTONE_COUNT_KEY))
		{
			preferentialGuanyinstoneCount = PlayerPrefs.GetInt(PREFERENTIAL_GUANYINSTONE_COUNT_KEY);	
		}
		else
		{
			preferentialGuanyinstoneCount = 0;
			PlayerPrefs.SetInt(PREFERENTIAL_GUANYINSTONE_COUNT_KEY, preferentialGuanyinstoneCount);
		}

		if (PlayerPrefs.HasKey(PREFERENTIAL_RESET_DAY_KEY))
		{
			preferentialResetDay = PlayerPrefs.GetInt(PREFERENTIAL_RESET_DAY_KEY);	
		}
		else
		{
			// Storing today's day means a first-day call to ResetPreferentialItemCount leaves the
			// counts alone.
			preferentialResetDay = System.DateTime.Now.Day;
			PlayerPrefs.SetInt(PREFERENTIAL_RESET_DAY_KEY, preferentialResetDay);
		}

		// Each yield return null waits one frame, which spreads the loading out.
		yield return null;

		JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
		// With TypeNameHandling.All the serializer honors any $type entries in the JSON when it
		// picks concrete types.
		jsonSerializerSetting.TypeNameHandling = TypeNameHandling.All;

		TextAsset coinItemListText = Resources.Load<TextAsset>("Data/CoinItemList");
		// If the asset is absent, Resources.Load returns null and reading .text throws, which ends
		// the coroutine with isReady still false.
		coinItemList = JsonConvert.DeserializeObject<List<CoinItem>>(coinItemListText.text,jsonSerializerSetting);

		yield return null;

		TextAsset storeItemListText = Resources.Load<TextAsset>("Data/StoreItemList");
		daojuItemList = JsonConvert.DeserializeObject<List<DaojuItem>>(storeItemListText.text,jsonSerializerSetting);

		// Each item is initialized on its own frame.
		for (int i = 0; i < daojuItemList.Count; i++)
		{
			daojuItemList[i].Init();
			yield return null;
		}

		TextAsset beginnerGiftText = Resources.Load<TextAsset>("Data/BeginnerGift");
		beginnerGift = JsonConvert.DeserializeObject<BeginnerGift>(beginnerGiftText.text,jsonSerializerSetting);	

		yield return null;

		TextAsset stringFormatResourceText = Resources.Load<TextAsset>("Data/StringFormat");
		// The string format data is shared through GlobalRef rather than kept on this manager.
		GlobalRef.stringFormatResource = JsonConvert.DeserializeObject<StringFormatResource>(stringFormatResourceText.text,jsonSerializerSetting);

		// This relies on the yimao flag already loaded above in this method.
		if (!isYimaoGiftReceived)
		{
			TextAsset yimaoGiftText = Resources.Load<TextAsset>("Data/YimaoGift");
			yimaoGift = JsonConvert.DeserializeObject<BeginnerGift>(yimaoGiftText.text,jsonSerializerSetting);	

			yield return null;
		}

		// Runs last because it walks daojuItemList, which is only filled above.
		CheckDaojuUnlock();
		isReady = true;
	}


	public bool IsEnergyFull()
	{
		return Energy == EnergyMax;
	}

	/// <summary>
	/// Returns false and changes nothing at zero energy. Leaving a full bar restarts the clock; for
	/// example, max 5 and energy 5 sets the clock to now and energy to 4.
	/// </summary>
	public bool UseEnergy()
	{
		if (Energy > 0)
		{
			if (IsEnergyFull())
			{
				LastEnergyRecoverTime = TimeUtility.GetUnixTimeSeconds();
				PlayerPrefs.SetInt(LAST_ENERGY_RECOVER_TIME_KEY, LastEnergyRecoverTime);
			}
			Energy--;

			PlayerPrefs.SetInt(ENERGY_COUNT_KEY,Energy);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Adds one energy up to the cap and, unlike RecoverEnergy, leaves LastEnergyRecoverTime
	/// untouched.
	/// </summary>
	public void AddOneEnergy()
	{
		if (Energy >= EnergyMax)
		{
			return;
		}

		Energy++;
		PlayerPrefs.SetInt(ENERGY_COUNT_KEY,Energy);
	}

	/// <summary>
	/// Ignores a count of zero or less and does nothing when energy is already full. Otherwise it
	/// clamps to the cap; for example energy 3, max 5 and count 4 gives 7, then 5. It also restarts
	/// the clock.
	/// </summary>
	public void RecoverEnergy(int count)
	{
		if (count <= 0)
		{
			return;
		}

		if (Energy >= EnergyMax)
		{
			return;
		}

		Energy = Energy + count;

		if (Energy > EnergyMax)
		{
			Energy = EnergyMax;
		}

		PlayerPrefs.SetInt(ENERGY_COUNT_KEY,Energy);

		LastEnergyRecoverTime = TimeUtility.GetUnixTimeSeconds();
		PlayerPrefs.SetInt(LAST_ENERGY_RECOVER_TIME_KEY, LastEnergyRecoverTime);
	}

	/// <summary>
	/// Raises the cap by one step, refills energy to the new cap and restarts the clock.
	/// </summary>
	public void UpgradeMaxEnergy()
	{
		EnergyMax += GameConfig.EnergyUpgradeStep;
		Energy = EnergyMax;
		PlayerPrefs.SetInt(ENERGY_MAX_KEY,EnergyMax);
		PlayerPrefs.SetInt(ENERGY_COUNT_KEY,Energy);
		LastEnergyRecoverTime = TimeUtility.GetUnixTimeSeconds();
		PlayerPrefs.SetInt(LAST_ENERGY_RECOVER_TIME_KEY, LastEnergyRecoverTime);
	}

	/// <summary>
	/// Linear search that returns the first entry of the type, or null.
	/// </summary>
	public CoinItem GetCoinItem(CoinItemType type)
	{
		for (int i = 0; i < coinItemList.Count; i++)
		{
			if (coinItemList[i].type == type)
			{
				return coinItemList[i];
			}
		}
		return null;
	}

	public DaojuItem GetDaojuItemByType(ItemType type)
	{
		for (int i = 0; i < daojuItemList.Count; i++)
		{
			if (daojuItemList[i].type == type)
			{
				return daojuItemList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Coins are added, persisted and play a sound. UpgradeEnergy applies one upgrade whatever
	/// count is. Consumables go to the catalog item, and are silently skipped when it is not in the
	/// catalog.
	/// </summary>
	void AddItem(ItemType type, int count)
	{
		switch (type)
		{
			case ItemType.Coin:
				Coin += count;

				PlayerPrefs.SetInt(COIN_COUNT_KEY, Coin);

				MasterAudio.PlaySoundAndForget("BuyCoin");
				break;
			case ItemType.UpgradeEnergy:
				UpgradeMaxEnergy();
				break;
			case ItemType.AddFiveBubble:
			case ItemType.SuperAimer:
			case ItemType.RainbowBubble:
			case ItemType.GuanyinStone:
				DaojuItem item = GetDaojuItemByType(type);
				if (item != null)
				{
					item.Add(count);
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Grants every gift entry, then marks the gift as received; with no gift loaded, nothing is
	/// granted and the flag stays unchanged.
	/// </summary>
	void AddBeginnerGift()
	{
		if (beginnerGift != null)
		{
			for (int i = 0; i < beginnerGift.items.Count; i++)
			{
				BeginnerGift.GiftItem giftItem = beginnerGift.items[i];
				AddItem((ItemType)giftItem.id, giftItem.count);
			}

			isBeginnerGiftReceived = true;
		}
	}

	void AddYimaoGift()
	{
		if (yimaoGift != null)
		{
			for (int i = 0; i < yimaoGift.items.Count; i++)
			{
				BeginnerGift.GiftItem giftItem = yimaoGift.items[i];
				AddItem((ItemType)giftItem.id, giftItem.count);
			}
		}
	}

	/// <summary>
	/// Grants what a CoinItemType stands for: coin packs add the count from their catalog entry,
	/// and the two gift types hand out their gift items. Any other value does nothing.
	/// </summary>
	public void BuyStaffWithCurrency(CoinItemType type)
	{
		switch (type)
		{
			case CoinItemType.Coin_5000:
			case CoinItemType.Coin_3000:
			case CoinItemType.Coin_1500:
			case CoinItemType.Coin_700:
			case CoinItemType.Coin_200:
				CoinItem item = GetCoinItem(type);
				// The braceless if guards only the AddItem call below it.
				if (item != null)
				AddItem(ItemType.Coin, item.count);
				break;
			case CoinItemType.Coin_BeginnerGift:
				AddBeginnerGift();
				break;
			case CoinItemType.Coin_Yimao:
				AddYimaoGift();
				break;
		}
	}

	/// <summary>
	/// Returns true only when the spend succeeds. Coins need count &lt;= Coin, while consumables
	/// pass to DaojuItem.Use and log one use to analytics. Any other type returns false.
	/// </summary>
	public bool UseItem(ItemType type, int count)
	{
		switch (type)
		{
			case ItemType.Coin:
				Debug.Log("count:" + count);
				Debug.Log("Coin:" + Coin);
				if (count <= Coin)
				{
					Coin -= count;
					PlayerPrefs.SetInt(COIN_COUNT_KEY, Coin);
					return true;
				}
				break;
			case ItemType.AddFiveBubble:
			case ItemType.SuperAimer:
			case ItemType.RainbowBubble:
			case ItemType.GuanyinStone:
				DaojuItem item = GetDaojuItemByType(type);
				if (item != null)
				{
					if (item.Use(count))
					{
						TDGAItem.OnUse(item.name, 1);
						return true;
					}
				}
				break;
			default:
				break;
		}
		return false;
	}

	/// <summary>
	/// Charges the catalog price in coins, then grants one of the item. It returns false when the
	/// type is not in the catalog or coins fall short.
	/// </summary>
	public bool BuyDaoju(ItemType type)
	{
		switch (type)
		{
			case ItemType.UpgradeEnergy:
			case ItemType.AddFiveBubble:
			case ItemType.SuperAimer:
			case ItemType.RainbowBubble:
			case ItemType.GuanyinStone:
			case ItemType.RedLanternFiller:
			case ItemType.GreenLanternFiller:
			case ItemType.YellowLanternFiller:
			case ItemType.BlueLanternFiller:
				DaojuItem item = GetDaojuItemByType(type);
				if (item != null)
				{
					// Coins are taken before the grant; when UseItem fails, Coin is left as it
					// was.
					if (UseItem(ItemType.Coin, item.price))
					{
						AddItem(item.type, 1);
						Singleton<AlertManager>.Instance().AlertText(AlertManager.PURCHASE_SUCCESS);
						TDGAItem.OnPurchase(item.name, 1, item.price);
						return true;
					}
					else
					{
					return false;
					}
				}
				break;

			// BuyThreeStar has no catalog entry; it charges a fixed 300 coins and returns whether
			// that worked.
			case ItemType.BuyThreeStar:
				TDGAItem.OnPurchase("BuyThreeStar", 1, 300);
				return UseItem(ItemType.Coin, 300);
		}

		return false;
	}

	/// <summary>
	/// Skips items with unlockLevel 0 or already unlocked, and unlocks the rest once the current
	/// level number reaches unlockLevel.
	/// </summary>
	public void CheckDaojuUnlock()
	{
		for (int i = 0; i < daojuItemList.Count; i++)
		{
			DaojuItem item = daojuItemList[i];
			if (item != null)
			{
				if (item.unlockLevel == 0 || item.isUnlocked)
				{
					continue;
				}
				// One-based level number; for example big 2, small 3 gives 13.
				int levelIndex = (GlobalRef.BigLevelToLoad - 1)*10 + GlobalRef.SmallLevelToLoad;
				if (levelIndex >= item.unlockLevel)
				{
					item.UnLoock();
				}
			}
		}
	}

	/// <summary>
	/// Types without a counter return 20, which BuyPreferentialItem treats as the cap already
	/// reached.
	/// </summary>
	int GetPreferentialCount(ItemType type)
	{
		switch (type)
		{
			case ItemType.AddFiveBubble:
				return preferentialAddFiveBubbleCount;
			case ItemType.SuperAimer:
				return preferentialAimerCount;
			case ItemType.RainbowBubble:
				return preferentialRainbowCount;
			case ItemType.GuanyinStone:
				return preferentialGuanyinstoneCount;
			default:
				return 20;
		}
	}

	void AddPreferentialCount(ItemType type)
	{
		switch (type)
		{
			case ItemType.AddFiveBubble:
				preferentialAddFiveBubbleCount++;
				PlayerPrefs.SetInt(PREFERENTIAL_ADDFIVEBUBBLE_COUNT_KEY, preferentialAddFiveBubbleCount);
				break;
			case ItemType.SuperAimer:
				preferentialAimerCount++;
				PlayerPrefs.SetInt(PREFERENTIAL_AIMER_COUNT_KEY, preferentialAimerCount);
				break;
			case ItemType.RainbowBubble:
				preferentialRainbowCount++;
				PlayerPrefs.SetInt(PREFERENTIAL_RAINBOW_COUNT_KEY, preferentialRainbowCount);
				break;
			case ItemType.GuanyinStone:
				preferentialGuanyinstoneCount++;
				PlayerPrefs.SetInt(PREFERENTIAL_GUANYINSTONE_COUNT_KEY, preferentialGuanyinstoneCount);
				break;
		}
	}

	/// <summary>
	/// Resets all four counters and stores today's day whenever the stored day of the month differs
	/// from today's.
	/// </summary>
	public void ResetPreferentialItemCount()
	{
        if (preferentialResetDay != System.DateTime.Now.Day)
        {
            preferentialAddFiveBubbleCount = 0;
            PlayerPrefs.SetInt(PREFERENTIAL_ADDFIVEBUBBLE_COUNT_KEY, 0);
            preferentialAimerCount = 0;
            PlayerPrefs.SetInt(PREFERENTIAL_AIMER_COUNT_KEY, 0);
            preferentialRainbowCount = 0;
            PlayerPrefs.SetInt(PREFERENTIAL_RAINBOW_COUNT_KEY, 0);
            preferentialGuanyinstoneCount = 0;
            PlayerPrefs.SetInt(PREFERENTIAL_GUANYINSTONE_COUNT_KEY, 0);

            preferentialResetDay = System.DateTime.Now.Day;
            PlayerPrefs.SetInt(PREFERENTIAL_RESET_DAY_KEY, preferentialResetDay);
        }
	}

	/// <summary>
	/// The cap is checked before any coins are taken. The price is halved with integer division, so
	/// a price of 45 costs 22.
	/// </summary>
	public void BuyPreferentialItem(ItemType type)
	{
		switch (type)
		{
			case ItemType.AddFiveBubble:
			case ItemType.SuperAimer:
			case ItemType.RainbowBubble:
			case ItemType.GuanyinStone:
				DaojuItem item = GetDaojuItemByType(type);
				if (item != null)
				{
					if (GetPreferentialCount(type) >= 20)
					{
						Singleton<CommonWindowManager>.Instance().OpenWindow("PreferentialReachUpper");
					}
					else if (UseItem(ItemType.Coin, item.price/2))
					{
						AddItem(item.type, 1);
						AddPreferentialCount(type);
						Singleton<AlertManager>.Instance().AlertText(AlertManager.PURCHASE_SUCCESS);
						TDGAItem.OnPurchase(item.name + "Preferential", 1, item.price);
					}
					else
					{
						Singleton<AlertManager>.Instance().OpenInsufficientCoinWindow();
					}
				}
				break;
		}
	}

	/// <summary>
	/// Stars needed to open a big level; big level 1 needs 0, and each later level needs
	/// StarNeededEveryBigLevel more.
	/// </summary>
	public int GetUnlockStarCountOfBigLevle(int bigLevel)
	{
		if (bigLevel > 10)
		{
			return 1000;//Unachievable
		}
		return (bigLevel - 1) * GameConfig.StarNeededEveryBigLevel;
	}

	bool CanNextBigLevelUnlock(int nextBigLevel)
	{
		if (GetCurStarCount() >= GetUnlockStarCountOfBigLevle(nextBigLevel))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Adds the stars of the unlocked levels from the start of the list, stopping at the first
	/// locked one.
	/// </summary>
	public int GetCurStarCount()
	{
		int starCount = 0;
		for (int i = 0; i < levelInfoList.Count; i++)
		{
			LevelInfo levelInfo = levelInfoList[i];
			if (levelInfo.IsUnlocked())
			{
				starCount += levelInfo.scoreStar;
			}
			else
			{
				break;
			}
		}
		return starCount;
	}

	/// <summary>
	/// Same unlocked run as GetCurStarCount, counting 3 for each level.
	/// </summary>
	public int GetCurMaxStarCount()
	{
		int starCount = 0;
		for (int i = 0; i < levelInfoList.Count; i++)
		{
			LevelInfo levelInfo = levelInfoList[i];
			if (levelInfo.IsUnlocked())
			{
				starCount += 3;
			}
			else
			{
				break;
			}
		}
		return starCount;
	}

	public void UpdateCurLevelInfo(int score, int scoreStar)
	{
		// GlobalRef ids are one-based, so both are reduced by one here.
		LevelInfo curInfo = levelInfoList[(GlobalRef.BigLevelToLoad - 1) * 10 + (GlobalRef.SmallLevelToLoad - 1)];
		curInfo.UpdateHighScore(score);
		curInfo.UpdateScoreStar(scoreStar);
	}

	public bool IsCurLevelNewHighScore(int score)
	{
		LevelInfo curInfo = levelInfoList[(GlobalRef.BigLevelToLoad - 1) * 10 + (GlobalRef.SmallLevelToLoad - 1)];
		if (score > curInfo.highScore)
		{
			return true;
		}
		return false;
	}

	public int GetCurLevelHighScore()
	{
		LevelInfo curInfo = levelInfoList[(GlobalRef.BigLevelToLoad - 1) * 10 + (GlobalRef.SmallLevelToLoad - 1)];
		if (curInfo != null)
		{
			return curInfo.highScore;
		}
		return 0;
	}

	/// <summary>
	/// Returns null outside 0..MaxLevel-1. Small level 11 maps to the next big level's first level:
	/// big 2, small 11 gives index 20, which is level 3-1.
	/// </summary>
	public LevelInfo GetLevelInfo(int bigLevel, int smallLevel)
	{
		int index = (bigLevel - 1) * 10 + (smallLevel - 1);
		if (index >= 0 && index < GameConfig.MaxLevel)
		{
			return levelInfoList[index];
		}
		return null;
	}

	/// <summary>
	/// Unlocks the level after the current one and sets GlobalRef's map flags to say whether a new
	/// small or big level opened.
	/// </summary>
	public void UnlockNextLevel()
	{
		int bigLevel = GlobalRef.BigLevelToLoad;
		int smallLevel = GlobalRef.SmallLevelToLoad;
		// Passing smallLevel + 1 lets small level 10 reach the first level of the next big level,
		// as GetLevelInfo allows.
		LevelInfo levelInfo = GetLevelInfo(bigLevel, smallLevel+1);
		if (levelInfo != null)
		{
			if (smallLevel != 10)
			{
				if (!levelInfo.IsUnlocked())
				{
					levelInfo.Unlock();
					GlobalRef.MapNewBigLevelUnlocked = false;
					GlobalRef.MapNewSmallLevelUnlocked = true;
				}
				else
				{
					GlobalRef.MapNewBigLevelUnlocked = false;
					GlobalRef.MapNewSmallLevelUnlocked = false;
				}
			}
			else
			{
				// Crossing into a new big level also needs enough stars; bigLevelId here is
				// already the next big level.
				if (!levelInfo.IsUnlocked() && CanNextBigLevelUnlock(levelInfo.bigLevelId))
				{
					levelInfo.Unlock();
					GlobalRef.MapNewBigLevelUnlocked = true;
					GlobalRef.MapNewSmallLevelUnlocked = true;
				}
				else
				{
					GlobalRef.MapNewBigLevelUnlocked = false;
					GlobalRef.MapNewSmallLevelUnlocked = false;
				}
			}
		}

		// When nothing new opened, this finds the last level of the unlocked run and checks again
		// whether stars now allow the next big level.
		if ((!GlobalRef.MapNewSmallLevelUnlocked) && (!GlobalRef.MapNewBigLevelUnlocked))
		{
			int curBigLevelId = 0;
			int curSmallLevelId = 0;
			for (int i = 0; i < levelInfoList.Count; i++)
			{
				LevelInfo curLevelInfo = levelInfoList[i];
				if (curLevelInfo.IsUnlocked())
				{
					curBigLevelId = curLevelInfo.bigLevelId;
					curSmallLevelId = curLevelInfo.smallLevelId;
				}
				else
				{
					break;
				}
			}

			//if this small level at 10, we need check whether next big level unlocked
			if (curSmallLevelId == 10)
			{
				if (GetCurStarCount() >= GetUnlockStarCountOfBigLevle(curBigLevelId + 1))
				{
					// curSmallLevelId + 1 is 11 here, which GetLevelInfo maps to the first level
					// of the next big level.
					LevelInfo notUnlockedLevelInfo = GetLevelInfo(curBigLevelId, curSmallLevelId + 1);
					if (notUnlockedLevelInfo != null)
					{
						notUnlockedLevelInfo.Unlock();
						GlobalRef.MapNewBigLevelUnlocked = true;
						GlobalRef.MapNewSmallLevelUnlocked = true;
					}
				}
			}
		}
	}
}
