using UnityEngine;
using Newtonsoft.Json;

public class ChinaUnionSDKManager : Singleton<ChinaUnionSDKManager> {
	private static string APP_ID = "YOUR_CU_APP_ID";
	private static string APP_KEY = "YOUR_CU_APP_KEY";
	private static string PAYCODE_200COIN = "001";
	private static string PAYCODE_700COIN = "002";
	private static string PAYCODE_1500COIN = "007";
	private static string PAYCODE_3000COIN = "004";
	private static string PAYCODE_5000COIN = "005";
	private static string PAYCODE_YIMAO = "006";
	private bool isPhurchasingBigGift_;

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
			if(isPhurchasingBigGift_){
				return "BeginnerGift";
			}else{
				return "Coin700";
			}
		}else if(paycode.Equals(PAYCODE_200COIN)){
			return "Coin200";
		}else if(paycode.Equals(PAYCODE_YIMAO)){
			return "Yimao";
		}
		
		return "Illegal";
	}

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

		Singleton<ChinaUnionSDKManager>.Instance();
		isInitialized = false;
		isPhurchasingBigGift_ = false;
		Init ();
	}
	
	public void Init(){
		#if UNITY_EDITOR ||UNITY_IPHONE

		#else
		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity")){
				currentActivity.Call("initPay",new object[]{APP_ID,APP_KEY,this.name});
			}
		}
		#endif
	}
	
	private void Order(string payCode, int count = 1){
		#if UNITY_EDITOR ||UNITY_IPHONE

		#else
		if(!isInitialized){
			Init();
			return;
		}

		using(AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject currentActivity = cls.GetStatic<AndroidJavaObject>("currentActivity")){
				currentActivity.Call("pay",new object[]{payCode});
			}
		}
		#endif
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
			payCode = PAYCODE_700COIN;
			isPhurchasingBigGift_ = true;
			break;
		default:
			
			break;
		}

		if(payCode != null){
			Order(payCode, 1);
		}
	}

	void OnInitFinish(string codeStr) {
		if(int.Parse(codeStr) == 100){
			isInitialized = true;
			Debug.Log("Init successfully!");
		}else{
			isInitialized = false;
			Debug.LogError(string.Format("Init failed, code is {0}.", codeStr));
		}
	}

	void onPaySuccess(string payCode){
		if(payCode == null){
			Debug.LogError("Pay error!");
			return;
		}

		Debug.Log("Pay successfully: " + payCode);
		if(payCode.Equals(PAYCODE_700COIN) && isPhurchasingBigGift_){
			Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(CoinItemType.Coin_BeginnerGift);
			isPhurchasingBigGift_ = false;
		}else if(payCode.Equals(PAYCODE_YIMAO)){
			Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(CoinItemType.Coin_Yimao);
		}else{
			Singleton<PlayerDataManager>.Instance().BuyStaffWithCurrency(ConvertPaycodeToCoinItemType(payCode));
		}
		
		if(Application.loadedLevelName.Equals("Home")){
			Singleton<HomeUIManager>.Instance().UpdateCoinCount();
		}

		//TalkingData virtual currency
		string orderId = TalkingDataGA.GetDeviceId() + "_" + TimeUtility.GetUnixTimeSeconds();
		TDGAVirtualCurrency.OnChargeRequest(orderId, GetNameOfPayCode(payCode), GetPriceOfPayCode(payCode), "CNY", GetCoinCountOfPayCode(payCode), "uc");
		TDGAVirtualCurrency.OnChargeSuccess(orderId);
	}
}
