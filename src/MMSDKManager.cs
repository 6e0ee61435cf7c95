/*
 * Connects in-game coin purchases to an Android payment activity. Start calls Init, which hands
 * the app id, key and this GameObject's name to the activity, and OnInitFinish records whether
 * that worked. The public Order turns a CoinItemType into a paycode, and the private Order asks
 * the activity to bill it. onBillingFinish parses the JSON result, grants the item through
 * PlayerDataManager, refreshes the Home coin label and reports the charge to TalkingData, using
 * the fixed paycode tables in the Get... helpers. isPhurchasingBigGift_ carries a beginner-gift
 * order from Order through to the billing result.
 */
using UnityEngine;
using Newtonsoft.Json;

public class MMSDKManager : Singleton<MMSDKManager> {
	private static string APP_ID = "YOUR_CM_APP_ID";
	private static string APP_KEY = "YOUR_CM_APP_KEY";
	private static string PAYCODE_200COIN = "30000887725901";
	private static string PAYCODE_700COIN = "30000887725902";
	private static string PAYCODE_1500COIN = "30000887725903";
	private static string PAYCODE_3000COIN = "30000887725904";
	private static string PAYCODE_5000COIN = "30000887725905";
	private static string PAYCODE_YIMAO = "30000887725906";
	private static string PAYCODE_BEGINNER_GIFT = "30000887725907";
	/// <summary>
	/// Set when a Coin_BeginnerGift order is placed and cleared only by a successful beginner-gift
	/// bill; GetNameOfPayCode reads it.
	/// </summary>
	private bool isPhurchasingBigGift_;

	/// <summary>
	/// Only the five coin packs map here. Yimao, the beginner gift and unknown codes give
	/// Coin_None, which is why onBillingFinish checks those two first.
	/// </summary>
	private CoinItemType ConvertPaycodeToCoinItemType(string paycode){
		if(paycode.Equals(PAYCODE_5000COIN)){
			return CoinItemType.Coin_5000;
		}else if(paycode.Equals(PAYCODE_3000COIN)){
			return CoinItemType.Coin_3000;
		}else if(paycode.Equals(PAYCODE_1500COIN)){
			return CoinItemType.Coin_1500;
		}else if(paycode.Equals(PAYCODE_700COIN)){
			return CoinItemType.Coin_700;
		}else if(paycode.Equals(PAYCODE_200COIN)){
			return CoinItemType.Coin_200;
		}

		return CoinItemType.Coin_None;
	}

	/// <summary>
	/// Price in CNY for the TalkingData report. Yimao has no branch here, so it falls through to
	/// 0.1 along with any unknown code.
	/// </summary>
	private double GetPriceOfPayCode(string paycode){
		if(paycode.Equals(PAYCODE_5000COIN)){
			return 29;
		}else if(paycode.Equals(PAYCODE_3000COIN)){
			return 18;
		}else if(paycode.Equals(PAYCODE_1500COIN)){
			return 12;
		}else if(paycode.Equals(PAYCODE_700COIN)){
			return 6;
		}else if(paycode.Equals(PAYCODE_200COIN)){
			return 2;
		}else if(paycode.Equals(PAYCODE_BEGINNER_GIFT)){
			return 6;
		}
		
		return 0.1;
	}

	private string GetNameOfPayCode(string paycode){
		if(paycode.Equals(PAYCODE_5000COIN)){
			return "Coin5000";
		}else if(paycode.Equals(PAYCODE_3000COIN)){
			return "Coin3000";
		}else if(paycode.Equals(PAYCODE_1500COIN)){
			return "Coin1500";
		}else if(paycode.Equals(PAYCODE_700COIN)){
			// While the flag is still set, a Coin700 bill is also reported under the beginner-gift
			// name.
			if(isPhurchasingBigGift_){
				return "BeginnerGift";
			}else{
				return "Coin700";
			}
		}else if(paycode.Equals(PAYCODE_200COIN)){
			return "Coin200";
		}else if(paycode.Equals(PAYCODE_YIMAO)){
			return "Yimao";
		}else if(paycode.Equals(PAYCODE_BEGINNER_GIFT)){
			return "BeginnerGift";
		}
		
		return "Illegal";
	}

	/// <summary>
	/// Coin count for the report. Yimao and unknown codes give 0, and the beginner gift counts as
	/// 700, the same as the Coin700 pack.
	/// </summary>
	private double GetCoinCountOfPayCode(string paycode){
		if(paycode.Equals(PAYCODE_5000COIN)){
			return 5000;
		}else if(paycode.Equals(PAYCODE_3000COIN)){
			return 3000;
		}else if(paycode.Equals(PAYCODE_1500COIN)){
			return 1500;
		}else if(paycode.Equals(PAYCODE_700COIN)){
			return 700;
		}else if(paycode.Equals(PAYCODE_200COIN)){
			return 200;
		}else if(paycode.Equals(PAYCODE_BEGINNER_GIFT)){
			return 700;
		}
		
		return 0;
	}

