/*
 * Drives the main menu through Play's typed commands. Each test starts a fresh game with Start,
 * may continue it with More, and then checks texts, button interactability and MenuController
 * fields. Start and More return everything printed meanwhile, so the log is searched for sounds
 * and refused clicks. The last Menu test follows the chosen setup into the loaded game scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void StartOpensTheMenuWithOneAudioControllerTheTransitionAndTheTheme()
    {
        Start("wait 0.1");
        Assert.Contains(All<Animator>(), a => a.State == "TriangleTransitionShowAnim");
        string log = More("wait 1");
        Assert.Single(All<AudioController>());
        Assert.Contains("MusicTheme plays MenuTheme", log);
        // A fresh menu holds two humans on a 5x5 grid, which is why Play.ToGame counts its grid
        // clicks away from 5.
        Assert.Equal("Players: 2\nCPU: 0", Text("InfoText"));
        Assert.Equal("5x5", Text("GridSizeText"));
    }

    [Fact]
    public void ASlotSwitchesBetweenHumanAndCpu()
    {
        Start("click Cpu2");
        Assert.Equal("Players: 2\nCPU: 1", Text("InfoText"));
        Assert.False(Find<Button>("Cpu2").interactable);
        Assert.True(Find<Button>("Player2").interactable);
        More("click Player2");
        Assert.Equal("Players: 2\nCPU: 0", Text("InfoText"));
    }

    [Fact]
    public void PlayersAreAddedAndRemovedBetweenOneAndSix()
    {
        Start(Times(4, "click PlusPlayers"));
        Assert.Equal("Players: 6\nCPU: 0", Text("InfoText"));
        Assert.False(Find<Button>("PlusPlayers").interactable);
        Assert.NotNull(Find<Button>("Cpu6"));
        string log = More(Times(6, "click MinusPlayers"));
        Assert.Contains("MinusPlayers takes no click", log);
        Assert.Equal("Players: 1\nCPU: 0", Text("InfoText"));
        Assert.Null(Find<Button>("Cpu2"));
    }

    [Fact]
    public void ARemovedCpuSlotComesBackAsHuman()
    {
        // Slot 3 is made a CPU, removed and added back, and must return as a human: the CPU flag
        // of a removed slot is not kept (index 2 is the third slot).
        Start("click PlusPlayers", "click Cpu3", "click MinusPlayers", "click PlusPlayers");
        Assert.Equal("Players: 3\nCPU: 0", Text("InfoText"));
        Assert.False(Menu.MenuPlayers[2].CPU);
        Assert.False(Find<Button>("Player3").interactable);
    }

    [Fact]
    public void HeldGridButtonsRepeatAndStopAtTheBound()
    {
        // A 3 s hold takes 5 to 8; a 5 s hold on minus then stops at 2, the lower bound, where one
        // more click is refused.
        Start("hold PlusGrid 3");
        Assert.Equal(8, Menu.GridSize);
        Assert.Equal("8x8", Text("GridSizeText"));
        string log = More("hold MinusGrid 5", "click MinusGrid");
        Assert.Equal(2, Menu.GridSize);
        Assert.Contains("MinusGrid takes no click", log);
    }

    [Fact]
    public void StartingAMatchHandsTheSetupToTheGame()
    {
        Start("click Cpu2", "click PlusPlayers", "click PlusGrid", "click Start", "wait 1");
        GameController gc = Game;
        Assert.Equal(1, Engine.LoadedScene);
        Assert.Equal(6, gc.GridSize);
        Assert.Equal(new[] { false, true, false }, gc.Players.Select(p => p.CPU));
        Assert.Equal(new[] { "Player1", "Cpu2", "Player3" }, gc.Players.Select(p => p.PlayerSlot.PlayerIcon.sprite.name));
        Assert.Equal(3, All<PlayerSlotContainer>().Length);
    }
}

public class MenuRulesTests
{
    [Fact]
    public void AHeldPlusStopsAtTheGridCap()
    {
        Start();
        // Setting the field skips the long climb; a 6 s hold adds dozens of steps (see
        // HoldingButtonTests), so ending at exactly 99999 shows the cap stops it.
        Menu.GridSize = 99997;
        More("hold PlusGrid 6");
        Assert.Equal(99999, Menu.GridSize);
        Assert.Equal("99999x99999", Text("GridSizeText"));
        Assert.False(Find<Button>("PlusGrid").interactable);
    }

    [Fact]
    public void OneOrSixPlayersReachTheGame()
    {
        Start("click MinusPlayers", "click Start", "wait 1");
        Assert.Single(Game.Players);
        Assert.Single(All<PlayerSlotContainer>());
        Start(Seq(Times(4, "click PlusPlayers"), "click Cpu6", "click Start", "wait 1"));
        Assert.Equal(6, Game.Players.Count);
        Assert.Equal(6, All<PlayerSlotContainer>().Length);
        Assert.True(Game.Players[5].CPU);
    }
}

public class HoldingButtonTests
{
    [Fact]
    public void TheRepeatFiresOnPressAndSpeedsUpWhileHeld()
    {
        Start("hold PlusGrid 0.02");
        Assert.Equal(6, Menu.GridSize);
        // Each More makes a new hold: 2 s adds two steps (6 to 8), but 6 s adds 31 (8 to 39), so
        // repeats come faster the longer one hold lasts.
        More("hold PlusGrid 2");
        Assert.Equal(8, Menu.GridSize);
        More("hold PlusGrid 6");
        Assert.Equal(39, Menu.GridSize);
    }
}
