/*
 * Paladin counts card plays and sacrifices. Every fourth count buffs a random living player
 * character with one of four randomly chosen effects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Paladin : PlayerCharacter
{
    public override void CardSacrified(SerializableCard card)
    {
        // Raises nbPlay on every copy of the sacrificed card, matched by cardID and characterID,
        // in the deck, used pile and hand. It then plays the card and counts it like a play.
        var cards = PlayerController.instance.deck.Where(x => x.cardID == card.cardID && x.characterID == card.characterID);
        foreach (SerializableCard c in cards)
        {
            c.nbPlay += 1;
        }
        cards = PlayerController.instance.used.Where(x => x.cardID == card.cardID && x.characterID == card.characterID);
        foreach (SerializableCard c in cards)
        {
            c.nbPlay += 1;
        }
        cards = PlayerController.instance.hand.Where(x => x.cardID == card.cardID && x.characterID == card.characterID);
        foreach (SerializableCard c in cards)
        {
            c.nbPlay += 1;
        }

        PlayCard(card);
        Counter();
    }
    protected override void Counter()
    {
        cardCounter++;
        if (cardCounter >= 4)
        {
            cardCounter = 0;
            Effect();
        }
        UpdateVisual();
    }

    protected override void Effect()
    {
        IEnumerable<Character> up = PlayerController.instance.characters.Where(x => x.health > 0);
        Character target = up.ElementAt(Random.Range(0, up.Count()));
        // Random.Range with int bounds excludes the upper bound, so cases 0 to 3 each have a
        // one-in-four chance and default is never reached.
        switch (Random.Range(0, 4))
        {
            case 0:
                target.AddAttackBuff(1, 2);
                break;
            case 1:
                target.AddResistanceBuff(1, 2);
                break;
            case 2:
                target.AddDebuffResist(1);
                break;
            case 3:
                target.AddHeal(2, 2);
                break;
            default:
                break;
        }
    }
}
