/*
 * On sacrifice only, one ally picked at random gains Shields equal to the caster's rounded
 * GetResistance of 8 when upgraded or 4 otherwise, and the sacrifice is recorded; the allies list
 * comes from CardInteraction.Discard.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// When sacrificed, adds X Shield to a random ally.
/// NOTES
/// X = 4/8
/// </summary>
public class SupportShield : CardBehaviour
{
    public override void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies)
    {
        if (interaction.serializableCard.upgraded)
        {
            // Random.Range's int maximum is exclusive, so the index stays inside the list.
            allies.ElementAt(UnityEngine.Random.Range(0, allies.Count())).AddShield((int)Mathf.Round(caster.GetResistance(8)));
        }
        else
        {
            allies.ElementAt(UnityEngine.Random.Range(0, allies.Count())).AddShield((int)Mathf.Round(caster.GetResistance(4)));
        }
        caster.CardSacrified(interaction.serializableCard);
    }
}
