// Stand-in for the channel SDK's sign-in and billing (the Android channel builds hand over to it
// through JhSDKUtils). Sign-in is not rebuilt: it answers that no channel account signed in.
// Billing answers unpaid unless a test's own call set it paid. Role reports are only recorded.
using System.Collections.Generic;

namespace ChannelSdk
{
    public static class Channel
    {
        static bool paid;

        // Every role report handed over, in order.
        public static readonly List<string> Reports = new List<string>();

        // The signed-in channel account, or null: no channel account signed in.
        public static string SignIn()
        {
            return null;
        }

        // True when the order is paid.
        public static bool Pay(string orderId, string amount, string subject, string body)
        {
            return paid;
        }

        // For tests only: makes later orders answer paid (or unpaid again).
        public static void SetPaidForTests(bool isPaid)
        {
            paid = isPaid;
        }

        public static void Report(string info)
        {
            Reports.Add(info);
        }
    }
}
