/*
 * Hits soloTarget for the caster's damage from base 6 when upgraded or 4 otherwise; the upgraded
 * version then applies poison with AddPoison(2, 2) after the hit. The play is recorded unless
 * doubleEffect is true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deal X damage.
/// NOTES
///	X = 4/6
/// Upgraded: apply Poison.
/// </summary>
public class Slash : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if (interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit(caster.GetDamage(6));
            soloTarget.AddPoison(2, 2);
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(4));
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
