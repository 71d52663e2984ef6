/*
 * Hits one target for base damage 3 and taunts it toward the caster; the upgraded card adds a
 * shield from the caster's GetResistance(3), rounded.
 */
using System.Collections.Generic;
using UnityEngine;

public class Duel : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit(caster.GetDamage(3));
            soloTarget.Taunt(caster);
            
            // The shield goes to the caster, not to the target.
            caster.AddShield((int)Mathf.Round(caster.GetResistance(3)));
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(3));
            soloTarget.Taunt(caster);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
