/*
 * Adds debuff resistance to each character in multiTarget, 2 when upgraded and 1 otherwise,
 * checking the upgrade once per target, and records the play unless doubleEffect is true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Resist 1/2 stacks of debuff gained.
/// </summary>
public class SpellShield : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        foreach (Character character in multiTarget)
        {
            if (interaction.serializableCard.upgraded)
            {
                character.AddDebuffResist(2);
            }
            else
            {
                character.AddDebuffResist(1);
            }
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
