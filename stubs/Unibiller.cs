// Stand-in for Unibill, the app-store billing library (billing, not rebuilt): prices come from the
// game's inventory file, the "Hints" currency is kept, and every purchase answers unpaid. Only a
// test's own call to CompletePurchase makes one succeed.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class PurchasableItem
{
    public string Id;
    public string localizedPriceString;
}

public static class Unibiller
{
    static Dictionary<string, PurchasableItem> s_Items;
    static readonly Dictionary<string, decimal> s_Balances = new Dictionary<string, decimal>();

    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseFailed;

    /// <summary>From Resources/unibillInventory.json.</summary>
    public static PurchasableItem GetPurchasableItemById(string id)
    {
        if (s_Items == null)
        {
            s_Items = new Dictionary<string, PurchasableItem>();
            TextAsset inventory = (TextAsset)Resources.Load("unibillInventory", typeof(TextAsset));
            foreach (JsonElement item in JsonDocument.Parse(inventory.text).RootElement.GetProperty("purchasableItems").EnumerateArray())
            {
                string itemId = item.GetProperty("id").GetString();
                s_Items[itemId] = new PurchasableItem { Id = itemId, localizedPriceString = item.GetProperty("localizedPriceString").GetString() };
            }
        }
        PurchasableItem found;
        return s_Items.TryGetValue(id, out found) ? found : null;
    }

    public static void initiatePurchase(string id)
    {
        Console.WriteLine("The app store asks for payment for " + id + ": none is made here, the purchase fails.");
        if (onPurchaseFailed != null) onPurchaseFailed(GetPurchasableItemById(id));
    }

    public static void restoreTransactions()
    {
        Console.WriteLine("The app store has no purchases to restore.");
    }

    public static void CreditBalance(string currencyId, decimal amount)
    {
        decimal balance;
        s_Balances.TryGetValue(currencyId, out balance);
        s_Balances[currencyId] = balance + amount;
    }

    /// <summary>False, and nothing taken, when the balance is too low.</summary>
    public static bool DebitBalance(string currencyId, decimal amount)
    {
        decimal balance;
        s_Balances.TryGetValue(currencyId, out balance);
        if (balance < amount) return false;
        s_Balances[currencyId] = balance - amount;
        return true;
    }

    /// <summary>For tests only: the app store reports a paid purchase.</summary>
    public static void CompletePurchase(string id)
    {
        if (onPurchaseComplete != null) onPurchaseComplete(GetPurchasableItemById(id));
    }

    internal static void Reset()
    {
        s_Balances.Clear();
        onPurchaseComplete = null;
        onPurchaseFailed = null;
    }
}
