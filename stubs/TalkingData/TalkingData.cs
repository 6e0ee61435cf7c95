// Stand-in for the TalkingData analytics SDK: each event is written as a log line.
using UnityEngine;

public enum AccountType { ANONYMOUS }

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channel) { Debug.Log("TalkingData start " + channel); }
    public static void OnEnd() { Debug.Log("TalkingData end"); }
    /// <summary>
    /// Returns the fixed string "device" in this stub, unlike the TalkingData SDK, which returns an
    /// identifier for the device.
    /// </summary>
    public static string GetDeviceId() { return "device"; }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId) { Debug.Log("TalkingData account " + accountId); return new TDGAAccount(); }
    public void SetAccountType(AccountType type) { Debug.Log("TalkingData account type " + type); }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { Debug.Log("TalkingData mission begin " + missionId); }
    public static void OnCompleted(string missionId) { Debug.Log("TalkingData mission completed " + missionId); }
    public static void OnFailed(string missionId, string cause) { Debug.Log("TalkingData mission failed " + missionId + " " + cause); }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int number, double price) { Debug.Log("TalkingData purchase " + item + " " + number + " " + price); }
    public static void OnUse(string item, int number) { Debug.Log("TalkingData use " + item + " " + number); }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double amount, string currency, double virtualAmount, string paymentType)
    {
        Debug.Log("TalkingData charge request " + orderId + " " + iapId + " " + amount);
    }

    public static void OnChargeSuccess(string orderId) { Debug.Log("TalkingData charge success " + orderId); }
}
