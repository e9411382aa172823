/*
 * End-to-end tests of the results screen after a match on a 2 x 2 grid, where Square draws all
 * four wires and a press and release leaves the board. They cover slot prefabs, rank order,
 * crowns, box-count digits, the slide-in, the music and the Next, Back, PlayAgain and Menu
 * buttons. TiedMatch sets box counts by hand before the last wire to force tied ranks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ScoresTests
{
    [Fact]
    public void ResultsShowASlotPerPlayerInRankOrderThatSlideIn()
    {
        // Four humans take one wire each, so Player 4 draws the closing wire, takes the only box
        // and ranks first with the crown; the three players without a box share ScoreNumber1.
        string log = Start(Seq(ToGame(2, Times(2, "click PlusPlayers")), Square(), "wait 1.3", "down", "up", "wait 1"));
        PlayerScoresSlotContainer[] slots = All<PlayerScoresSlotContainer>();
        Assert.Equal(4, slots.Length);
        Assert.All(slots, s => Assert.Equal("LittleSlot(Clone)", s.name));
        Assert.Equal(new[] { "Player 4", "Player 1", "Player 2", "Player 3" }, slots.Select(s => s.PlayerName.text));
        Assert.Equal(new[] { true, false, false, false }, slots.Select(s => s.CrownImage.enabled));
        Assert.Equal(new[] { "ScoreNumber0", "ScoreNumber1", "ScoreNumber1", "ScoreNumber1" }, slots.Select(s => s.ScoreImage.sprite.name));
        Assert.Equal("Player4", slots[0].PlayerImage.sprite.name);
        Assert.Equal("BoxNumber1", slots[0].PlayerBoxesNumbers[0].sprite.name);
        Assert.Null(slots[0].PlayerBoxesNumbers[1].sprite);
        Assert.Matches(@"MusicIntro plays ScoresIntro once[^\n]*\n(.*\n)*.*MusicTheme plays ScoresTheme at volume 0.5 after 3s", log);
        // Next stays disabled until the slots have slid to x 0, about three seconds later.
        Assert.False(Scores.NextButton.interactable);
        More("wait 3");
        Assert.All(slots, s => Assert.Equal(0, s.GetComponent<RectTransform>().anchoredPosition.x));
        Assert.True(Scores.NextButton.interactable);
        Start(ToScores(1.6, "click PlusPlayers"));
        Assert.All(All<PlayerScoresSlotContainer>(), s => Assert.Equal("BigSlot(Clone)", s.name));
    }

    [Fact]
    public void BoxCountsAreDrawnUnitsFirst()
    {
        Start(Seq(ToGame(2), Wire(0, 0, 1, 0), Wire(0, 1, 1, 1), Wire(0, 0, 0, 1)));
        // Two players alternate, so the second draws the closing fourth wire: 41 becomes 42, shown
        // as 2, 4 in the first slot, while 10 shows 0, 1.
        Game.Players[0].PlayerBoxes = 10;
        Game.Players[1].PlayerBoxes = 41;
        More(Seq(Wire(1, 0, 1, 1), "wait 1.3", "down", "up", "wait 1"));
        PlayerScoresSlotContainer[] slots = All<PlayerScoresSlotContainer>();
        Assert.Equal(new[] { "BoxNumber2", "BoxNumber4", null, null, null }, slots[0].PlayerBoxesNumbers.Select(i => i.sprite?.name));
        Assert.Equal(new[] { "BoxNumber0", "BoxNumber1", null, null, null }, slots[1].PlayerBoxesNumbers.Select(i => i.sprite?.name));
    }

    [Fact]
    public void NextAndBackMoveBetweenTheResultsAndThePlayAgainScreen()
    {
        Start(ToScores(1.6));
        string log = More("click Next");
        Assert.NotNull(Find<Button>("PlayAgain"));
        Assert.Null(Find<Button>("Next"));
        Assert.Contains("plays ClickButton", log);
        Assert.Contains(All<Animator>(), a => a.State == "TriangleTransitionShowAnim");
        log = More("click Back");
        Assert.NotNull(Find<Button>("Next"));
        Assert.Contains("plays CancelButton", log);
    }

    [Fact]
    public void PlayAgainKeepsThePlayersAndMenuBringsTheSetupBack()
    {
        Start(Seq(ToScores(3.5, "click Cpu2"), "click Next", "click PlayAgain", "wait 1"));
        GameController gc = Game;
        Assert.Equal(2, gc.GridSize);
        Assert.Equal(new[] { "Player 1", "CPU0" }, gc.Players.Select(p => p.PlayerSlot.PlayerName.text));
        Assert.Equal(new[] { false, true }, gc.Players.Select(p => p.CPU));
        Assert.Equal("Cpu2", gc.Players[1].PlayerSlot.PlayerIcon.sprite.name);
        // A second match ends with Menu, which must carry the setup back: the grid stays 2, so
        // MinusGrid is refused, and slot 2 is still a CPU.
        More(Seq("wait 2", Square(3.5), "wait 1.3", "down", "up", "wait 5", "click Next", "click Menu", "wait 1"));
        MenuController mc = Menu;
        Assert.Equal(2, mc.GridSize);
        Assert.Equal(new[] { false, true }, mc.MenuPlayers.Take(mc.PlayersNumber).Select(p => p.CPU));
        Assert.Equal("Players: 2\nCPU: 1", Text("InfoText"));
        Assert.Contains("MinusGrid takes no click", More("click MinusGrid"));
        Assert.Equal("2x2", Text("GridSizeText"));
        Assert.False(Find<Button>("Cpu2").interactable);
    }
}

public class ScoresRulesTests
{
    [Fact]
    public void EqualRanksSlideInTogetherAndTheLastGroupFromTheOtherSide()
    {
        // TiedMatch ends 5, 5, 3: the first player's 4 plus the closed box ties the second for
        // first place.
        TiedMatch();
        More("wait 1.3", "down", "up", "wait 0.6");
        PlayerScoresSlotContainer[] slots = All<PlayerScoresSlotContainer>();
        float X(int i) => slots[i].GetComponent<RectTransform>().anchoredPosition.x;
        // 0.6 s in, the tied pair are mid-slide together while the third slot waits at 1920; a
        // second later the pair rest at 0 and the third slides in from the negative side.
        Assert.Equal(X(0), X(1));
        Assert.InRange(X(0), 1, 1919);
        Assert.Equal(1920, X(2));
        More("wait 1");
        Assert.Equal(0, X(0));
        Assert.InRange(X(2), -1919, -1);
        More("wait 3");
        Assert.Equal(0, X(2));
    }
}
