/*
 * Plays scripted games and checks the state and the printed log they leave. Most tests open a run
 * with Start, which takes command strings such as "click Cpu2", "point 0 0", "down" or "key
 * RightArrow 0.5" and returns the log, then continue it with More. Seq, ToGame, Wire and Square
 * build those commands, and Game, Audio, Find, All, Text and Drawn read the result. One test calls
 * Start twice, so each Start must begin a fresh run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests
{
    [Fact]
    public void SetupMakesTheGridNamesInfoClockMusicAndTheFirstTurn()
    {
        // The clock is read before and after the run, so the check below still passes when a
        // minute rolls over during it.
        System.DateTime before = System.DateTime.Now;
        string log = Start("click Cpu2", "click Start", "wait 1.2");
        System.DateTime after = System.DateTime.Now;
        GameController gc = Game;
        // The default grid is 5x5, which gives 25 dots; 5 rows of 4 horizontal wires plus 5
        // columns of 4 vertical ones make 40 wires.
        Assert.Equal(25, gc.Points.Length);
        Assert.Equal(40, gc.HorizontalWires.Length + gc.VerticalWires.Length);
        Assert.Equal(new[] { "Player 1", "CPU0" }, gc.Players.Select(p => p.PlayerSlot.PlayerName.text));
        Assert.Equal("Players: 2\nCPU's: 1\n\nZoom: 1/1\n\nGrid size: \n5x5", gc.Info.text);
        Assert.Contains(gc.HourDigit.text + ":" + gc.MinuteDigit.text, new[] { before.ToString("HH:mm"), after.ToString("HH:mm") });
        // The (.*\n)* part lets any lines stand between the intro line and the theme line, so only
        // their order is checked.
        Assert.Matches(@"MusicIntro plays InGameIntro once[^\n]*\n(.*\n)*.*MusicTheme plays InGameTheme at volume 0.5 after 3s", log);
        Assert.True(gc.NewPlayerSlot.gameObject.activeSelf);
        Assert.Equal("Player 1", Text("NewPlayerName"));
        Assert.False(gc.CanControl);
        More("wait 1.5");
        Assert.True(gc.CanControl);
    }

    [Fact]
    public void ADragOntoANeighbourDrawsTheWireAndOntoAnotherDotIsRestricted()
    {
        Start(Seq(ToGame(3), Wire(0, 0, 1, 0)));
        GameController gc = Game;
        Assert.Equal("HorizontalRedWire", gc.HorizontalWires[0, 0].sprite.name);
        // Dots (0,0) and (2,2) are not neighbours, so the drag shows the restricted marker and the
        // release adds no wire.
        More("point 0 0", "down", "point 2 2");
        Assert.NotNull(Find<SpriteRenderer>("RestrictedPoint(Clone)"));
        More("up", "wait 0.1");
        Assert.Equal(1, Drawn(gc));
        Assert.True(gc.CanControl);
    }

    /// <summary>
    /// These are the four sides of the box with corners (0,0) and (1,1). The first three close
    /// nothing and each passes the turn, so the fourth comes from Players[1], who draws in blue.
    /// </summary>
    static readonly string[] BoxInFourMoves = Seq(ToGame(3), Wire(0, 0, 1, 0), Wire(0, 0, 0, 1), Wire(1, 0, 1, 1), Wire(0, 1, 1, 1, 0.1));

    [Fact]
    public void ClosingABoxScoresAndKeepsTheTurnAndAnOpenWirePassesIt()
    {
        string log = Start(BoxInFourMoves);
        GameController gc = Game;
        Assert.Single(All<SpriteRenderer>(), r => r.sprite?.name == "BlueBox");
        Assert.Equal(1, gc.Players[1].PlayerBoxes);
        Assert.Equal("1", gc.Players[1].PlayerSlot.PlayerBoxNumber.text);
        Assert.Contains("plays CreateBox once", log);
        // The scorer keeps the turn, so this vertical wire is blue. It closes nothing, so the turn
        // passes back to Player 1.
        More(Wire(2, 0, 2, 1, 0.1));
        Assert.Equal("VerticalBlueWire", gc.VerticalWires[2, 0].sprite.name);
        Assert.Equal("Player 1", Text("NewPlayerName"));
    }

    [Fact]
    public void ACpuDrawsFreeWiresAgainWhileItClosesBoxes()
    {
        // A 3x3 grid has 3 rows and 3 columns of 2 wires each, 12 in all, and 4 boxes. The checks
        // below therefore mean every wire was drawn and Players[0] took every box.
        string log = Start(Seq(ToGame(3, "click Cpu1", "click MinusPlayers"), "wait 30"));
        GameController gc = Game;
        Assert.Contains("plays CpuTurnClip", log);
        Assert.Equal(12, Drawn(gc));
        Assert.Equal(4, gc.Players[0].PlayerBoxes);
        Assert.True(gc.GameOverAnim.gameObject.activeSelf);
    }

    [Fact]
    public void TakingTheLastBoxRanksThePlayersAndAClickGoesToTheScores()
    {
        string log = Start(Seq(ToGame(2), Square()));
        GameController gc = Game;
        Assert.Equal(new[] { 1, 0 }, gc.Players.Select(p => p.PlayerScore));
        Assert.Equal("PlayerScoreNumber1", gc.Players[0].PlayerSlot.PlayerIconNumber.sprite.name);
        Assert.Equal("PlayerSlotScored", gc.Players[0].PlayerSlot.GetComponent<Image>().sprite.name);
        Assert.True(gc.GameOverAnim.gameObject.activeSelf);
        Assert.Contains("plays GameOverFanfareClip", log);
        More("wait 1.3", "down", "up", "wait 1");
        Assert.Equal(2, Engine.LoadedScene);
    }

    [Fact]
    public void ArrowKeysAndButtonsPanOnlyAZoomedInView()
    {
        Start(Seq(ToGame(12), "key RightArrow 0.5"));
        Transform camera = Game.MainCamera.transform;
        // At zoom 3 of 3 the camera's x stays at 13 × aspect − 13 after half a second of
        // RightArrow, so the full view does not pan.
        Assert.Equal(13 * Game.MainCamera.aspect - 13, camera.position.x, 3);
        More("click PlusZoom");
        float x = camera.position.x, y = camera.position.y;
        More("key RightArrow 0.5");
        // Half a second of the key moves the camera between 0.4 and 0.6 units, about one unit per
        // second.
        Assert.InRange(camera.position.x, x + 0.4f, x + 0.6f);
        More("hold UpArrow 0.5");
        Assert.True(camera.position.y > y);
        float panX = camera.position.x - x, panY = camera.position.y;
        More("click PlusZoom");
        // Zooming in again moves x to the level-1 value 7 × aspect − 7 plus the same pan, and y
        // keeps its pan, so zooming does not undo panning.
        Assert.Equal(7 * Game.MainCamera.aspect - 7 + panX, camera.position.x, 3);
        Assert.Equal(panY, camera.position.y, 3);
    }

    [Fact]
    public void ZoomStepsBetweenLevelOneAndTheGridMaximum()
    {
        Start(ToGame(12));
        GameController gc = Game;
        // A grid of 12 opens at its top level, 3, with orthographic size 13, and zooming out is
        // disabled there. Two steps in reach level 1 at size 7, where zooming in is disabled.
        Assert.Equal((3, 3), (gc.ZoomLevel, gc.ZoomMaxLevel));
        Assert.False(gc.MinusZoomButton.interactable);
        More("click PlusZoom", "key Plus 0.02");
        Assert.Equal(1, gc.ZoomLevel);
        Assert.Equal(7, gc.MainCamera.orthographicSize);
        Assert.False(gc.PlusZoomButton.interactable);
        Assert.Contains("Zoom: 1/3", gc.Info.text);
        More("key Minus 0.02", "click MinusZoom");
        Assert.Equal(3, gc.ZoomLevel);
        Assert.Equal(13, gc.MainCamera.orthographicSize);
        Assert.False(gc.MinusZoomButton.interactable);
    }

    [Fact]
    public void PauseNamesThePlayerResumesAndQuitsToTheMenuWithTheSameAudio()
    {
        Start(ToGame(3));
        AudioController ac = Audio;
        More("key Escape 0.02");
        Assert.True(Game.PauseMenu.activeSelf);
        Assert.Equal("Player 1 has paused the game.", Text("PlayerPauseText"));
        More("click Resume");
        Assert.False(Game.PauseMenu.activeSelf);
        Assert.False(ac.OnMenu);
        // The audio controller read before pausing is the same instance after quitting to scene 0,
        // through Audio and through Menu's field, so it outlives the scene load.
        More("click Pause", "click Quit", "wait 1");
        Assert.Equal(0, Engine.LoadedScene);
        Assert.Same(ac, Menu.ac);
        Assert.Same(ac, Audio);
    }
}

public class GameRulesTests
{
    [Fact]
    public void AWireOnTheBorderClosesOnlyItsOneBox()
    {
        // The box with corners (1,1) and (2,2) touches the grid's edge. The last wire runs along
        // column 2, the border of a 3x3 grid, so it has a box on one side only.
        string log = Start(Seq(ToGame(3), Wire(1, 2, 2, 2), Wire(1, 1, 2, 1), Wire(1, 1, 1, 2), Wire(2, 1, 2, 2, 0.1)));
        Assert.Equal(1, Game.Players[1].PlayerBoxes);
        Assert.Single(All<SpriteRenderer>(), r => r.sprite?.name == "BlueBox");
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void OneWireClosesTwoBoxesAtOnce()
    {
        // Boxes (0,0)-(1,1) and (1,0)-(2,1) each get three sides first and none closes, so turns
        // alternate. The seventh wire, their shared side (1,0)-(1,1), falls to Players[0] and
        // closes both.
        string log = Start(Seq(ToGame(3), Wire(0, 0, 1, 0), Wire(0, 0, 0, 1), Wire(0, 1, 1, 1),
            Wire(1, 0, 2, 0), Wire(2, 0, 2, 1), Wire(1, 1, 2, 1), Wire(1, 0, 1, 1, 0.1)));
        Assert.Equal(2, Game.Players[0].PlayerBoxes);
        Assert.Equal(2, All<SpriteRenderer>().Count(r => r.sprite?.name == "RedBox"));
        Assert.Contains("plays CreateBoxes", log);
        Assert.True(Game.CanControl);
    }

    [Fact]
    public void ADrawnWireIsRefusedAndAReleaseOverNoDotDrawsNothing()
    {
        Start(Seq(ToGame(3), Wire(0, 0, 1, 0), "point 1 0", "down", "point 0 0"));
        Assert.NotNull(Find<SpriteRenderer>("RestrictedPoint(Clone)"));
        // Before the release, the mouse moves to screen point 1900, 1000, where there is no dot.
        // Split gives one more piece than there are matches, so subtracting 1 counts two
        // DeselectWireClip plays.
        string log = More("up", "point 1 1", "down", "point 2 1", "mouse 1900 1000", "up", "wait 0.1");
        Assert.Equal(1, Drawn(Game));
        Assert.Equal(2, log.Split("plays DeselectWireClip").Length - 1);
        Assert.True(Game.CanControl);
    }

    [Fact]
    public void TiedBoxCountsShareARankAndSkipTheNext()
    {
        TiedMatch();
        Assert.Equal(new[] { 0, 0, 2 }, Game.Players.Select(p => p.PlayerScore));
        Assert.Equal("PlayerScoreNumber2", Game.Players[2].PlayerSlot.PlayerIconNumber.sprite.name);
    }

    [Fact]
    public void ZoomStepsAndPanningFollowTheGridSize()
    {
        Start(ToGame(10));
        // A grid of 10 opens at its top zoom, so RightArrow leaves x unchanged. A grid of 30 opens
        // at level 5 of 6, so the same key pans.
        Assert.Equal((2, 2, 11f), (Game.ZoomLevel, Game.ZoomMaxLevel, Game.MainCamera.orthographicSize));
        float x = Game.MainCamera.transform.position.x;
        More("key RightArrow 0.5");
        Assert.Equal(x, Game.MainCamera.transform.position.x);
        Start(ToGame(30));
        Assert.Equal((5, 6, 26f), (Game.ZoomLevel, Game.ZoomMaxLevel, Game.MainCamera.orthographicSize));
        x = Game.MainCamera.transform.position.x;
        More("key RightArrow 0.5");
        Assert.True(Game.MainCamera.transform.position.x > x);
    }

    [Fact]
    public void PanningStopsAtTheGridsEdge()
    {
        // After two zoom-ins to level 1, twenty seconds of LeftArrow and UpArrow push the camera
        // to its limits: x − 7 × aspect ends at −13, and y + 7 ends at 13.
        Start(Seq(ToGame(12), "click PlusZoom", "click PlusZoom", "key LeftArrow 20", "hold UpArrow 20"));
        Camera camera = Game.MainCamera;
        Assert.Equal(-13 + 7 * camera.aspect, camera.transform.position.x, 3);
        Assert.Equal(6, camera.transform.position.y, 3);
    }
}
