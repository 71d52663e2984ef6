/*
 * Makes every non-null character in multiTarget taunted by the caster and hits it for the caster's
 * damage from base 4 when upgraded or 2 otherwise, then records the play unless doubleEffect is
 * true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Deal X damage. Taunt the target.
/// </summary>
public class Taunt : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            // The copied list and null check let the loop skip empty entries; each target is
            // taunted before it is hit.
            foreach (Character character in multiTarget.ToList())
            {
                if (character != null)
                {
                    character.Taunt(caster);
                    character.GetHit(caster.GetDamage(4));
                }
            }
        }
        else
        {
            foreach (Character character in multiTarget.ToList())
            {
                if (character != null)
                {
                    character.Taunt(caster);
                    character.GetHit(caster.GetDamage(2));
                }
            }
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
