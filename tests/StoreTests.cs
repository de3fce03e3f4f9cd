/*
 * Tests the in-app store. An item is not granted until its purchase completes, and owned items
 * grey out. Each item asks for its own product ID, and pack names follow store and language.
 * Unlock All greys out only once every pack is owned. Carrier builds use their own shop and billed
 * payments. The store can open over the menu, the pack screen or play, and closing it returns to
 * the screen below.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    const string MENU_STORE = "GameMenuContent/GameStoreContent/";

    /// <summary>
    /// An item counts as greyed out, meaning owned, when its texture's red channel is below 0.9.
    /// </summary>
    bool GreyedOut(string item) { return game.Find(MENU_STORE + item).GetComponent<UITexture>().color.r < 0.9f; }

    [Fact]
    public void TheStoreSellsUnpaidUntilTheAppStoreCompletesAndClosesBackToItsScreen()
    {
        PlayerPrefs.SetInt("bowlers", -1);
        Start();
        Do("click GameMenuContent/StoreBtn");
        Assert.False(Shown("GameMenuContent/PlayBtn"));
        Assert.Equal("50", Text(MENU_STORE + "BottomContainer/BalanceAmountLbl"));
        Assert.Equal("Bomb costs 10 hints", Text(MENU_STORE + "BottomContainer/BombLbl"));
        // The price label must show the localised price string Unibiller gives for the 50-hint
        // product.
        Assert.Equal(Unibiller.GetPurchasableItemById(GameManager.HINT_50_PRODUCT_ID).localizedPriceString, Text(MENU_STORE + "50HintsPack/PriceLbl"));

        // Clicking, confirming and restoring change nothing yet: batsmen keeps its 5 free levels
        // until the purchase completes.
        Do("click " + MENU_STORE + "GoalKeeperPack", "click " + MENU_STORE + "ConfirmationContent/YesBtn", "click " + MENU_STORE + "RestorePurchaseBtn");
        Assert.Equal(5, PlayerPrefs.GetInt("batsmen_unlock_levels"));
        Assert.False(GreyedOut("GoalKeeperPack"));

        // Completing both purchases sets batsmen to 999 unlocked levels and adds 100 hints to the
        // starting 50, giving 150.
        Unibiller.CompletePurchase(GameManager.UNLOCK_BATSMEN_PACK);
        Unibiller.CompletePurchase(GameManager.HINT_100_PRODUCT_ID);
        Do("wait 0.5");
        Assert.Equal(999, PlayerPrefs.GetInt("batsmen_unlock_levels"));
        Assert.True(GreyedOut("GoalKeeperPack"));
        Assert.Equal("150", Text(MENU_STORE + "BottomContainer/BalanceAmountLbl"));
        // An owned pack no longer asks for confirmation.
        Do("click " + MENU_STORE + "GoalKeeperPack");
        Assert.False(Shown(MENU_STORE + "ConfirmationContent"));

        Do("click " + MENU_STORE + "CloseBtn");
        Assert.True(Shown("GameMenuContent/PlayBtn"));

        // A locked pack opens the store over the pack screen; the hint balance opens it over play.
        Do("click GameMenuContent/PlayBtn", "click GamePackContent/MidFielderPack");
        Assert.True(Shown("GamePackContent/GameStoreContent"));
        // The store opened from the hint balance hides the play area, and closing it shows the
        // play area again. No rating prompt may appear along the way.
        Do("click GamePackContent/GameStoreContent/CloseBtn", "click GamePackContent/MainPack", "click GamePlayContent/TopArea/HintBalanceBtn");
        Assert.False(Shown("GamePlayContent/MiddleArea"));
        Do("click GamePlayContent/GameStoreContent/CloseBtn");
        Assert.True(Shown("GamePlayContent/MiddleArea"));
        Assert.False(UniRate.Instance.isPrompting);
    }

    [Fact]
    public void EachItemAsksForItsOwnProductAndNoBuysNothing()
    {
        Start();
        List<string> asked = new List<string>();
        // No purchase completes in this test, so each confirmed item ends in onPurchaseFailed.
        // This records the requested product IDs in click order.
        Unibiller.onPurchaseFailed += item => asked.Add(item.Id);
        // Declining the first confirmation must ask for no product, so the list below starts with
        // the pack that was confirmed.
        Do("click GameMenuContent/StoreBtn", "click " + MENU_STORE + "MainPack", "click " + MENU_STORE + "ConfirmationContent/NoBtn");
        foreach (string item in new[] { "MainPack", "GoalKeeperPack", "MidFielderPack", "StrikerPack", "UnlockAllPacks", "20HintsPack", "50HintsPack", "100HintsPack" })
            Do("click " + MENU_STORE + item, "click " + MENU_STORE + "ConfirmationContent/YesBtn");
        Assert.Equal(new[] { GameManager.COMPLETE_IN_APP_PRODUCT_ID, GameManager.UNLOCK_BATSMEN_PACK, GameManager.UNLOCK_BOWLER_PACK,
            GameManager.UNLOCK_CAPTAIN_PACK, GameManager.UNLOCK_ALL_PACKS, GameManager.HINT_PRODUCT_ID, GameManager.HINT_50_PRODUCT_ID,
            GameManager.HINT_100_PRODUCT_ID }, asked);
    }

    [Theory]
    [InlineData(GameManager.STORE.AppStore, 0, "BATSMEN", "BOWLERS", "CAPTAIN")]
    [InlineData(GameManager.STORE.Pixtel, 2, "Batsmen", "Bowlers", "Captain")]
    public void EachPackItemNamesThePackItBuys(GameManager.STORE store, int language, string batsmen, string bowlers, string captain)
    {
        GameManager.STORE_TYPE = store;
        PlayerPrefs.SetInt("SelectedLanguage", language);
        Start();
        Do("click GameMenuContent/StoreBtn");
        Assert.Equal(batsmen, Text(MENU_STORE + "GoalKeeperPack/PackNameLbl"));
        Assert.Equal(bowlers, Text(MENU_STORE + "MidFielderPack/PackNameLbl"));
        Assert.Equal(captain, Text(MENU_STORE + "StrikerPack/PackNameLbl"));
    }

    [Fact]
    public void UnlockAllIsGreyedOutOnlyOnceEveryPackIsOwned()
    {
        // Three of the four packs are owned, so Unlock All stays active until captain is bought.
        foreach (string pack in new[] { "main", "batsmen", "bowlers" }) PlayerPrefs.SetInt(pack + "_unlock_levels", 999);
        Start();
        Do("click GameMenuContent/StoreBtn");
        Assert.True(GreyedOut("MainPack") && GreyedOut("MidFielderPack"));
        Assert.False(GreyedOut("StrikerPack") || GreyedOut("UnlockAllPacks"));
        Unibiller.CompletePurchase(GameManager.UNLOCK_CAPTAIN_PACK);
        Do("wait 0.5");
        Assert.True(GreyedOut("StrikerPack") && GreyedOut("UnlockAllPacks"));
    }

    [Fact]
    public void TheCarrierBuildSellsThroughItsOwnShopAndCreditsBilledPayments()
    {
        GameManager.STORE_TYPE = GameManager.STORE.Fortumo;
        Start();
        // Price data is given only for the main pack's service, so the Striker item's price label
        // stays empty.
        mp.MpUtils.SetPriceData("YOUR_MAIN_PACK_SERVICE_ID", new[] { "1.50", "EUR" });
        Do("click GameMenuContent/StoreBtn");
        Assert.True(Shown(MENU_STORE + "FortumoStore"));
        // The carrier shop hides the 50- and 100-hint items.
        Assert.False(Shown(MENU_STORE + "50HintsPack") || Shown(MENU_STORE + "100HintsPack"));
        Assert.Equal("1.50 EUR", Text(MENU_STORE + "MainPack/Price"));
        Assert.Equal(string.Empty, Text(MENU_STORE + "StrikerPack/Price"));

        // Without a billed response, confirming and restoring leave main at its 10 free levels.
        Do("click " + MENU_STORE + "MainPack", "click " + MENU_STORE + "ConfirmationContent/YesBtn", "click " + MENU_STORE + "RestorePurchaseBtn");
        Assert.Equal(10, PlayerPrefs.GetInt("main_unlock_levels"));

        // A billed response for the main pack's service unlocks main (999). One for the hints
        // service with 20 adds 20 to 50, giving 70.
        mp.MpUtils.QueueBilledResponse("YOUR_MAIN_PACK_SERVICE_ID", 0);
        mp.MpUtils.QueueBilledResponse("YOUR_HINTS_SERVICE_ID", 20);
        Do("wait 0.5");
        Assert.Equal(999, PlayerPrefs.GetInt("main_unlock_levels"));
        Assert.True(GreyedOut("MainPack"));
        Assert.Equal("70", Text(MENU_STORE + "BottomContainer/BalanceAmountLbl"));
    }
}
