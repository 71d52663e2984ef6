/*
 * Saves the current GameState as JSON to GameSave.dat under Unity's persistent data path and reads
 * it back. Read and write failures are logged instead of thrown.
 */
using System;
using System.IO;
using UnityEngine;

public static class GameStateSerialization
{
    public static string fileName = "GameSave.dat";

    public static void SaveToFile(GameState gs)
    {
        string linkToFile = GetLinkToFile();

        try
        {
            File.WriteAllText(linkToFile, gs.ToJson());
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format(
                "Failed to write to {0} with exception {1}",
                linkToFile, ex));
        }
    }

    public static GameState LoadFromFile()
    {
        string linkToFile = GetLinkToFile();
        GameState re;
        try
        {
            // Any read or parse failure falls through to a fresh GameState. That constructor also
            // reseeds Unity's global Random, and the fresh state is not written to disk.
            re = GameState.CreateFromJSON(File.ReadAllText(linkToFile));
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format(
                 "Failed to read from {0} with exception {1}",
                 linkToFile, ex));
            re = new GameState((int)DateTime.Now.Ticks);
        }
        return re;
    }

    public static string GetLinkToFile()
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    public static bool ExistingGame()
    {
        bool re;
        string linkToFile = GetLinkToFile();
        try
        {
            // True only when the file reads and parses and its game is not over; any exception
            // gives false.
            re = !GameState.CreateFromJSON(File.ReadAllText(linkToFile)).gameOver;
        }
        catch (Exception)
        {
            re = false;
        }
        return re;
    }
}
