using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the host in-process against a fresh data folder and plays the player's commands.
/// </summary>
public sealed class Play : IDisposable
{
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(bool start = true)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Folder);
        if (start) Host.Start();
    }

    /// <summary>Starts the host again on the same data folder, as a player restarting the game.</summary>
    public void Restart() => Host.Start();

    /// <summary>
    /// Plays commands in order; a command that finds no object, says anything else, or makes a
    /// script log an error fails the test.
    /// </summary>
    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            int errors = Engine.Errors.Count;
            string output = Host.Run(command);
            Assert.True(output.Length == 0, command + ": " + output);
            Assert.True(Engine.Errors.Count == errors, command + ": " + string.Join("\n", Engine.Errors.Skip(errors)));
        }
    }

    /// <summary>What is on screen, one line per object, from a path or everything.</summary>
    public string Screen(string path = "") => Host.Run(("show " + path).Trim());

    /// <summary>The text an object shows on screen ("" when it shows nothing).</summary>
    public string Shown(string path) =>
        Pointer.Resolve(path) is GameObject go ? Pointer.Dump(go).FirstOrDefault(l => l.StartsWith(path + ": "))?.Substring(path.Length + 2) ?? "" : "";

    public string File(string name) => System.IO.File.ReadAllText(Path.Combine(Folder, name));

    public GameState Save => GameState.CreateFromJSON(File("GameSave.dat"));

    /// <summary>
    /// New game with the given heroes, the random seed the clock would give set to a fixed one so
    /// the run can be followed; Confirm starts it.
    /// </summary>
    public void NewGame(int seed, params string[] heroes)
    {
        Do("click Canvas/MainMenu/NewGame");
        GameCreator.instance.gameState = new GameState(seed);
        Do(heroes.Select(h => "click Canvas/GameCreation/Characters/" + h).ToArray());
        Do("click Canvas/GameCreation/Confirm");
    }

    /// <summary>
    /// Saves and returns to the main menu, lets the test change the save (stop, gold, health ...),
    /// then continues the run from it.
    /// </summary>
    public void Resume(Action<GameState> edit)
    {
        Do("click Canvas/MenuButton", "click Canvas/MenuPanel/SaveAndReturn");
        GameState save = Save;
        edit(save);
        GameStateSerialization.SaveToFile(save);
        Do("click Canvas/MainMenu/Continue");
    }

    /// <summary>Resumes the run from a stop linked to the given one, with the save changed as the test asks, and clicks the stop.</summary>
    public void Visit(Node stop, Action<GameState> edit = null)
    {
        (int depth, int height, string name) = (stop.before[0].nodeDepth, stop.before[0].nodeHeight, stop.name);
        Resume(s => { s.levelDepth = depth; s.nodeHeight = height; edit?.Invoke(s); });
        Do("click Level/" + name);
    }

    /// <summary>Gives a hero a card, as a reward does, and draws it into the hand in battle.</summary>
    public void Give(string hero, string cardID, bool upgraded = false)
    {
        SerializableCard card = null;
        CardGenerator.instance.StartCoroutine(CardGenerator.instance.LoadCard(cardID, c => card = c));
        Do("wait");
        PlayerController player = PlayerController.instance;
        player.AddCard((PlayerCharacter)player.GetCharacter(hero), card);
        card.upgraded = upgraded;
        player.deck.Remove(card);
        player.hand.Add(card);
        player.drawEvent.Invoke(new List<SerializableCard> { card });
        Do("wait");
    }

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
    }
}
