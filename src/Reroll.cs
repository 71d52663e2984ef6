/*
 * Rerolls the player's hand and, when upgraded, draws 2 more cards afterwards so they are not
 * caught by the reroll; the play is recorded only when doubleEffect is false.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reroll the whole hand.
/// If upgraded, then draw 2 cards.
/// </summary>
public class Reroll : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            PlayerController.instance.RerollHand();
            PlayerController.instance.Draw(2);
        }
        else
        {
            PlayerController.instance.RerollHand();
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
