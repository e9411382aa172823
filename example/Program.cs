// The start of the game: loads scene 0, then runs frames with the user's typed commands, one a line,
// until the end of input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Main passes debug mode on when --debug appears anywhere among the arguments; an empty or
        // blank input line still reaches Run, which ignores it.
        Scenes.Start(args.Contains("--debug"));
        string line;
        while ((line = Console.ReadLine()) != null) Commands.Run(line);
    }
}

/// <summary>
/// Each command drives the pointer, buttons or keys through Input and Engine and then runs frames,
/// so its effects show only after Engine.Step has run.
/// </summary>
public static class Commands
{
    /// <summary>Runs one typed command; a command runs at least one frame.</summary>
    public static void Run(string line)
    {
        // Runs of spaces count as one separator, so a line of only spaces gives no words and is
        // skipped without running a frame.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        float a = 0, b = 0;
        // These flags decide which command shapes match: one is a single numeric argument, two is
        // two numeric arguments, nameAndNumber a name followed by a number. For "hold Start 0.5",
        // two is false because Start is no number, but nameAndNumber still sets b to 0.5. Numbers
        // are read in the invariant culture, so the decimal mark is a dot.
        bool one = w.Length == 2 && Number(w[1], out a);
        bool two = w.Length == 3 && Number(w[1], out a) && Number(w[2], out b);
        bool nameAndNumber = w.Length == 3 && Number(w[2], out b);
        switch (w[0])
        {
            case "click" when w.Length == 2: Press(w[1], 0); break;
            case "hold" when nameAndNumber: Press(w[1], b); break;
            case "slide" when nameAndNumber: Slide(w[1], b); break;
            // The key name must parse as a KeyCode member name. The key is held for b seconds of
            // frames, then released with one more frame so the release can be seen.
            case "key" when nameAndNumber && Enum.TryParse(w[1], out KeyCode key):
                Input.SetKey(key, true);
                Frames(b);
                Input.SetKey(key, false);
                Frames(0);
                break;
            case "point" when two: Point((int)a, (int)b); break;
            case "mouse" when two: Input.mousePosition = new Vector3(a, b, 0); Frames(0); break;
            case "down" when w.Length == 1: Input.SetMouseButton(true); Frames(0); break;
            case "up" when w.Length == 1: Input.SetMouseButton(false); Frames(0); break;
            case "wait" when one: Frames(a); break;
            // A frame runs before printing, so the listing shows the state after that frame has
            // been processed.
            case "show" when w.Length <= 2: Frames(0); Show(w.Length == 2 ? w[1] : null); break;
            // A known command with the wrong number or kind of arguments also lands here, such as
            // "wait" with no number.
            default: Console.WriteLine("Not a command: " + line); break;
        }
    }

    static bool Number(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static void Frames(float seconds)
    {
        // Seconds become a frame count rounded to the nearest whole and never below one: with a
        // frame time of 0.02 s, 0.5 gives 25 frames, and 0 or 0.005 gives 1.
        int count = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>
    /// Gives the first component of type T on an object with exactly that name, or null; with
    /// duplicate names the order FindObjectsOfType returns decides which one wins.
    /// </summary>
    static T Find<T>(string name) where T : Component
        => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

    static void Press(string name, float seconds)
    {
        Selectable button = Find<Selectable>(name);
        if (button == null) { Console.WriteLine("No active button " + name); return; }
        // A button that refuses the press still gets one frame, so even a failed click advances
        // the game.
        if (!Engine.Press(button)) { Console.WriteLine(name + " takes no click"); Frames(0); return; }
        // The release comes after the hold time and gets its own frame, in which the effects of
        // the click run.
        Frames(seconds);
        Engine.Release(button);
        Frames(0);
    }

    static void Slide(string name, float value)
    {
        Slider slider = Find<Slider>(name);
        // Only an interactable slider is changed, and its value is set through Engine.Guard so an
        // exception from its listeners is printed rather than stopping the program. One frame runs
        // in every case.
        if (slider == null) Console.WriteLine("No active slider " + name);
        else if (!slider.interactable) Console.WriteLine(name + " takes no drag");
        else Engine.Guard(() => slider.value = value);
        Frames(0);
    }

    static void Point(int x, int y)
    {
        GameController gc = GameObject.FindGameObjectWithTag("GameController")?.GetComponent<GameController>();
        // Rejects a missing controller, a grid not yet built and coordinates outside 0 to
        // GridSize-1; no frame runs then.
        if (gc == null || gc.Points == null || x < 0 || y < 0 || x >= gc.GridSize || y >= gc.GridSize)
        {
            Console.WriteLine($"No dot {x} {y}");
            return;
        }
        // Puts the pointer on the dot's screen position; in the next frame the engine's mouse
        // handling finds the pointer over that dot.
        Input.mousePosition = gc.MainCamera.WorldToScreenPoint(gc.Points[x, y].transform.position);
        Frames(0);
    }

    /// <summary>Prints what is on screen, of the object NAME and below, or of every object.</summary>
    static void Show(string name)
    {
        // With no name, every root object is listed. With a name, each object of that name becomes
        // a root, so one nested below another of the same name is printed twice.
        List<Transform> roots = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => name == null ? t.parent == null : t.name == name).ToList();
        if (roots.Count == 0) Console.WriteLine("No active object " + name);
        foreach (Transform t in roots) Show(t, 0);
    }

    static void Show(Transform t, int depth)
    {
        // An object that is itself turned off is skipped with its whole subtree.
        if (!t.gameObject.activeSelf) return;
        var parts = new List<string>();
        foreach (Component c in t.GetComponents<Component>())
        {
            // Line breaks in text become " | " so that each object stays on one output line.
            if (c is Text text) parts.Add("\"" + text.text.Replace("\n", " | ") + "\"");
            // An image is listed only when it would be seen: enabled, with a sprite, and not fully
            // transparent.
            if (c is Image image && image.enabled && image.sprite != null && image.color.a > 0) parts.Add("sprite " + image.sprite.name);
            if (c is SpriteRenderer r && r.sprite != null) parts.Add($"sprite {r.sprite.name} at {(Vector2)r.transform.position}");
            // Slider is tested before the general Selectable, so a slider is not also reported as
            // a button.
            if (c is Slider slider) parts.Add("slider " + slider.value + (slider.interactable ? "" : " (disabled)"));
            else if (c is Selectable s) parts.Add(s.interactable ? "button" : "button (takes no click)");
            if (c is AudioSource audio && audio.Playing != null) parts.Add("plays " + audio.Playing.name);
            if (c is Animator animator && animator.State != null) parts.Add("anim " + animator.State);
            if (c is Camera camera) parts.Add($"camera at {(Vector2)camera.transform.position} size {camera.orthographicSize}");
            // Rect positions at the origin are left out to keep the listing short.
            if (c is RectTransform rect && (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0)) parts.Add("at " + rect.anchoredPosition);
        }
        // Each level of depth indents the line by two spaces.
        Console.WriteLine(new string(' ', depth * 2) + t.name + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }
}
