/*
 * Runs loading, the start screen, the home map and its stores through the Play helper.
 * Play.NewSave builds a save from key=value pairs; Play.Start stops at the start screen, while
 * Play.Home goes on to the map. Play.Run's commands click, call methods, press keys and wait, and
 * show returns the scene, the open windows and label text. Checks read PlayerDataManager,
 * PlayerPrefs, MasterAudio and the calls AndroidJavaObject records for billing. With
 * AndroidJavaObject.paid set, a payment is reported done; without it the pay calls are made but
 * nothing is granted.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Loading, the start screen, the home map and its stores, through host/'s commands.
/// </summary>
public class HomeSceneTests
{
    static PlayerDataManager Data { get { return PlayerDataManager.Instance(); } }

    [Fact]
    public void Launch_LoadsTheSaveAndDataFilesThenShowsTheStartScreen()
    {
        // The save's 120 coins show, and the data files fill the item lists and gift contents
        // checked below.
        Play.Start(Play.NewSave("coin_count=120"));
        string show = Play.Run("show");
        Assert.StartsWith("scene Home", show);
        Assert.Contains("Home/StartCanvas/StartButton: Start", show);
        Assert.Contains("Home/HomeCanvas/CoinCount: 120", show);
        Assert.Equal(9, Data.daojuItemList.Count);
        Assert.Equal(5, Data.coinItemList.Count);
        Assert.Equal("Level {0}", GlobalRef.stringFormatResource.playLevelTitle);
        Assert.Equal(5, Data.beginnerGift.items.Count);
        Assert.Equal(100, Data.yimaoGift.items[0].count);
    }

    [Fact]
    public void StartScreen_OpensTheMapOffersTheYimaoGiftAndEscapeStepsBackToTheExitDialog()
    {
        Play.Home();
        string show = Play.Run("show");
        Assert.DoesNotContain("StartButton", show);
        // Closing the Yimao offer marks it received, so it is not offered again.
        Assert.Contains("YimaoGiftPanel/Title: Yimao Gift", show);
        Play.Run("click YimaoGiftPanel/CloseButton", "wait 0.3");
        Assert.True(Data.isYimaoGiftReceived);
        Assert.DoesNotContain("Yimao", Play.Run("show"));

        // Escape steps back one stage each time: it closes settings and stays on the map, then
        // returns to the start screen, then asks to exit.
        Play.Run("call HomeUIManager.OnSetttingButtonClick", "wait 0.3", "key Escape", "wait 0.3");
        show = Play.Run("show");
        Assert.Contains("windows \n", show);
        Assert.DoesNotContain("StartButton", show);
        Play.Run("key Escape");
        Assert.Contains("StartButton: Start", Play.Run("show"));
        Play.Run("key Escape");
        Assert.Contains("ExitGame/Title: Exit the game?", Play.Run("show"));
        Play.Run("call StartSceneManager.ExitGame");
        Assert.True(GameHost.quit);

        // Launched with a null save and "CU" as second argument, the map offers no Yimao gift.
        Play.Home(null, "CU");
        Assert.DoesNotContain("Yimao", Play.Run("show"));
    }

    [Fact]
    public void HomeBar_ShowsCoinsEnergyWithItsRefillCountdownStarsAndTheGiftButton()
    {
        // 310 s since the last refill brings one unit back, 2 to 3; the pattern accepts 5:00 or
        // 4:50 to 4:59.
        int lastRecover = TimeUtility.GetUnixTimeSeconds() - 310;
        Play.Home(Play.NewSave("coin_count=350", "energy_count=2", "lastEnergyRecover_time=" + lastRecover, "level_scorestar_1_1=2"));
        string show = Play.Run("show");
        Assert.Contains("HomeCanvas/CoinCount: 350", show);
        Assert.Contains("HomeCanvas/EnergyCount: 3", show);
        Assert.Matches(@"HomeCanvas/EnergyCountDown: (5:00|4:5\d)", show);
        Assert.DoesNotContain("EnergyFull", show);
        Assert.Contains("HomeCanvas/StarCount: 2/300", show);
        Assert.NotNull(GameObject.Find("BeginnerGiftButton"));

        // Default energy is full, so no countdown; a bought beginner gift removes its button.
        Play.Home(Play.NewSave("isBeginnerGiftBought=1"));
        show = Play.Run("show");
        Assert.Contains("HomeCanvas/EnergyFull: Full", show);
        Assert.DoesNotContain("EnergyCountDown", show);
        Assert.Null(GameObject.Find("BeginnerGiftButton"));
    }

    [Fact]
    public void Map_ShowsUnlockedLevelsWithStarsAndLocksAndALevelButtonOpensThePlayPanel()
    {
        // Levels up to 1-3 are open: level 4 shows no number, stars match the save, and the avatar
        // stands on the highlighted level 3.
        Play.Home(Play.NewSave(Play.Unlocked(1, 3).Concat(new[] { "level_scorestar_1_1=3", "level_scorestar_1_2=1" }).ToArray()));
        string show = Play.Run("show");
        Assert.Contains("Chapter1/Level3/LevelButton/LevelLabel: 3", show);
        Assert.Contains("Chapter1/Level4/LevelButton/LevelLabel: \n", show);
        Assert.Contains("Chapter1/Level1/LevelButton/Star3: *", show);
        Assert.Contains("Chapter1/Level2/LevelButton/Star1: *", show);
        Assert.DoesNotContain("Chapter1/Level2/LevelButton/Star2", show);
        Assert.Contains("Chapter2/Lock/UnlockStarCountLabel: 27 stars", show);
        Transform level3 = GameObject.Find("Chapter1").transform.Find("Level3");
        Assert.Equal(level3.position, GameObject.Find("Avatar").transform.position);
        Assert.NotNull(level3.Find("LevelButton/LevelHighlight"));

        // A locked level opens no window; an open one brings up its PlayLevel panel.
        Play.Run("click Chapter1/Level4/LevelButton");
        Assert.Contains("windows \n", Play.Run("show"));
        Play.Run("click Chapter1/Level2/LevelButton");
        Assert.Contains("Windows/PlayLevel/Title: Level 2", Play.Run("show"));
    }

    [Fact]
    public void Map_AfterAWinPlaysTheUnlockAndOpensTheNextLevelOnRequest()
    {
        // Winning 1-10 with 1-1 to 1-9 at three stars unlocks chapter 2, which plays its unlock
        // with level 1 hidden, then drops the lock, labels that level 11 and moves the avatar
        // there.
        Play.Level(1, 10, Enumerable.Range(1, 9).Select(small => "level_scorestar_1_" + small + "=3").ToArray());
        Play.Run("key W", "wait 0.5", "call GameManager.OnNextLevel", "wait 0.5");
        Assert.True(Data.GetLevelInfo(2, 1).IsUnlocked());
        Transform chapter2 = GameObject.Find("Chapter2").transform;
        Assert.True(chapter2.GetComponent<BigLevelGroup>().isInUnlocking);
        Assert.False(chapter2.Find("Level1").gameObject.activeSelf);
        Play.Run("wait 5");
        Assert.False(chapter2.Find("Lock").gameObject.activeSelf);
        Assert.Contains("Chapter2/Level1/LevelButton/LevelLabel: 11", Play.Run("show"));
        Assert.Equal(chapter2.Find("Level1").position, GameObject.Find("Avatar").transform.position);

        // Within chapter 1, OnNextLevel opens the next level's play panel.
        Play.Level(1, 1);
        Play.Run("key W", "wait 0.5", "call GameManager.OnNextLevel", "wait 2.5");
        Assert.Contains("Windows/PlayLevel/Title: Level 2", Play.Run("show"));
    }

    [Fact]
    public void PlayPanel_ShowsBoosterSlotsBuysOneAndPlaySpendsEnergyOrAsksForIt()
    {
        // A click on an unlocked slot buys one for 60 (100 to 40, count 2 to 3); the super aimer
        // opens at level 8, so its slot refuses.
        Play.Home(Play.NewSave("coin_count=100", "energy_count=1", "addFiveBubble_unlock=1", "addFiveBubble_count=2"));
        Play.Run("click Chapter1/Level1/LevelButton", "wait 0.1");
        string show = Play.Run("show");
        Assert.Contains("PlayLevel/AddFiveBubble/CountLabel: 2", show);
        Assert.Contains("PlayLevel/SuperAimer/UnlockLabel: Level 8", show);
        Play.Run("click PlayLevel/AddFiveBubble");
        Assert.Equal(40, Data.Coin);
        Assert.Contains("PlayLevel/AddFiveBubble/CountLabel: 3", Play.Run("show"));
        Assert.Equal("refused", Play.Run("click PlayLevel/SuperAimer"));

        // Play spends the only energy; with none left, a second Play stays home and the second
        // line of show names BuyEnergy.
        Play.Run("click PlayLevel/PlayButton", "wait 1");
        Assert.Equal(0, Data.Energy);
        Assert.StartsWith("scene Game", Play.Run("show"));
        Play.Run("call GameManager.OnMap", "wait 1", "click Chapter1/Level1/LevelButton", "click PlayLevel/PlayButton", "wait 0.5");
        show = Play.Run("show");
        Assert.StartsWith("scene Home", show);
        Assert.Contains("BuyEnergy", show.Split('\n')[1]);
    }

    [Fact]
    public void BoosterStore_BuysWithCoinsOrSendsToTheInsufficientCoinWindowThenTheCoinStore()
    {
        Play.Home(Play.NewSave("coin_count=100"));
        Play.Run("call HomeUIManager.OnDaojuStoreButtonClick", "wait 0.1");
        // 60 of 100 coins buy a booster and the home bar updates at once.
        Assert.Contains("DaojuStore/AddFiveBubble/PriceBg/CoinIcon/PriceLabel: 60", Play.Run("show"));
        Play.Run("click DaojuStore/AddFiveBubble");
        Assert.Equal(40, Data.Coin);
        Assert.Equal(1, Data.GetDaojuItemByType(ItemType.AddFiveBubble).count);
        Assert.Contains("HomeCanvas/CoinCount: 40", Play.Run("show"));

        // With 40 left the buy fails and charges nothing; closing InSufficientCoin leads to the
        // coin store, and closing that returns to the booster store.
        Play.Run("click DaojuStore/AddFiveBubble", "wait 0.3");
        Assert.Contains("windows InSufficientCoin\n", Play.Run("show"));
        Assert.Equal(40, Data.Coin);
        Play.Run("call AlertManager.CloseInsufficientCoinWindow", "wait 0.3");
        Assert.Contains("windows CoinStore\n", Play.Run("show"));
        Play.Run("click CoinStore/CloseButton", "wait 0.3");
        Assert.Contains("windows DaojuStore\n", Play.Run("show"));
    }

    [Fact]
    public void BuyEnergy_UpgradesTheCapByThreeAndRefillsForCoins()
    {
        Play.Home(Play.NewSave("coin_count=250", "energy_count=1"));
        // 200 of 250 coins raise the cap to 8 and fill energy to it; with 50 left a second
        // purchase fails and the cap stays.
        Play.Run("call HomeUIManager.OnEnergyButtonClick", "call AlertManager.PurchaseEnergy", "wait 0.3");
        Assert.Equal(8, Data.EnergyMax);
        Assert.Equal(8, Data.Energy);
        Assert.Equal(50, Data.Coin);
        string show = Play.Run("show");
        Assert.Contains("HomeCanvas/EnergyCount: 8", show);
        Assert.Contains("HomeCanvas/EnergyFull: Full", show);
        Assert.Contains("AlertText: " + AlertManager.PURCHASE_SUCCESS, show);

        Play.Run("call AlertManager.PurchaseEnergy", "wait 0.3");
        Assert.Contains("windows InSufficientCoin\n", Play.Run("show"));
        Assert.Equal(8, Data.EnergyMax);
    }

    [Fact]
    public void CoinStoreAndGifts_GoToBillingWithTheCarriersPayCodeAndGrantNothingUnpaid()
    {
        Play.Home();
        // Unpaid purchases only reach the billing calls: coins stay 0 and the beginner gift
        // unreceived, yet the Yimao gift counts as received.
        Play.Run("click YimaoGiftPanel/BuyButton", "call HomeUIManager.OnCoinButtonClick", "wait 0.1", "click CoinStore/Coin_700", "call DaojuStoreUIManager.OnPurchaseGiftClick");
        var mm = new GameObject("MMSDKManager").AddComponent<MMSDKManager>();
        var cu = new GameObject("ChinaUnionSDKManager").AddComponent<ChinaUnionSDKManager>();
        // SDK managers added after launch are initialized within 0.1 s and take orders by item
        // name.
        Play.Run("wait 0.1", "call MMSDKManager.Order Coin_200", "call ChinaUnionSDKManager.Order Coin_BeginnerGift", "wait 0.1");
        Assert.Contains("pay 30000887725906", AndroidJavaObject.calls);
        Assert.Contains("pay 30000887725902", AndroidJavaObject.calls);
        Assert.Contains("pay 30000887725907", AndroidJavaObject.calls);
        Assert.Contains("billingMMPay 30000887725901 1", AndroidJavaObject.calls);
        Assert.Contains("pay 002", AndroidJavaObject.calls);
        Assert.Equal(0, Data.Coin);
        Assert.False(Data.isBeginnerGiftReceived);
        Assert.True(Data.isYimaoGiftReceived);
        Assert.True(mm.isInitialized && cu.isInitialized);
    }

    [Fact]
    public void CoinStoreAndGifts_AReportedPaymentGrantsTheCoinsOrTheGiftsItems()
    {
        Play.Home();
        AndroidJavaObject.paid = true;
        Play.Run("click YimaoGiftPanel/BuyButton", "call HomeUIManager.OnCoinButtonClick", "wait 0.1", "click CoinStore/Coin_700");
        // 100 coins from the Yimao gift plus 700 give 800 and one AddFiveBubble; the beginner gift
        // adds 700 coins and three Guanyin stones, 1500.
        Assert.Equal(800, Data.Coin);
        Assert.Equal(1, Data.GetDaojuItemByType(ItemType.AddFiveBubble).count);
        Assert.Contains("HomeCanvas/CoinCount: 800", Play.Run("show"));
        Play.Run("call DaojuStoreUIManager.OnPurchaseGiftClick", "wait 0.1");
        Assert.Equal(1500, Data.Coin);
        Assert.Equal(3, Data.GetDaojuItemByType(ItemType.GuanyinStone).count);
        Assert.True(Data.isBeginnerGiftReceived);
        Assert.Null(GameObject.Find("BeginnerGiftButton"));

        new GameObject("MMSDKManager").AddComponent<MMSDKManager>();
        Play.Run("wait 0.1", "call MMSDKManager.Order Coin_200");
        // Once paid, each SDK order grants its coins: 1700, then 4700.
        Assert.Equal(1700, Data.Coin);
        new GameObject("ChinaUnionSDKManager").AddComponent<ChinaUnionSDKManager>();
        Play.Run("wait 0.1", "call ChinaUnionSDKManager.Order Coin_3000");
        Assert.Equal(4700, Data.Coin);
    }

    [Fact]
    public void PreferentialStore_SellsAtHalfPriceTwentyADayAndCountsDown()
    {
        // A day from 1 to 28 never equal to today: Day + 1 up to 27, while 28 to 31 give 1 to 4.
        int otherDay = DateTime.Now.Day % 28 + 1;
        Play.Home(Play.NewSave("coin_count=100", "preferential_addfivebubble_count=20", "preferential_reset_day=" + otherDay));
        // The store button and countdown follow IsPreferentialTime.
        Assert.Equal(TimeUtility.IsPreferentialTime(), GameObject.Find("PreferentialStoreButton") != null);
        Play.Run("call HomeUIManager.OnPreferentialStoreButtonClick", "wait 0.1");
        string show = Play.Run("show");
        Assert.Contains("PreferentialStore/SuperAimer/OriginPriceLabel: 80", show);
        Assert.Contains("PreferentialStore/SuperAimer/CurPriceLabel: 40", show);
        Assert.Matches(TimeUtility.IsPreferentialTime() ? @"CountDown: Ends in \d+:\d\d" : "(?m)CountDown: Ends in 0:0$", show);

        // Half price, 40, leaves 60 coins; the saved 20 five-bubble sales already reach the daily
        // cap, so that buy opens PreferentialReachUpper and charges nothing.
        Play.Run("click PreferentialStore/SuperAimer/BuyBtn");
        Assert.Equal(60, Data.Coin);
        Assert.Equal(1, Data.GetDaojuItemByType(ItemType.SuperAimer).count);
        Assert.Equal(1, Data.preferentialAimerCount);
        Play.Run("click PreferentialStore/AddFiveBubble/BuyBtn", "wait 0.3");
        Assert.Contains("windows PreferentialStore PreferentialReachUpper", Play.Run("show"));
        Assert.Equal(60, Data.Coin);

        // Resetting zeroes the counts and stores today's day.
        Data.ResetPreferentialItemCount();
        Assert.Equal(0, Data.preferentialAddFiveBubbleCount);
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt(PlayerDataManager.PREFERENTIAL_RESET_DAY_KEY));
    }

    [Fact]
    public void Settings_MusicAndSoundTogglesAreSavedAndMuteTheAudio()
    {
        string save = Play.NewSave();
        Play.Home(save);
        // Both toggles off mute playlists and mixer and store 0; relaunching with the same save
        // keeps both muted, and music on unmutes and stores 1.
        Play.Run("call HomeUIManager.OnSetttingButtonClick", "wait 0.1", "toggle Setting/Audio/MusicToggle off", "toggle Setting/Audio/SoundToggle off");
        Assert.True(MasterAudio.playlistsMuted);
        Assert.True(MasterAudio.MixerMuted);
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerDataManager.MUSIC_KEY));

        Play.Home(save);
        Assert.True(MasterAudio.playlistsMuted);
        Assert.True(MasterAudio.MixerMuted);
        Play.Run("call HomeUIManager.OnSetttingButtonClick", "wait 0.1", "toggle Setting/Audio/MusicToggle on");
        Assert.False(MasterAudio.playlistsMuted);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerDataManager.MUSIC_KEY));
    }
}
