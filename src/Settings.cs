/*
 * Serializable player settings, currently just the language, which defaults to Français. It is
 * converted to and from JSON with JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class Settings
{
    public Language language;

    public Settings()
    {
        language = Language.Français;
    }

    public Settings(Settings settings)
    {
        language = settings.language;
    }

    public static Settings CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<Settings>(jsonString);
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
