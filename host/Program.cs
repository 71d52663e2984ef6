using System;
using UnityEngine;

/// <summary>
/// The start: registers the game's assets on the engine stand-in. Loading the scenes and taking
/// the player's commands come with the host's own issue.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Engine.Reset();
        Assets.RegisterAll();
        Console.WriteLine("Assets registered from " + Assets.DataFolder + "; the scenes and commands are not written yet.");
        return 0;
    }
}
