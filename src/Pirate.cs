/*
 * Pirate raises nbPlay on every copy of a sacrificed card before playing and counting it. Its
 * effect gives one random enemy a debuff, poison or stun.
 */
using System.Linq;
using UnityEngine;

public class Pirate : PlayerCharacter
{
    public override void CardSacrified(SerializableCard card)
    {
        // Copies are matched by cardID and characterID across the deck, used pile and hand.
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

    protected override void Effect()
    {
        // With no enemies, or when a dead enemy is picked, nothing is applied and cardCounter is
        // set to 2 instead.
        if (GameController.instance.battleController.battle.enemies.Count == 0)
        {
            cardCounter = 2;
            return;
        }
        Character target = GameController.instance.battleController.battle.enemies[Random.Range(0, GameController.instance.battleController.battle.enemies.Count)];
        if (target.health <= 0)
        {
            cardCounter = 2;
            return;
        }
        // Int Random.Range excludes 4, so cases 0 to 3 are equally likely and default never runs.
        switch (Random.Range(0, 4))
        {
            case 0:
                target.AddAttackDebuff(1, 2);
                break;
            case 1:
                target.AddResistanceDebuff(1, 2);
                break;
            case 2:
                target.AddPoison(2, 2);
                break;
            case 3:
                target.Stun();
                break;
            default:
                break;
        }
    }
}
