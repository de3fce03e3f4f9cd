// Stand-in for the carrier-billing library (mp.*, billing, not rebuilt): unpaid. No billed broadcast
// arrives, a payment status is never Billed and no price data comes back. Only a test's own calls to
// QueueBilledResponse and SetPriceData bring a billed payment or prices.
using System;
using System.Collections.Generic;

namespace mp
{
    public enum MessageStatus { Pending, Billed, Failed }

    public class PaymentRequest
    {
        public string serviceId, appSecret, productName, displayString;
        public bool consumable;
    }

    public class PaymentResponse
    {
        public MessageStatus billingStatus;
        public string serviceId, productName;
        public int creditAmountAsInt;
    }

    public static class MpUtils
    {
        static readonly Queue<long> s_Broadcasts = new Queue<long>();
        static readonly Dictionary<long, PaymentResponse> s_Responses = new Dictionary<long, PaymentResponse>();
        static readonly Dictionary<string, string[]> s_Prices = new Dictionary<string, string[]>();

        public static void SetLoggingEnabled(bool enabled) { }
        public static void EnablePaymentBroadcast(string permission) { }
        public static void FetchPaymentData(string serviceId, string appSecret) { }

        public static string[] GetFetchedPriceData(string serviceId, string appSecret)
        {
            string[] data;
            return s_Prices.TryGetValue(serviceId, out data) ? data : null;
        }

        public static void MakePayment(PaymentRequest request)
        {
            Console.WriteLine("Carrier billing asks for payment for " + request.displayString + ": none is made here.");
        }

        /// <summary>0 when no billing message is queued.</summary>
        public static long PullBroadcastMessageId() { return s_Broadcasts.Count > 0 ? s_Broadcasts.Dequeue() : 0; }

        public static void QueryPaymentResponse(long messageId, Action<PaymentResponse> callback)
        {
            PaymentResponse response;
            s_Responses.TryGetValue(messageId, out response);
            callback(response);
        }

        public static MessageStatus GetLocalNonConsumablePaymentStatus(string serviceId, string appSecret, string productName) { return MessageStatus.Failed; }
        public static MessageStatus GetNonConsumablePaymentStatus(string serviceId, string appSecret, string productName) { return MessageStatus.Failed; }

        /// <summary>For tests only: the carrier reports a billed payment.</summary>
        public static void QueueBilledResponse(string serviceId, int creditAmount)
        {
            long id = s_Responses.Count + 1;
            s_Responses[id] = new PaymentResponse { billingStatus = MessageStatus.Billed, serviceId = serviceId, creditAmountAsInt = creditAmount };
            s_Broadcasts.Enqueue(id);
        }

        /// <summary>For tests only: the price data the library would have fetched.</summary>
        public static void SetPriceData(string serviceId, string[] data) { s_Prices[serviceId] = data; }

        internal static void Reset()
        {
            s_Broadcasts.Clear();
            s_Responses.Clear();
            s_Prices.Clear();
        }
    }
}
