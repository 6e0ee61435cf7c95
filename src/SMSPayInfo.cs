/*
 * Holds the paycode table for one SMS payment channel, built by GetPayInfo from a fixed list for
 * each SMSType. It answers lookups between paycodes, coin types, names, prices and coin counts.
 * Each lookup scans payCodeUnitList in insertion order, skips null entries and returns the first
 * match, otherwise falling back to Coin_None, 0, "Illegal" or null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SMSPayInfo {
	public string appId;
	public string appKey;
	public List<PayCodeUnit> payCodeUnitList;
	
	/// <summary>
	/// Starting with an empty list means the lookups return their fallbacks, not an exception,
	/// before any rows are added.
	/// </summary>
	public SMSPayInfo(){
		payCodeUnitList = new List<PayCodeUnit>();
	}

	/// <summary>
	/// In the CU and CT tables the beginner gift reuses the Coin700 paycode, and Coin700 is added
	/// first. So, for example, "002" always resolves to Coin_700, never Coin_BeginnerGift.
	/// </summary>
	public CoinItemType GetCoinTypeByPaycode(string paycode){
		for (int i = 0; i < payCodeUnitList.Count; i++) {
			PayCodeUnit pcu = payCodeUnitList[i];
			if(pcu != null){
				// paycode must not be null: Equals is called on it for every non-null entry.
				if(paycode.Equals(pcu.payCode)){
					return pcu.coinType;
				}
			}
		}
		return CoinItemType.Coin_None;
	}

	public double GetPriceOfPayCode(string paycode){
		for (int i = 0; i < payCodeUnitList.Count; i++) {
			PayCodeUnit pcu = payCodeUnitList[i];
			if(pcu != null){
				if(paycode.Equals(pcu.payCode)){
					return pcu.price;
				}
			}
		}
		// Unknown paycodes report a price of 0.
		return 0;
	}

	public string GetNameOfPayCode(string paycode){
		for (int i = 0; i < payCodeUnitList.Count; i++) {
			PayCodeUnit pcu = payCodeUnitList[i];
			if(pcu != null){
				if(paycode.Equals(pcu.payCode)){
					return pcu.name;
				}
			}
		}
		return "Illegal";
	}

	public double GetCoinCountOfPayCode(string paycode){
		for (int i = 0; i < payCodeUnitList.Count; i++) {
			PayCodeUnit pcu = payCodeUnitList[i];
			if(pcu != null){
				if(paycode.Equals(pcu.payCode)){
					return pcu.coinCount;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Coin types are unique within each table, so this finds the beginner gift's own row even
	/// where its paycode is shared. An unlisted type gives null.
	/// </summary>
	public string GetPayCodeByCoinType(CoinItemType coinType){
		for (int i = 0; i < payCodeUnitList.Count; i++) {
			PayCodeUnit pcu = payCodeUnitList[i];
			if(pcu != null){
				if(coinType == pcu.coinType){
					return pcu.payCode;
				}
			}
		}
		return null;
	}

	public static SMSPayInfo GetPayInfo(SMSType type){
		SMSPayInfo info = new SMSPayInfo();
		switch (type) {
		case SMSType.CM:
			info.appId = "YOUR_CM_APP_ID";
			info.appKey = "YOUR_CM_APP_KEY";
			
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_200,"30000887725901",200,"Coin200",2));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_700,"30000887725902",700,"Coin700",6));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_1500,"30000887725903",1500,"Coin1500",12));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_3000,"30000887725904",3000,"Coin3000",18));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_5000,"30000887725905",5000,"Coin5000",29));
			// The Yimao entry grants no coins and is priced at 0.1.
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_Yimao,"30000887725906",0,"CoinYimaoGift",0.1));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_BeginnerGift,"30000887725907",700,"CoinBeginnerGift",6));
			break;
		case SMSType.CU:
			info.appId = "YOUR_CU_APP_ID";
			info.appKey = "YOUR_CU_APP_KEY";
			
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_200,"001",200,"Coin200",2));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_700,"002",700,"Coin700",6));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_1500,"007",1500,"Coin1500",12));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_3000,"004",3000,"Coin3000",16));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_5000,"005",5000,"Coin5000",29));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_Yimao,"006",0,"CoinYimaoGift",0.1));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_BeginnerGift,"002",700,"CoinBeginnerGift",6));
			break;
		case SMSType.CT:
			// This channel carries no app id or key.
			info.appId = string.Empty;
			info.appKey = string.Empty;
			
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_200,"5157168",200,"Coin200",2));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_700,"5157169",700,"Coin700",6));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_1500,"5157170",1500,"Coin1500",12));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_3000,"5157171",3000,"Coin3000",16));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_5000,"5157172",5000,"Coin5000",29));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_Yimao,"5157173",0,"CoinYimaoGift",0.1));
			info.payCodeUnitList.Add(new PayCodeUnit(CoinItemType.Coin_BeginnerGift,"5157169",700,"CoinBeginnerGift",6));
			break;
		default:
			// Any other SMSType yields null, so callers must check the result.
			info = null;
			break;
		}

		return info;
	}

	/// <summary>
	/// One row of a channel table. The constructor takes coin type, paycode, coin count, name, then
	/// price.
	/// </summary>
	public class PayCodeUnit{
		public CoinItemType coinType;
		public string payCode;
		public int coinCount;
		public string name;
		public double price;

		public PayCodeUnit(CoinItemType _coinType,string _payCode, int _coinCount, string _name, double _price){
			coinType = _coinType;
			payCode = _payCode;
			coinCount = _coinCount;
			name = _name;
			price = _price;
		}
	}
}
