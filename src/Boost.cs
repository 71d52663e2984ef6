/*
 * Gives the target a shield and an attack buff; the shield is the caster's GetResistance of 6 when
 * upgraded or 4 otherwise, rounded to an int.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boost : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            // Mathf.Round sends halves to the even integer, so a resistance result of 4.5 becomes
            // a shield of 4.
            soloTarget.AddShield((int)Mathf.Round(caster.GetResistance(6)));
            soloTarget.AddAttackBuff(1, 3);
        }
        else
        {
            soloTarget.AddShield((int)Mathf.Round(caster.GetResistance(4)));
            soloTarget.AddAttackBuff(1, 2);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
