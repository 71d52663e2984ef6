/*
 * Serializable pair of a language and one piece of localized text.
 */
using UnityEngine;

[System.Serializable]
public class LanguageEntry
{
    public Language language;
    public string text;
}
