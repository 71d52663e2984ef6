/*
 * Player-side character state loaded from a SerializableCharacter, with its card list and per-card
 * play, discard and upgrade counts. PlayCard, DiscardCard and UpgradeCard change the first
 * matching entry in skillCardID and mark cardChanged. CardPlayed also counts the play on every
 * matching copy in the deck, used pile and hand, then advances the counter that subclasses use for
 * their effects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
//This is an abstract character. It gives common properties to all player characters, so we can manipulate them in a generic way.
public class PlayerCharacter : Character
{

    //Cards of the character.
    public List<SerializableCard> skillCardID;
    /// <summary>
    /// Set by every method here that changes the card list or its counts.
    /// </summary>
    public bool cardChanged;

    public override void SetUp(SerializableCharacter sc)
    {
        // Assigns the list reference, so this character and sc share one card list.
        skillCardID = sc.skillCardID;
        ID = sc.ID;
        health = sc.health;
        healthMax = sc.healthMax;
        attackDamage = sc.attackDamage;
        shield = sc.shield;
        cardCounter = sc.cardCounter;
        // Runs before the buff and status fields are copied, so the loaded values are the ones
        // that remain.
        RemoveEffects();
        attackBuff = sc.attackBuff;
        attackDebuff = sc.attackDebuff;
        resistanceBuff = sc.resistanceBuff;
        resistanceDebuff = sc.resistanceDebuff;
        debuffResist = sc.debuffResist;
        poison = sc.poison;
        heal = sc.heal;
        cardChanged = true;
        // A new event object drops any death listeners attached before loading.
        deathEvent = new UnityEvent();
    }

    public void UpgradeCard(string cardID)
    {
        cardChanged = true;
        // The card must exist in skillCardID; only the first entry with that ID is upgraded.
        skillCardID.FirstOrDefault(card => card.cardID == cardID).upgraded = true;
    }

    public void PlayCard(SerializableCard card)
    {
        cardChanged = true;
        skillCardID.Where(x => x.cardID == card.cardID).FirstOrDefault().nbPlay++;
    }

    public void DiscardCard(SerializableCard card)
    {
        cardChanged = true;
        skillCardID.Where(x => x.cardID == card.cardID).FirstOrDefault().nbDiscard++;
    }

    public bool AllCardsUpgraded()
    {
        // Returns true for an empty card list.
        return !skillCardID.Any(x => !x.upgraded);
    }

    //Make the character level up, increasing their max hp de 8 hp.
    public virtual void LevelUp()
    {
        // Both rise by 8, so a character at 20/30 becomes 28/38.
        health += 8;
        healthMax += 8;
    }

    /// <summary>
    /// Matches on both card ID and character ID across the deck, used pile and hand, then updates
    /// this character's own list and counter.
    /// </summary>
    public override void CardPlayed(SerializableCard card)
    {
        foreach (SerializableCard c in PlayerController.instance.deck.Where(x => x.cardID == card.cardID && x.characterID == card.characterID))
            c.nbPlay++;

        foreach (SerializableCard c in PlayerController.instance.used.Where(x => x.cardID == card.cardID && x.characterID == card.characterID))
            c.nbPlay++;

        foreach (SerializableCard c in PlayerController.instance.hand.Where(x => x.cardID == card.cardID && x.characterID == card.characterID))
            c.nbPlay++;

        PlayCard(card);
        Counter();
    }
}
