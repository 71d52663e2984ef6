/*
 * A player character whose effect draws one card. Sacrificing a card is counted like a play: its
 * matching copies in the deck, used pile and hand, and this character's own entry, get their play
 * count raised before the counter advances.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


//The priestess made drawing a new card when you play a card.
public class Priestess : PlayerCharacter
{

    /// <summary>
    /// Same bookkeeping as PlayerCharacter.CardPlayed.
    /// </summary>
    public override void CardSacrified(SerializableCard card)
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

    protected override void Effect()
    {
        // Draws through PlayerController.
        PlayerController.instance.Draw(1);
    }
}
