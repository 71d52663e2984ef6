/*
 * Keeps Settings as JSON in Settings.dat under the persistent data path. A write failure is only
 * logged. If reading fails, the defaults are returned.
 */
using System;
using System.IO;
using UnityEngine;

public static class SettingsSerialization
{
    public static string fileName = "Settings.dat";

    public static void SaveToFile(Settings settings)
    {
        string linkToFile = GetLinkToFile();

        try
        {
            File.WriteAllText(linkToFile, settings.ToJson());
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format(
                "Failed to write to {0} with exception {1}",
                linkToFile,ex));
        }
    }

    public static Settings LoadFromFile()
    {
        string linkToFile = GetLinkToFile();
        Settings re;
        try
        {
            re = Settings.CreateFromJSON(File.ReadAllText(linkToFile));
        }
        catch (Exception ex)
        {
            Debug.LogError(String.Format(
                 "Failed to read from {0} with exception {1}",
                 linkToFile, ex));

            // Writing the defaults back means the next load finds a readable file, unless this
            // write fails too.
            re = new Settings();
            SaveToFile(re);
        }
        return re;
    }

    public static string GetLinkToFile()
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
}
