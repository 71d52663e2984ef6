using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. Registers the assets and the two scenes, loads
/// "MainMenu", then reads commands, one a line, from standard input or from the file named as
/// the argument, until `quit`, the end of the input, or the game quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        using TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Host.Start();
        Console.WriteLine("MainMenu loaded. Commands: " + Host.Commands);
        string line;
        while (!Host.Quit && (line = input.ReadLine()) != null)
        {
            string output = Host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}

/// <summary>The Unity player's part: scenes, frames in simulated time, and the player's commands.</summary>
public static class Host
{
    public const string Commands = "show [PATH], click PATH, hover PATH, unhover PATH, drag PATH TARGET, select PATH N, wait [SECONDS], quit";

    /// <summary>Registers the assets and the scenes, loads "MainMenu" and runs it until it is idle.</summary>
    public static void Start()
    {
        Engine.Reset();
        Assets.RegisterAll();
        Engine.RegisterScene("MainMenu", MainMenuScene.Build);
        Engine.RegisterScene("GameScene", GameScene.Build);
        Engine.BuildScene("MainMenu");
        Engine.RunUntilIdle();
    }

    public static bool Quit => Engine.QuitRequested;

    /// <summary>Runs one command, then frames until nothing waits; returns what it has to say.</summary>
    public static string Run(string line)
    {
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        if (words.Count == 0) return "";
        string command = words[0];
        List<string> rest = words.Skip(1).ToList();
        string output;
        try
        {
            output = Execute(command, rest, line);
        }
        catch (ArgumentException e) { output = e.Message; }
        Engine.RunUntilIdle();
        return output;
    }

    static string Execute(string command, List<string> rest, string line)
    {
        return command switch
        {
            "show" => string.Join("\n", Pointer.Dump(rest.Count == 0 ? null : Find(Join(rest), out string missing) ?? throw new ArgumentException(missing))),
            "click" => Act(Join(rest), go => Pointer.Click(go)),
            "hover" => Act(Join(rest), go => Pointer.Hover(go, true)),
            "unhover" => Act(Join(rest), go => Pointer.Hover(go, false)),
            "drag" when rest.Count >= 2 => Act(Join(rest.SkipLast(1)), go => Pointer.Drag(go, Target(rest.Last()), () => Engine.RunUntilIdle())),
            "select" when rest.Count >= 2 && int.TryParse(rest.Last(), out int n) => Act(Join(rest.SkipLast(1)), go => Pointer.Select(go, n)),
            "wait" => Wait(rest),
            "quit" => Do(Application.Quit),
            _ => "Unknown command '" + line.Trim() + "'. Commands: " + Commands,
        };
    }

    static string Join(IEnumerable<string> words) => string.Join(" ", words);

    static string Do(Action action)
    {
        action();
        return "";
    }

    static string Wait(List<string> rest)
    {
        if (rest.Count > 0) Engine.Wait(float.Parse(rest[0], CultureInfo.InvariantCulture));
        return "";
    }

    /// <summary>The active object at the path, or null with the reason.</summary>
    static GameObject Find(string path, out string missing)
    {
        GameObject go = Pointer.Resolve(path);
        missing = go == null || !go.activeInHierarchy ? "No active object at " + path : null;
        return missing == null ? go : null;
    }

    static string Act(string path, Action<GameObject> action)
    {
        GameObject go = Find(path, out string missing);
        if (go == null) return missing;
        if (!Pointer.Reachable(go)) return path + " is not interactable";
        action(go);
        return "";
    }

    /// <summary>A drag's end: "x,y" on the screen, or where an object is seen.</summary>
    static Vector2 Target(string target)
    {
        string[] xy = target.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            return new Vector2(x, y);
        return Pointer.ScreenPosition(Find(target, out string missing) ?? throw new ArgumentException(missing));
    }
}
