/*
 * Drives the home screen's top bar: the coin, energy and star labels, the beginner gift button and
 * the buttons that open stores and settings. Start fills every label once. While energy is below
 * full, Update turns elapsed time into recovered energy through PlayerDataManager and shows a
 * countdown to the next point. Every window-opening button does nothing until MapManager reports
 * isReady, so no window opens during the map's intro.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeUIManager : Singleton<HomeUIManager>
{
    public GameObject energyFullDisplayGo;
    public Text energyNotFullDisplayText;

    public Text energyCountLabel;
    public Text coinCountLabel;
    public Text starCountLabel;

    public GameObject beginnerGiftBtnGo;


    private PlayerDataManager playerDataManager_;

    // Use this for initialization
    void Start()
    {
        playerDataManager_ = Singleton<PlayerDataManager>.Instance();

        UpdateCoinCount();
        UpdateEnergyInfo();
        starCountLabel.text = string.Format("{0}/{1}", playerDataManager_.GetCurStarCount(), 300);
        UpdateBeginnerGiftBtnStatus();
    }

	// Update is called once per frame
	void Update ()
	{
		if (playerDataManager_.IsEnergyFull() == false)
		{
			var curTime = TimeUtility.GetUnixTimeSeconds();
			var deltaSecond = curTime - playerDataManager_.LastEnergyRecoverTime;
			// Integer division counts whole periods only: with a 300 s period, 650 s elapsed gives
			// 2 and 299 s gives 0.
			var recoverCount = deltaSecond / GameConfig.EnergyRecoverTime;

			playerDataManager_.RecoverEnergy(recoverCount);

			// When recovery fills energy, the full marker replaces the countdown; the not-full
			// branch leaves their visibility as UpdateEnergyInfo set it.
			if (playerDataManager_.IsEnergyFull())
			{
				energyFullDisplayGo.SetActive(true);
				energyNotFullDisplayText.gameObject.SetActive(false);
			}
			else
			{
				// The countdown runs from LastEnergyRecoverTime, which RecoverEnergy may have moved
				// forward. At 170 s elapsed the label reads 2:10.
				energyNotFullDisplayText.text = ConvertDeltaSecondsToString(GameConfig.EnergyRecoverTime - (curTime - playerDataManager_.LastEnergyRecoverTime));
			}

			energyCountLabel.text = playerDataManager_.Energy.ToString();
		}
	}

	/// <summary>
	/// Formats seconds as minutes:seconds and pads only the seconds: 65 gives 1:05 and 605 gives
	/// 10:05.
	/// </summary>
	private string ConvertDeltaSecondsToString(int deltaSecond) {
		int minute = deltaSecond / 60;
		int second = deltaSecond % 60;

		string secondStr;
		if (second >= 10)
		{
			secondStr = second.ToString();
		}
		else
		{
			secondStr = "0" + second;
		}

		return string.Format("{0}:{1}", minute, secondStr);
	}

    public void UpdateCoinCount()
    {
        coinCountLabel.text = playerDataManager_.Coin.ToString();
    }

    public void UpdateEnergyInfo()
    {
        // Switches between the full marker and the countdown text; Update writes the countdown's
        // value.
        if (playerDataManager_.IsEnergyFull())
        {
            energyFullDisplayGo.SetActive(true);
            energyNotFullDisplayText.gameObject.SetActive(false);
        }
        else
        {
            energyFullDisplayGo.SetActive(false);
            energyNotFullDisplayText.gameObject.SetActive(true);
        }
        energyCountLabel.text = playerDataManager_.Energy.ToString();
    }

    public void UpdateBeginnerGiftBtnStatus()
    {
        if (beginnerGiftBtnGo != null)
        {
            // The gift button shows only while the beginner gift has not been received.
            beginnerGiftBtnGo.SetActive(playerDataManager_.isBeginnerGiftReceived ? false : true);
        }
    }

    // 加体力按钮点击
    public void OnEnergyButtonClick() {
		// Ignored until the map has finished its intro and set isReady.
		if (Singleton<MapManager>.Instance().isReady == false)
		{
			return;
		}

        Singleton<AlertManager>.Instance().OpenBuyEnergyWindow();
    }

    // 加金币按钮点击
    public void OnCoinButtonClick() {
		if (Singleton<MapManager>.Instance().isReady == false)
		{
			return;
		}

        Singleton<AlertManager>.Instance().OpenCoinStoreWindow();
    }

    // 道具按钮点击
    public void OnDaojuStoreButtonClick()
    {
		if (Singleton<MapManager>.Instance().isReady == false)
		{
			return;
		}

        // Windows are opened by name, which must match a window registered with
        // CommonWindowManager.
        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            Singleton<CommonWindowManager>.Instance().OpenWindow("DaojuStore");
        }
    }

    public void OnBeginnerGiftButtonClick()
    {
		if (Singleton<MapManager>.Instance().isReady == false)
		{
			return;
		}

        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            Singleton<CommonWindowManager>.Instance().OpenWindow("BeginnerGift");
        }
    }

    public void OnPreferentialStoreButtonClick()
    {
		if (Singleton<MapManager>.Instance().isReady == false)
		{
			return;
		}

        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            Singleton<CommonWindowManager>.Instance().OpenWindow("PreferentialStore");
        }
    }

    // 设置按钮点击
    public void OnSetttingButtonClick()
    {
		if (Singleton<MapManager>.Instance().isReady == false)
		{
			return;
		}

        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            Singleton<CommonWindowManager>.Instance().OpenWindow("Setting");
        }
    }
}