	public bool isInitialized{
		private set;
		get;
	}

	// Use this for initialization
	void Start () {
		GameObject.DontDestroyOnLoad(gameObject);

		Singleton<MMSDKManager>.Instance();
		isInitialized = false;
		isPhurchasingBigGift_ = false;
		Init ();
	}
	
	public void Init(){
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity")){
				// this.name identifies this GameObject to the Java side along with the keys.
				currentActivity.Call("initMMPay",new object[]{APP_ID,APP_KEY,this.name});
			}
		}
	}
	
	private void Order(string payCode, int count = 1){
		// Until OnInitFinish reports success, an order only retries Init and is then dropped, so
		// the player has to order again after initialization succeeds.
		if(!isInitialized){
			Init();
			return;
		}
		
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity")){
				// count is passed straight through; the public Order always sends 1.
				currentActivity.Call("billingMMPay",new object[]{payCode,count});
			}
		}
	}

	public void Order(CoinItemType coinType){
		string payCode = null;
		switch (coinType) {
		case CoinItemType.Coin_5000:
			payCode = PAYCODE_5000COIN;
			break;
		case CoinItemType.Coin_3000:
			payCode = PAYCODE_3000COIN;
			break;
		case CoinItemType.Coin_1500:
			payCode = PAYCODE_1500COIN;
			break;
		case CoinItemType.Coin_700:
			payCode = PAYCODE_700COIN;
			break;
		case CoinItemType.Coin_200:
			payCode = PAYCODE_200COIN;
			break;
		case CoinItemType.Coin_Yimao:
			payCode = PAYCODE_YIMAO;
			break;
		case CoinItemType.Coin_BeginnerGift:
			payCode = PAYCODE_BEGINNER_GIFT;
			// Kept set until the billing result arrives, so the success path can grant the gift.
			isPhurchasingBigGift_ = true;
			break;
		// Any other CoinItemType leaves payCode null, and nothing is ordered.
		default:
			
			break;
		}
		
		if(payCode != null){
			Order(payCode, 1);
		}
	}
	
	public void ClearCache(){
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity")){
				currentActivity.Call("cleanCacheMMPay",new object[]{});
			}
		}
	}

	void OnInitFinish(string codeStr) {
		// Code 100 counts as success, and any other number marks the SDK uninitialized. A
		// non-numeric string makes int.Parse throw.
		if(int.Parse(codeStr) == 100){
			isInitialized = true;
			Debug.Log("MMSDK init successfully!");
		}else{
			isInitialized = false;
			Debug.LogError(string.Format("MMSDK init failed, code is {0}.", codeStr));
		}
	}

	void OnOrderSuccess(string tradeId){
		Debug.Log("Order successfully: " + tradeId);
	}

	private void onBillingFinish(string result){
		if(result == null){
			Debug.LogError("Billing error!");
			return;
		}

		BillingResult br = JsonConvert.DeserializeObject<BillingResult>(result);
		// Codes 102, 104 and 1001 are all treated as a completed bill; every other code is only
		// logged.
		if(br.code == 102 || br.code == 104 || br.code == 1001){
			Debug.Log("Bill successfully: " + result);
			// Checked before the generic path because ConvertPaycodeToCoinItemType has no mapping
			// for the gift or Yimao.
			if(br.payCode.Equals(PAYCODE_BEGINNER_GIFT)){
				Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(CoinItemType.Coin_BeginnerGift);
				isPhurchasingBigGift_ = false;
			}else if(br.payCode.Equals(PAYCODE_YIMAO)){
				Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(CoinItemType.Coin_Yimao);
			}else{
				Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(ConvertPaycodeToCoinItemType(br.payCode));
			}

			// The coin label is refreshed only while the Home scene is loaded.
			if(Application.loadedLevelName.Equals("Home")){
				Singleton<HomeUIManager>.Instance().UpdateCoinCount();
			}

			//TalkingData virtual currency
			TDGAVirtualCurrency.OnChargeRequest(br.tradeId, GetNameOfPayCode(br.payCode), GetPriceOfPayCode(br.payCode), "CNY", GetCoinCountOfPayCode(br.payCode), "uc");
			// Together with the request before it, this reports the trade id as the order id. For
			// example, a 5000-coin bill is reported as Coin5000 at 29 CNY for 5000 coins, and a
			// Yimao bill as Yimao at 0.1 CNY for 0 coins.
			TDGAVirtualCurrency.OnChargeSuccess(br.tradeId);
		}else{
			Debug.Log(string.Format("Bill Failed! code:{0},reason:{1}", br.code, br.failInfo));
		}
	}

	/// <summary>
	/// Shape of the JSON string that onBillingFinish receives; Newtonsoft fills these fields by
	/// matching their names.
	/// </summary>
	public class BillingResult{
		public int code;
		public string payCode;
		public string tradeId;
		public string failInfo;
	}
}
