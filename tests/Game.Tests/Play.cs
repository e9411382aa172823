using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Drives the example's scenes with typed commands, as a user does, and reads what the scripts set.</summary>
static class Play
{
    /// <summary>Starts the game anew and runs the commands; returns what was printed.</summary>
    public static string Start(params string[] commands) => Run(() => Scenes.Start(), commands);

    /// <summary>Runs more commands in the running game; returns what was printed.</summary>
    public static string More(params string[] commands) => Run(() => { }, commands);

    static string Run(Action first, string[] commands)
    {
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            first();
            foreach (string command in commands) Commands.Run(command);
        }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    public static string[] Seq(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

    public static string[] Times(int count, string command) => Enumerable.Repeat(command, count).ToArray();

    /// <summary>From the menu, after its own commands, into a match on a grid of the given size.</summary>
    public static string[] ToGame(int grid, params string[] menu)
        => Seq(menu, Times(Math.Abs(grid - 5), grid < 5 ? "click MinusGrid" : "click PlusGrid"), "click Start", "wait 3");

    /// <summary>Drags from one dot to another, then lets the game run.</summary>
    public static string[] Wire(int x1, int y1, int x2, int y2, double wait = 1.6)
        => new[] { $"point {x1} {y1}", "down", $"point {x2} {y2}", "up", $"wait {wait}" };

    /// <summary>Every wire of a 2 x 2 grid: bottom, top, left, right.</summary>
    public static string[] Square(double wait = 1.6)
        => Seq(Wire(0, 0, 1, 0, wait), Wire(0, 1, 1, 1, wait), Wire(0, 0, 0, 1, wait), Wire(1, 0, 1, 1, wait));

    /// <summary>A match on a 2 x 2 grid through to the results, slid in.</summary>
    public static string[] ToScores(double wait, params string[] menu)
        => Seq(ToGame(2, menu), Square(wait), "wait 1.3", "down", "up", "wait 5");

    /// <summary>Three humans on a 2 x 2 grid; the first takes the box, and the counts end 5, 5 and 3.</summary>
    public static void TiedMatch()
    {
        Start(Seq(ToGame(2, "click PlusPlayers"), Wire(0, 0, 1, 0), Wire(0, 1, 1, 1), Wire(0, 0, 0, 1)));
        Game.Players[0].PlayerBoxes = 4;
        Game.Players[1].PlayerBoxes = 5;
        Game.Players[2].PlayerBoxes = 3;
        More(Wire(1, 0, 1, 1, 0.1));
    }

    public static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    public static T Find<T>(string name) where T : Component => All<T>().FirstOrDefault(c => c.name == name);

    public static string Text(string name) => Find<Text>(name).text;

    public static GameController Game => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

    public static MenuController Menu => GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();

    public static ScoresController Scores => GameObject.FindGameObjectWithTag("ScoresController").GetComponent<ScoresController>();

    public static AudioController Audio => All<AudioController>().Single();

    /// <summary>How many wires are drawn.</summary>
    public static int Drawn(GameController gc)
        => gc.HorizontalWires.Cast<SpriteRenderer>().Count(w => w.sprite != gc.HorizontalWire)
         + gc.VerticalWires.Cast<SpriteRenderer>().Count(w => w.sprite != gc.VerticalWire);
}
