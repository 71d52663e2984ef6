/*
 * Passes 0.5 when upgraded or 0.25 otherwise to the target's GetHealedPercent, then adds a
 * resistance buff of (1, 2) or (1, 1).
 */
using System.Collections.Generic;
using UnityEngine;

public class HealingRitual : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.GetHealedPercent(0.5f);
            soloTarget.AddResistanceBuff(1, 2);
        }
        else
        {
            soloTarget.GetHealedPercent(0.25f);
            soloTarget.AddResistanceBuff(1, 1);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
