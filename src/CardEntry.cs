/*
 * Serializable name and description of a card for one language.
 */
using UnityEngine;

[System.Serializable]
public class CardEntry
{
    public Language language;
    public string name;
    public string description;
}
