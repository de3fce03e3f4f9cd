/*
 * Tests what happens when the main pack reaches its unlocked limit. Offers come in order: rating
 * opens five more levels, then sharing opens five more, then each watched video opens five more.
 * Sharing checks the internet first, only one popup shows at a time, and a pack with every level
 * solved leads back to the pack screen.
 */
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class UnlockTests : GameTest
{
    /// <summary>
    /// Writes the saved level, the unlocked-level count and the rated flag as PlayerPrefs, so they
    /// must be set before Start.
    /// </summary>
    void SavedProgress(int level, int unlocked, int rated)
    {
        PlayerPrefs.SetInt("main", level);
        PlayerPrefs.SetInt("main_unlock_levels", unlocked);
        PlayerPrefs.SetInt("is_game_rated", rated);
    }

    string Offer { get { return Text("GamePlayContent/ConfirmationContent/MessageTxt"); } }
    string Level { get { return Text("GamePlayContent/TopArea/CurrentLevel"); } }

    [Fact]
    public void AtTheFreeLimitTheUnlockOfferShowsAndRatingOpensFiveMore()
    {
        // A saved level of 9 shows as "Level 10", and solving it reaches the free limit.
        SavedProgress(9, GameManager.NUM_FREE_LEVELS_MAIN, 0);
        Start();
        Play();
        Solve("main", 9);
        Continue();
        Assert.Equal(new Language().UNLOCK_ALL_MAIN_PACK, Offer);
        Assert.Equal("Level 10", Level);
        // Declining the unlock offer and then rating raises the limit from 10 to 15 and moves on
        // to level 11.
        Do("click GamePlayContent/ConfirmationContent/NoBtn", "rate");
        Assert.Equal("Level 11", Level);
        Assert.Equal(15, PlayerPrefs.GetInt("main_unlock_levels"));
    }

    [Fact]
    public void AfterRatingSharingOpensTheNextLevelsWithOnePopupAtATime()
    {
        // At 15 of 15 with the game already rated, the next offer is sharing.
        SavedProgress(15, 15, 1);
        Start();
        Play();
        // The share offer first checks the internet; a frame waits on it for real.
        Do("click GamePlayContent/ConfirmationContent/NoBtn", "wait 3");
        Assert.True(Shown("GamePlayContent/SharePopup"));
        GamePlayController play = game.Find("GamePlayContent").GetComponent<GamePlayController>();
        // Starts a second AddSharePopup while one is already shown. Afterwards exactly one
        // SharePopup or ConfirmationContent child may exist.
        play.StartCoroutine("AddSharePopup", "again");
        Do("wait 0.5");
        Assert.Equal(1, CountChildren("GamePlayContent", "SharePopup") + CountChildren("GamePlayContent", "ConfirmationContent"));

        Do("click GamePlayContent/SharePopup/FbShareBtn");
        Assert.StartsWith("https://www.facebook.com/", LastUrl);
        // Sharing writes a screenshot into the save folder, and it raises the limit from 15 to 20
        // and moves on to level 16.
        Assert.True(System.IO.File.Exists(save + "/GTCS.png"));
        Assert.Equal("Level 16", Level);
        Assert.Equal(20, PlayerPrefs.GetInt("main_unlock_levels"));
    }

    int CountChildren(string path, string name)
    {
        Transform t = game.Find(path).transform;
        int count = 0;
        for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name) count++;
        return count;
    }

    [Fact]
    public void WithoutInternetTheShareOfferAsksToCheckTheConnection()
    {
        SavedProgress(15, 15, 1);
        // Replaces the proxy so the connection check no longer reaches FakeInternet. The base
        // constructor restores the fake proxy for the next test.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        Start();
        Play();
        // The share offer first checks the internet; a frame waits on it for real.
        Do("click GamePlayContent/ConfirmationContent/NoBtn", "wait 3");
        Assert.Equal("Please check your net connection.", Offer);
        Assert.False(Shown("GamePlayContent/SharePopup"));
    }

    [Fact]
    public void AfterSharingEachWatchedVideoOpensFiveMore()
    {
        // At 20 of 20 after sharing, the offer is a video, and watching it raises the limit to 25
        // and moves on to level 21.
        SavedProgress(20, 20, 1);
        Start();
        Play();
        Assert.StartsWith("Watch this video", Offer);
        Do("click GamePlayContent/ConfirmationContent/YesBtn");
        Assert.Equal("Level 21", Level);
        Assert.Equal(25, PlayerPrefs.GetInt("main_unlock_levels"));
    }

    [Fact]
    public void WithEveryLevelSolvedThePackLeadsBackToThePacks()
    {
        // A saved level of 29 is the last of main's 30 levels, and all of them are unlocked.
        SavedProgress(29, 999, 1);
        Start();
        Play();
        Solve("main", 29);
        Continue();
        Assert.Equal(new Language().GUESSED_ALL, Offer);
        Do("click GamePlayContent/ConfirmationContent/YesBtn");
        Assert.True(Shown("GamePackContent"));
    }

    [Fact]
    public void SkippingIntoALockedLevelChargesNothingAndOffersTheUnlock()
    {
        // Skipping at the free limit shows the unlock offer and leaves the balance at its starting
        // 50.
        SavedProgress(9, GameManager.NUM_FREE_LEVELS_MAIN, 0);
        Start();
        Play();
        Do("click GamePlayContent/MiddleArea/SkipLevelBtn");
        Assert.Equal(new Language().UNLOCK_ALL_MAIN_PACK, Offer);
        Assert.Equal("Level 10", Level);
        Assert.Equal(50, PlayerPrefs.GetInt("hint_balance"));
    }
}
