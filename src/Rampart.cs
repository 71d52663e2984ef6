/*
 * Gives each character in multiTarget Shields equal to the caster's GetResistance of 4 when
 * upgraded or 2 otherwise, rounded to an integer, then records the play unless doubleEffect is
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Give X Shields to the targets.
/// NOTES
/// X = 2/4
/// </summary>
public class Rampart : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            foreach (Character character in multiTarget)
            {
                character.AddShield((int)Mathf.Round(caster.GetResistance(4)));
            }
        }
        else
        {
            foreach (Character character in multiTarget)
            {
                character.AddShield((int)Mathf.Round(caster.GetResistance(2)));
            }
        }
        // A call with doubleEffect true applies the effect without a second CardPlayed.
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
