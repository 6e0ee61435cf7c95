/*
 * Bridges in-game purchases to a native SMS payment layer on Android through the current Unity
 * activity. Start asks the activity for the SMS type and looks up the matching pay info. Only if
 * that info exists does it call initPay; native code then reports back through OnInitFinish and
 * OnPaySuccess. Pay turns a CoinItemType into a pay code and hands it to native code. OnPaySuccess
 * maps the code back, grants the item through PlayerDataManager, refreshes the Home UI and reports
 * the charge to TalkingData. The pending beginner-gift flag is the only state carried from a Pay
 * call to its success callback.
 */
using UnityEngine;

public class SMSPayManager : Singleton<SMSPayManager>
{
    /// <summary>
    /// Set only by OnInitFinish, from the result code that native code sends back after initPay.
    /// </summary>
    public bool isInitialized { get; private set; }
    private SMSType smsType_;
    /// <summary>
    /// Stays null when SMSPayInfo has nothing for the reported type, and Init is then never called.
    /// </summary>
    private SMSPayInfo smsPayInfo_;

    /// <summary>
    /// Raised by Pay for the beginner gift and cleared once OnPaySuccess grants it.
    /// </summary>
    private bool isPhurchasingBigGift_;

    public bool needYimaoGift
    {
        get
        {
            return smsType_ == SMSType.CM;
        }
    }

    void Awake()
    {
        // Gives the type a defined value, so needYimaoGift can answer before Start has queried
        // native code.
        smsType_ = SMSType.NONE;
    }

    void Start()
    {
        DontDestroyOnLoad(this);

        Singleton<SMSPayManager>.Instance();

        isInitialized = false;
        isPhurchasingBigGift_ = false;

        smsType_ = GetSMSType();
        smsPayInfo_ = SMSPayInfo.GetPayInfo(smsType_);
        if (smsPayInfo_ != null)
        {
            Init();
        }
    }

    private SMSType GetSMSType()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The native int is cast straight to SMSType, so the values native code returns must
            // line up with the enum's.
            int smsType = jo.Call<int>("getSMSType");
            return (SMSType)smsType;
        }
    }

    public void Init()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // Passes this GameObject's name along with the app id and key. The callbacks below
            // each take one string, which is the shape of a native-to-Unity message sent to a
            // named object.
            jo.Call("initPay", smsPayInfo_.appId, smsPayInfo_.appKey, name);
        }
    }

    public void Pay(CoinItemType coinType)
    {
        // A null pay code means this coin type has no SMS price, and the call then does nothing.
        string payCode = smsPayInfo_.GetPayCodeByCoinType(coinType);
        if (payCode != null)
        {
            if (coinType == CoinItemType.Coin_BeginnerGift)
            {
                isPhurchasingBigGift_ = true;
            }

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("pay", payCode);
            }
        }
    }

    public void ClearCache()
    {
        // Only the CM type gets the native cache-clearing call.
        if (smsType_ == SMSType.CM)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("clearCache");
            }
        }
    }

    #region Call from native code on Android

    void OnInitFinish(string codeStr)
    {
        // A code of 100 counts as success. Any other value leaves isInitialized false, and a
        // non-numeric string makes int.Parse throw.
        if (int.Parse(codeStr) == 100)
        {
            isInitialized = true;
            Debug.Log("SMSPaySDK init successfully!");
        }
        else
        {
            isInitialized = false;
            Debug.LogError(string.Format("SMSPaySDK init failed, code is {0}.", codeStr));
        }
    }

    void OnPaySuccess(string payCode)
    {
        if (payCode == null)
        {
            Debug.LogError("Pay error!");
            return;
        }

        if (smsPayInfo_ == null)
        {
            Debug.LogError("No smsPayInfo!");
            return;
        }

        CoinItemType type = smsPayInfo_.GetCoinTypeByPaycode(payCode);
        Debug.Log("Pay successfully: " + type);
        // Every branch passes the resolved type to BuyStaffWithCurrency. The first branch also
        // clears the pending beginner-gift flag.
        if (type == CoinItemType.Coin_BeginnerGift
            && isPhurchasingBigGift_)
        {
            Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(CoinItemType.Coin_BeginnerGift);
            isPhurchasingBigGift_ = false;
        }
        else if (type == CoinItemType.Coin_Yimao)
        {
            Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(CoinItemType.Coin_Yimao);
        }
        else
        {
            Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(type);
        }
        if (Application.loadedLevelName.Equals("Home"))
        {
            Singleton<HomeUIManager>.Instance().UpdateCoinCount();
            Singleton<HomeUIManager>.Instance().UpdateBeginnerGiftBtnStatus();
        }

        Singleton<AlertManager>.Instance().AlertText(null);

        // The order id is the device id, an underscore, then Unix seconds with a random 0–998
        // appended and no separator. For example, device "d1", seconds 1234 and random 56 give
        // "d1_123456".
        string orderID = TalkingDataGA.GetDeviceId()
                + "_"
                + TimeUtility.GetUnixTimeSeconds()
                + Random.Range(0, 999);
        // Reports the request and its success back to back under the same order id, priced in CNY
        // and tagged with CHANNEL_UC.
        TDGAVirtualCurrency.OnChargeRequest(orderID,
            smsPayInfo_.GetNameOfPayCode(payCode),
            smsPayInfo_.GetPriceOfPayCode(payCode),
            "CNY",
            smsPayInfo_.GetCoinCountOfPayCode(payCode),
            TalkingDataConst.CHANNEL_UC);
        TDGAVirtualCurrency.OnChargeSuccess(orderID);
    }

    #endregion
}
