/*
 * Plays levels of the main pack and checks them. Tiles fill the answer slots and a tapped slot
 * gives its letter back. A full wrong answer turns red, and progress survives a restart. The
 * reveal, bomb and skip power-ups cost hints and open the store when too few are left. Long
 * answers split over two lines, and the reveal button pulses after a stretch without input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void ALevelIsPlayedAndItsProgressKept()
    {
        Start();
        Play();
        Assert.Equal("0", Picture("GamePlayContent/MiddleArea/GuessImg"));
        Assert.Equal("Level 1", Text("GamePlayContent/TopArea/CurrentLevel"));
        // A new save starts with 50 hints; the power-up test below counts down from this value.
        Assert.Equal("50", Text("GamePlayContent/TopArea/HintBalanceBtn/HintValLabel"));
        Assert.Equal("______||", Slots());
        // Level 0 offers 14 tiles, which is also the longest name length allowed in the level-file
        // test.
        Assert.Equal(14, game.Find("GamePlayContent/BottomArea").transform.childCount);

        // A tile flies to the first empty slot; tapping the slot gives the letter back.
        Type("S");
        Assert.Equal("S_____||", Slots());
        // Clicks the first first-line slot by its object name. This returns the S to its tile, and
        // all 14 tiles are active again afterwards.
        Do("click GamePlayContent/MiddleArea/AnswerArea/FirstLineCont/" + game.Find("GamePlayContent/MiddleArea/AnswerArea/FirstLineCont").transform.GetChild(0).name);
        Assert.Equal("______||", Slots());
        Assert.Equal(14, Enumerable.Range(0, 14).Count(i => game.Find("GamePlayContent/BottomArea").transform.GetChild(i).gameObject.activeSelf));

        Solve("main", 0);
        Assert.Equal("Sachin Ramesh Tendulkar", Text("GamePlayContent/GameOverPrefab(Clone)/AnswerTxt"));
        Continue();
        Assert.False(Shown("GamePlayContent/GameOverPrefab(Clone)"));
        Assert.Equal("Level 2", Text("GamePlayContent/TopArea/CurrentLevel"));

        // Starting again on the same save folder must resume at level 2.
        Start();
        Play();
        Assert.Equal("Level 2", Text("GamePlayContent/TopArea/CurrentLevel"));
    }

    [Fact]
    public void AFullWrongAnswerTurnsRedAndShakes()
    {
        Start();
        Play();
        // These are the answer's six letters in the wrong order, so all slots fill but the answer
        // is wrong.
        Type("NIHCAS");
        Assert.Equal("NIHCAS||", Slots());
        UILabel first = game.Find("GamePlayContent/MiddleArea/AnswerArea/FirstLineCont").transform.GetChild(0).Find("AnsChar").GetComponent<UILabel>();
        Assert.Equal(Color.red, first.color);
        Assert.False(Shown("GamePlayContent/GameOverPrefab(Clone)"));
    }

    string Balance { get { return Text("GamePlayContent/TopArea/HintBalanceBtn/HintValLabel"); } }

    /// <summary>
    /// Joins the OptChar labels of the active tiles in child order, leaving out tiles the bomb or
    /// the slots have taken.
    /// </summary>
    string ShownLetters()
    {
        Transform tiles = game.Find("GamePlayContent/BottomArea").transform;
        string letters = string.Empty;
        for (int i = 0; i < tiles.childCount; i++)
            if (tiles.GetChild(i).gameObject.activeSelf) letters += tiles.GetChild(i).Find("OptChar").GetComponent<UILabel>().text;
        return letters;
    }

    [Fact]
    public void PowerUpsCostHintsAndTooFewOpenTheStore()
    {
        Start();
        Play();
        // Worked costs from a balance of 50: reveal 5 (50→45, one slot filled), bomb 10 (45→35,
        // 14→11 tiles), and skip 20 (35→15).
        Do("click GamePlayContent/MiddleArea/RevealBtn");
        Assert.Equal("45", Balance);
        Assert.Equal(5, Slots().Count(c => c == '_'));

        Do("click GamePlayContent/MiddleArea/BombBtn");
        Assert.Equal("35", Balance);
        Assert.Equal(11, ShownLetters().Length);

        Do("click GamePlayContent/MiddleArea/SkipLevelBtn");
        Assert.Equal("15", Balance);
        Assert.Equal("Level 2", Text("GamePlayContent/TopArea/CurrentLevel"));
        // With 15 hints left, a second skip stays on level 2 and opens the store. The saved
        // balance is still 15.
        Do("click GamePlayContent/MiddleArea/SkipLevelBtn");
        Assert.Equal("Level 2", Text("GamePlayContent/TopArea/CurrentLevel"));
        Assert.True(Shown("GamePlayContent/GameStoreContent"));
        Assert.Equal(15, PlayerPrefs.GetInt("hint_balance"));
    }

    [Fact]
    public void BombsNeverRemoveALetterOfTheAnswer()
    {
        // Starting from 100, five bombs at 10 each leave 60, and must leave exactly the answer's
        // letters as tiles.
        PlayerPrefs.SetInt("hint_balance", 100);
        Start();
        Play();
        for (int i = 0; i < 5; i++) Do("click GamePlayContent/MiddleArea/BombBtn");
        string left = ShownLetters();
        foreach (char letter in Answer("main", 0))
        {
            Assert.Contains(letter, left);
            // Each answer letter removes a single occurrence, so a repeated letter needs as many
            // tiles as it has places in the answer.
            left = left.Remove(left.IndexOf(letter), 1);
        }
        Assert.Equal(string.Empty, left);
        Assert.Equal("60", Balance);
    }

    [Fact]
    public void ARevealThatFindsNoTileCostsNothing()
    {
        Start();
        Play();
        // Every N goes into the first slots, so the last slot's N has no tile left to reveal.
        while (ShownLetters().Contains("N")) Type("N");
        int filled = Slots().Count(char.IsLetter);
        // Fills up to exactly five letters with tiles other than N, leaving only the sixth slot
        // empty.
        Type(ShownLetters().Replace("N", "").Substring(0, 5 - filled));
        Assert.Equal("_||", Slots().Substring(5));
        Do("click GamePlayContent/MiddleArea/RevealBtn");
        Assert.Equal("50", Balance);
        Assert.Equal("_||", Slots().Substring(5));
    }

    [Theory]
    [InlineData(1, "__|_____|")]
    [InlineData(3, "__________|__|")]
    [InlineData(4, "__|__________|")]
    public void AnswersAreSplitOverTwoLines(int level, string slots)
    {
        PlayerPrefs.SetInt("main", level);
        Start();
        Play();
        Assert.Equal(slots, Slots());
    }

    [Fact]
    public void AfterThirtyIdleSecondsTheRevealButtonPulsesUntilATap()
    {
        Start();
        Play();
        TweenScale pulse = game.Find("GamePlayContent/MiddleArea/RevealBtn").GetComponent<TweenScale>();
        // After 29 s the pulse is still off, and after 30.2 s it is on. A tap turns it off and
        // puts the scale x back at 1.
        Do("wait 29");
        Assert.False(pulse.enabled);
        Do("wait 1.2");
        Assert.True(pulse.enabled);
        Type("S");
        Assert.False(pulse.enabled);
        Assert.Equal(1f, pulse.transform.localScale.x);
    }
}
