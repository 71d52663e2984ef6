/*
 * Hits one target in two stages: a bonus hit only if its poison sums above zero, then a second hit
 * only if it still has health.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DeepCut : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // Any positive total qualifies, for example entries 0 and 2 summing to 2.
        if(soloTarget.poison.Sum() > 0)
        {
            if(interaction.serializableCard.upgraded)
            {
                soloTarget.GetHit(caster.GetDamage(7));
            }
            else
            {
                soloTarget.GetHit(caster.GetDamage(4));
            }
        }

        // Re-checking health keeps the second hit off a target the bonus hit brought to zero or
        // below.
        if(soloTarget.health > 0)
        {
            if(interaction.serializableCard.upgraded)
            {
                soloTarget.GetHit(caster.GetDamage(5));
            }
            else
            {
                soloTarget.GetHit(caster.GetDamage(3));
            }
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
