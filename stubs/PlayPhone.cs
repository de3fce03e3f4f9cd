// Stand-in for PlayPhone billing, the SingTel store (billing, not rebuilt): unpaid.
using System;

namespace PlayPhone
{
    public static class Billing
    {
        public static void Purchase(string productId)
        {
            Console.WriteLine("PlayPhone asks for payment for " + productId + ": none is made here.");
        }

        public static void RestorePurchases()
        {
            Console.WriteLine("PlayPhone has no purchases to restore.");
        }
    }
}
