/*
 * Checks that each pack button on the pack screen opens that pack's own levels, and that a locked
 * pack opens the store instead. It also checks that a pack whose levels are all finished shows
 * download progress text, then plays the downloaded levels with their pictures.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PackTests : GameTest
{
    [Fact]
    public void EachPackOpensItsOwnLevelsAndALockedOneTheStore()
    {
        Start();
        Do("click GameMenuContent/PlayBtn");
        // The two arrays are parallel: button i must open pack i. This is checked by matching the
        // empty-slot count to the length of level 0's answer in that pack.
        string[] buttons = { "MainPack", "GoalKeeperPack", "MidFielderPack", "StrikerPack" };
        string[] packs = { "main", "batsmen", "bowlers", "captain" };
        for (int i = 0; i < packs.Length; i++)
        {
            Do("click GamePackContent/" + buttons[i]);
            Assert.Equal(Answer(packs[i], 0).Length, Slots().Count(c => c == '_'));
            Do("back");
        }
        // With captain's saved value at -1, the Striker button is expected to open the store
        // instead of a level.
        PlayerPrefs.SetInt("captain", -1);
        Do("click GamePackContent/StrikerPack");
        Assert.True(Shown("GamePackContent/GameStoreContent"));
    }

    [Fact]
    public void AFinishedPackDownloadsNewLevelsThatPlayWithTheBundlesPictures()
    {
        // Main's saved level is 30, which is its level count in the data file, and batsmen's is
        // 10, its own count, so both packs start out finished.
        PlayerPrefs.SetInt("main", 30);
        PlayerPrefs.SetInt("main_unlock_levels", 999);
        PlayerPrefs.SetInt("batsmen", 10);
        Start();
        game.Click("GameMenuContent/PlayBtn");
        List<string> seen = new List<string>();
        // Sixty samples 0.03 s apart cover 1.8 s, which is often enough to catch short-lived
        // progress texts as well as the last one.
        for (int i = 0; i < 60; i++)
        {
            game.Wait(0.03f);
            seen.Add(Text("GamePackContent/DownloadProgress"));
        }
        Assert.Contains("Looking for new main levels...", seen);
        Assert.Contains(seen, text => text.StartsWith("Downloading new main levels: "));
        Assert.Contains("New levels are ready!", seen);
        // Once main's levels are in, the finished batsmen pack is asked for, and has none.
        Assert.Equal("No new levels yet.", seen[seen.Count - 1]);

        Do("click GamePackContent/MainPack");
        // Saved level 30 shows as "Level 31" with picture "30"; the picture names are zero-based,
        // as level 1 shows picture "0" in the play tests.
        Assert.Equal("Level 31", Text("GamePlayContent/TopArea/CurrentLevel"));
        Assert.Equal("30", Picture("GamePlayContent/MiddleArea/GuessImg"));
        Assert.Equal(200, game.Find("GamePlayContent/MiddleArea/GuessImg").GetComponent<UITexture>().mainTexture.width);
        Type("BENSTOKES");
        Do("wait 0.5");
        Assert.Equal("Benjamin Andrew Stokes", Text("GamePlayContent/GameOverPrefab(Clone)/AnswerTxt"));
    }
}
