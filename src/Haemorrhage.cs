/*
 * Turns the value RemovePoison returns into a direct hit, times 2.2 when upgraded or 1.5
 * otherwise, rounded and not passed through GetDamage: 5 gives 11 or 8.
 */
using System.Collections.Generic;
using UnityEngine;

public class Haemorrhage : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit((int)Mathf.Round(2.2f * soloTarget.RemovePoison(true)));
        }
        else
        {
            soloTarget.GetHit((int)Mathf.Round(1.5f * soloTarget.RemovePoison(false)));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
