/*
 * Applies an attack debuff to each character in multiTarget, AddAttackDebuff(2, 2) when upgraded
 * or (1, 2) otherwise, iterating over a copied list, and records the play unless doubleEffect is
 * true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Add X Weak stack to an enemy.
/// NOTES
///	X = 1/2
/// </summary>
public class Weakness : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            foreach (Character enemy in multiTarget.ToList())
            {
                enemy.AddAttackDebuff(2, 2);
            }
        }
        else
        {
            foreach (Character enemy in multiTarget.ToList())
            {
                enemy.AddAttackDebuff(1, 2);
            }
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
