using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Deal X damage. Lose your Shields.
/// NOTES
/// X = Shields
/// Lose all / half (rounded away from zero) if upgraded
/// </summary>
public class ShieldBash : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // The damage is the raw shield value and does not pass through GetDamage. It is read
        // before the shield is reduced.
        soloTarget.GetHit(caster.shield);
        if (interaction.serializableCard.upgraded)
        {
            // Half is rounded away from zero, so 5 shields lose 3 and keep 2, and 1 shield loses
            // 1.
            caster.shield -= (int)(Math.Round((double)caster.shield / 2f, MidpointRounding.AwayFromZero));
        }
        else
        {
            caster.shield = 0;
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
        caster.UpdateVisual();
    }
}
