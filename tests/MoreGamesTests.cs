/*
 * Tests the menu's More Games panel. Each game button opens a link built from the current store
 * and platform, and logs an event to two analytics recorders. A game not yet released shows a
 * coming-soon message, and when the game list cannot be loaded the player is asked to check the
 * connection.
 */
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class MoreGamesTests : GameTest
{
    const string PANEL = "GameMenuContent/MoreGameContent/";

    [Theory]
    [InlineData(GameManager.STORE.AppStore, RuntimePlatform.Android, "https://example.com/android/")]
    [InlineData(GameManager.STORE.AppStore, RuntimePlatform.IPhonePlayer, "https://example.com/ios/")]
    [InlineData(GameManager.STORE.AppStore, RuntimePlatform.WP8Player, "https://example.com/wp8/")]
    [InlineData(GameManager.STORE.Amazon, RuntimePlatform.Android, "https://example.com/amazon/")]
    public void EachGameOpensItsLinkForThePlatformAndStore(GameManager.STORE store, RuntimePlatform platform, string links)
    {
        // Both settings are changed after the base constructor's defaults but before Start, so the
        // game starts with them.
        GameManager.STORE_TYPE = store;
        Application.platform = platform;
        Start();
        Do("click GameMenuContent/MoreGamesBtn");
        Assert.False(Shown("GameMenuContent/PlayBtn"));
        foreach (string game in new[] { "GTFS", "GTBF", "DF" })
        {
            Do("click " + PANEL + "MoreGames_" + game);
            // The expected link is the case's base plus the lowercased game code. For example, the
            // iPhone base plus "GTFS" gives a link ending in "ios/gtfs".
            Assert.Equal(links + game.ToLower(), LastUrl);
            Assert.Contains("MoreGames:" + game + ":" + game + " button selected", GameAnalytics.events);
            // The two recorders keep the same three parts but with different separators: colons
            // for GameAnalytics and slashes for GoogleAnalytics.
            Assert.Contains("MoreGames/" + game + "/" + game + " button selected", GameManager.Instance.GoogleAnalytics.events);
        }
        Do("click " + PANEL + "CloseBtn");
        Assert.True(Shown("GameMenuContent/PlayBtn"));
    }

    [Fact]
    public void AGameNotYetReleasedIsComingSoon()
    {
        Start();
        Do("click GameMenuContent/MoreGamesBtn", "click " + PANEL + "MoreGames_GTIB");
        Assert.Equal("Stay tuned, Coming soon!", Text(PANEL + "ConfirmationContent/MessageTxt"));
        Assert.Empty(Application.openedURLs);
        Do("click " + PANEL + "ConfirmationContent/YesBtn");
        Assert.False(Shown(PANEL + "ConfirmationContent"));
    }

    [Fact]
    public void WithoutTheListThePlayerIsAskedToCheckTheConnection()
    {
        // The host is built directly instead of through Start, so serverUrl can be changed before
        // the first wait runs the game's start-up.
        game = new GameHost(save);
        game.gtfs.GetComponent<GameManager>().serverUrl = "file:///nowhere/";
        game.Wait(0.5f);
        Do("click GameMenuContent/MoreGamesBtn", "click " + PANEL + "MoreGames_DF");
        Assert.Equal("Please check your internet connection", Text(PANEL + "ConfirmationContent/MessageTxt"));
        Assert.Empty(Application.openedURLs);
    }
}
