/*
 * Serializable snapshots of cards and characters for the JSON save. A card snapshot is built from
 * a live Card or copied from another snapshot. A character snapshot is built from a live
 * PlayerCharacter, or from a selection toggle with only the ID and zeroed status lists set, and
 * its stats are filled in later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SerializableCard
{
    public string cardID;
    public string specialCard;
    public int nb;
    public string characterID;

    public bool upgraded;
    public bool playable;
    public bool playableUpgraded;

    public int nbPlay;
    public int nbDiscard;

    public SerializableCard(Card card)
    {
        // characterID is not taken from the Card; it stays unset until GameState.SetCharacters
        // stamps it.
        cardID = card.ID;
        specialCard = card.specialCard;
        // Both constructors set nb to 1, so copying an entry whose nb is 3 gives one with nb 1.
        nb = 1;
        upgraded = false;
        playable = card.usableCard;
        playableUpgraded = card.usableCardUpgraded;
        nbPlay = 0;
        nbDiscard = 0;
    }

    public SerializableCard(SerializableCard card)
    {
        cardID = card.cardID;
        specialCard = card.specialCard;
        nb = 1;
        characterID = card.characterID;
        upgraded = card.upgraded;
        playable = card.playable;
        playableUpgraded = card.playableUpgraded;
        nbPlay = card.nbPlay;
        nbDiscard = card.nbDiscard;
    }
}

[System.Serializable]
public class SerializableCharacter
{
    public string ID;

    public int health, healthMax;

    public float attackDamage;
    public int shield;

    public List<SerializableCard> skillCardID;

    public int cardCounter;

    public List<int> attackBuff, attackDebuff,
        resistanceBuff, resistanceDebuff;

    public int debuffResist;

    public List<int> poison, heal;

    public SerializableCharacter(PlayerCharacter pc)
    {
        ID = pc.ID;
        health = pc.health;
        healthMax = pc.healthMax;
        attackDamage = pc.attackDamage;
        shield = pc.shield;
        // ToList makes a new skill card list, but the status lists below are assigned directly and
        // remain the same list objects as the character's.
        skillCardID = pc.skillCardID.ToList();
        cardCounter = pc.cardCounter;
        attackBuff = pc.attackBuff;
        attackDebuff = pc.attackDebuff;
        resistanceBuff = pc.resistanceBuff;
        resistanceDebuff = pc.resistanceDebuff;
        debuffResist = pc.debuffResist;
        poison = pc.poison;
        heal = pc.heal;
    }

    public SerializableCharacter(ToggleClick toggle)
    {
        ID = toggle.characterID;
        // Each status list starts with three zero slots. Health, attack, shield and skill cards
        // stay unset here; GameCreator fills them from the loaded character.
        poison = new List<int> { 0, 0, 0 };
        heal = new List<int> { 0, 0, 0 };
        attackBuff = new List<int> { 0, 0, 0 };
        resistanceBuff = new List<int> { 0, 0, 0 };
        attackDebuff = new List<int> { 0, 0, 0 };
        resistanceDebuff = new List<int> { 0, 0, 0 };
    }

    public static SerializableCharacter CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<SerializableCharacter>(jsonString);
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }
}
