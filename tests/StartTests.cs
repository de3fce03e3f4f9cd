/*
 * Starts the game and checks the menu, the defaults written on first start, the more-games list
 * and the build-number push tag. It checks that a push naming a newer build brings an update
 * prompt on the next start. It also covers the back key from play through the packs to the quit
 * confirmation, the on-screen back buttons on iPhone, and the blinking menu star.
 */
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheGameStartsOnTheMenuWithItsDefaultsListAndPushTags()
    {
        Start();
        Assert.Equal("menu", GameObject.FindGameObjectWithTag("BgGameObj").GetComponent<UITexture>().mainTexture.name);
        Assert.True(Shown("GameMenuContent/PlayBtn") && Shown("GameMenuContent/StoreBtn") && Shown("GameMenuContent/MoreGamesBtn"));
        // The first start writes the free-level limits: 10 for main and 5 for captain.
        Assert.Equal(10, PlayerPrefs.GetInt("main_unlock_levels"));
        Assert.Equal(5, PlayerPrefs.GetInt("captain_unlock_levels"));
        Assert.Equal(5, GameManager.Instance.MoreGamesList.Count);
        Assert.Equal(GameManager.BUILD_NUMBER.ToString(), OneSignal.tags["build_number"]);
        Assert.False(Shown("ConfirmationContent"));

        // The balance is written after the first start, and the restart must read 7 from it.
        PlayerPrefs.SetInt("hint_balance", 7);
        Start();
        Do("click GameMenuContent/StoreBtn");
        Assert.Equal("7", Text("GameMenuContent/GameStoreContent/BottomContainer/BalanceAmountLbl"));
    }

    [Fact]
    public void ANoticeOfANewerBuildBringsTheUpdatePromptAndAnOlderOneIsIgnored()
    {
        Start();
        // The push command carries a build number and a link. A build below the current one stores
        // nothing, while a newer one is kept as target_build for the next start.
        Do("push " + (GameManager.BUILD_NUMBER - 1) + " https://example.com/old");
        Assert.False(PlayerPrefs.HasKey("target_build"));
        Do("push " + (GameManager.BUILD_NUMBER + 1) + " https://example.com/update");
        Assert.Equal(GameManager.BUILD_NUMBER + 1, PlayerPrefs.GetInt("target_build"));

        Start();
        Assert.Equal("A new version is available. Update now?", Text("ConfirmationContent/MessageTxt"));
        Do("click ConfirmationContent/YesBtn");
        Assert.Equal("https://example.com/update", LastUrl);
        Assert.False(Shown("ConfirmationContent"));
    }

    [Fact]
    public void BackGoesFromPlayToPacksToMenuToTheQuitConfirmation()
    {
        Start();
        Play();
        // On Android the on-screen back button is hidden, and the back key moves between screens
        // instead.
        Assert.False(Shown("GamePlayContent/TopArea/BackBtn"));
        Do("back");
        Assert.True(Shown("GamePackContent"));
        Do("back");
        Assert.True(Shown("GameMenuContent/PlayBtn"));
        // Declining the quit confirmation must not request quit, and confirming it must.
        Do("back", "click GameMenuContent/ConfirmationContent/NoBtn");
        Assert.False(Application.quitRequested);
        Do("back", "click GameMenuContent/ConfirmationContent/YesBtn");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OnIPhoneTheBackButtonsShow()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        Start();
        Play();
        Do("click GamePlayContent/TopArea/BackBtn", "click GamePackContent/BackBtn");
        Assert.True(Shown("GameMenuContent/PlayBtn"));
    }

    [Fact]
    public void TheMenuStarBlinks()
    {
        Start();
        UITexture star = game.Find("GameMenuContent/Star").GetComponent<UITexture>();
        float before = star.alpha;
        // After 1.7 s the alpha has changed, and after 3.4 s in all it is back at its starting
        // value.
        Do("wait 1.7");
        Assert.NotEqual(before, star.alpha);
        Do("wait 1.7");
        Assert.Equal(before, star.alpha);
    }
}
