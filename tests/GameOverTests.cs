using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    const string PANEL = "GamePlayContent/GameOverPrefab(Clone)/";

    /// <summary>The picture's screenshot goes with the message.</summary>
    void AssertScreenshotShared()
    {
        Assert.StartsWith("whatsapp://", LastUrl);
        Assert.Contains(Uri.EscapeDataString("file://" + save + "/GTCS.png"), LastUrl);
        Assert.Equal(300, BinaryPrimitives.ReadInt32BigEndian(File.ReadAllBytes(save + "/GTCS.png").AsSpan(16)));
    }

    [Fact]
    public void AWinIsCongratulatedAndShared()
    {
        Start();
        Play();
        Solve("main", 0);
        Assert.Contains(Text(PANEL + "TopTxt"), new Language().CONG_ARRAY);
        Assert.Equal("Sachin Ramesh Tendulkar", Text(PANEL + "AnswerTxt"));
        Assert.True(Shown(PANEL + "ShareAchievements"));
        Assert.False(Shown(PANEL + "OurMoreGames"));

        Do("click " + PANEL + "ShareAchievements/FbShareBtn");
        Assert.StartsWith("https://www.facebook.com/", LastUrl);
        Assert.Contains("level%201", LastUrl);
        Do("click " + PANEL + "ShareAchievements/TwitterShareBtn");
        Assert.StartsWith("https://twitter.com/", LastUrl);
        Do("click " + PANEL + "ShareAchievements/WhatsAppBtn");
        AssertScreenshotShared();
    }

    [Fact]
    public void EveryFifthWinShowsTheMoreGamesArtAndPanel()
    {
        Start();
        Play();
        for (int level = 0; level < 5; level++)
        {
            if (level > 0) Continue();
            Solve("main", level);
        }
        Assert.True(Shown(PANEL + "OurMoreGames"));
        Assert.Contains(Picture(PANEL + "OurMoreGames/GameTexture"), new[] { "1", "2", "3", "4" });
        Do("click " + PANEL + "OurMoreGames/MoreGameBtn");
        Assert.False(Shown("GamePlayContent"));
        Do("click MoreGamesPrefab(Clone)/CloseBtn");
        Assert.True(Shown("GamePlayContent"));
        Assert.False(Shown("MoreGamesPrefab(Clone)"));
    }

    [Fact]
    public void FriendsAreAskedForHelpOnTheLevel()
    {
        PlayerPrefs.SetInt("main", 2);
        Start();
        Play();
        Do("click GamePlayContent/ShareArea/FbBtn");
        Assert.StartsWith("https://www.facebook.com/", LastUrl);
        Assert.Contains("level%203", LastUrl);
        Do("click GamePlayContent/ShareArea/TwitterBtn");
        Assert.StartsWith("https://twitter.com/", LastUrl);
        Do("click GamePlayContent/ShareArea/WhatsAppBtn");
        AssertScreenshotShared();
        Assert.Contains("GamePlay/Options/WhatsApp button selected", GameManager.Instance.GoogleAnalytics.events);
    }
}
