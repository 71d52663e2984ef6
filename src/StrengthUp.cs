/*
 * Gives each character in multiTarget an attack buff, AddAttackBuff(2, 2) when upgraded and
 * AddAttackBuff(1, 2) otherwise, then records the play unless doubleEffect is true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Gain X Attack Buff.
/// </summary>
public class StrengthUp : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            // Iterates over a copy, so changes to the source sequence during the buffs don't
            // affect the loop.
            foreach (Character character in multiTarget.ToList())
            {
                character.AddAttackBuff(2, 2);
            }
        }
        else
        {
            foreach (Character character in multiTarget.ToList())
            {
                character.AddAttackBuff(1, 2);
            }
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
