/*
 * Hits soloTarget for the caster's damage from base 8 when upgraded or 5 otherwise; soloTarget
 * must be set, and the play is recorded unless doubleEffect is true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deal X damage.
/// NOTES
/// X = 5/8
/// </summary>
public class SacrificialSword : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit(caster.GetDamage(8));
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(5));
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
