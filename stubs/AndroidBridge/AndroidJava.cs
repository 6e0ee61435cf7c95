// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and the carrier billing
// activity behind it. It reports the carrier from a setting, answers init calls with
// OnInitFinish("100"), and answers pay calls unpaid; only a test may switch it to paid. Each call
// it is given is written as a log line ("billing pay 30000887725902 unpaid").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The carrier getSMSType answers, as the game's SMSType number (1 is CM).</summary>
        public static int carrier = 1;
        /// <summary>Whether a pay call succeeds. Off: nothing is granted.</summary>
        public static bool paid;
        /// <summary>Every call the game made, as "method arg1 arg2".</summary>
        public static readonly List<string> calls = new List<string>();
        static readonly Dictionary<string, string> listeners_ = new Dictionary<string, string>();
        static int trade_;

        public T GetStatic<T>(string fieldName) where T : class { return (T)(object)new AndroidJavaObject(); }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName);
            Debug.Log("billing " + methodName);
            return (T)(object)carrier;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(string.Join(" ", new[] { methodName }.Concat(args.Select(a => Convert.ToString(a)))));
            Debug.Log("billing " + calls[calls.Count - 1] + (methodName == "pay" || methodName == "billingMMPay" ? (paid ? " paid" : " unpaid") : ""));
            GameObject listener = GameObject.Find(listeners_.GetValueOrDefault(methodName == "billingMMPay" ? "initMMPay" : "initPay") ?? "");
            switch (methodName)
            {
                case "initPay":
                case "initMMPay":
                    listeners_[methodName] = (string)args[2];
                    GameObject.Find((string)args[2])?.SendMessage("OnInitFinish", "100");
                    break;
                case "pay":
                    if (paid && listener != null)
                    {
                        listener.SendMessage("OnPaySuccess", args[0]);
                        listener.SendMessage("onPaySuccess", args[0]);
                    }
                    break;
                case "billingMMPay":
                    listener?.SendMessage("onBillingFinish", string.Format("{{\"code\":{0},\"payCode\":\"{1}\",\"tradeId\":\"T{2}\",\"failInfo\":\"{3}\"}}",
                        paid ? 102 : 401, args[0], ++trade_, paid ? "" : "unpaid"));
                    break;
            }
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
