/*
 * Shields the single target with the caster's GetResistance of 8 when upgraded or 5 otherwise,
 * rounded to an int, so the caster's stat sets the amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class HolyShield : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.AddShield((int)Mathf.Round(caster.GetResistance(8)));
        }
        else
        {
            soloTarget.AddShield((int)Mathf.Round(caster.GetResistance(5)));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
