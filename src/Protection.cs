/*
 * Shields the single target with the caster's GetResistance of 7 when upgraded or 4 otherwise,
 * rounded to an int, then reports the play unless doubleEffect is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class Protection : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.AddShield((int)Mathf.Round(caster.GetResistance(7)));
        }
        else
        {
            soloTarget.AddShield((int)Mathf.Round(caster.GetResistance(4)));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
