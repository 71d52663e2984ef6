/*
 * Applies a resistance debuff to each non-null character in multiTarget, AddResistanceDebuff(1, 2)
 * at base; when upgraded it uses (2, 2) and also hits for the caster's damage from base 3.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Add X Vulnerable stack to an enemy
/// NOTES
///	X = 1/2
/// </summary>
public class Vulnerable : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        foreach (Character enemy in multiTarget.ToList())
        {
            if (enemy != null)
            {
                if (interaction.serializableCard.upgraded)
                {
                    enemy.AddResistanceDebuff(2, 2);
                    enemy.GetHit(caster.GetDamage(3));
                }
                else
                {
                    enemy.AddResistanceDebuff(1, 2);
                }
            }
        }
        // The play is recorded once after the loop, unless doubleEffect is true.
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
