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
        Assert.Equal("50", Text("GamePlayContent/TopArea/HintBalanceBtn/HintValLabel"));
        Assert.Equal("______||", Slots());
        Assert.Equal(14, game.Find("GamePlayContent/BottomArea").transform.childCount);

        // A tile flies to the first empty slot; tapping the slot gives the letter back.
        Type("S");
        Assert.Equal("S_____||", Slots());
        Do("click GamePlayContent/MiddleArea/AnswerArea/FirstLineCont/" + game.Find("GamePlayContent/MiddleArea/AnswerArea/FirstLineCont").transform.GetChild(0).name);
        Assert.Equal("______||", Slots());
        Assert.Equal(14, Enumerable.Range(0, 14).Count(i => game.Find("GamePlayContent/BottomArea").transform.GetChild(i).gameObject.activeSelf));

        Solve("main", 0);
        Assert.Equal("Sachin Ramesh Tendulkar", Text("GamePlayContent/GameOverPrefab(Clone)/AnswerTxt"));
        Continue();
        Assert.False(Shown("GamePlayContent/GameOverPrefab(Clone)"));
        Assert.Equal("Level 2", Text("GamePlayContent/TopArea/CurrentLevel"));

        Start();
        Play();
        Assert.Equal("Level 2", Text("GamePlayContent/TopArea/CurrentLevel"));
    }

    [Fact]
    public void AFullWrongAnswerTurnsRedAndShakes()
    {
        Start();
        Play();
        Type("NIHCAS");
        Assert.Equal("NIHCAS||", Slots());
        UILabel first = game.Find("GamePlayContent/MiddleArea/AnswerArea/FirstLineCont").transform.GetChild(0).Find("AnsChar").GetComponent<UILabel>();
        Assert.Equal(Color.red, first.color);
        Assert.False(Shown("GamePlayContent/GameOverPrefab(Clone)"));
    }
}
