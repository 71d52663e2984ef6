using System.Collections.Generic;
using UnityEngine;

public class CoinToss : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // Random.Range bound is re-evaluated each iteration, so the hit count varies and is not a
        // fixed three to five.
        for(int i=0;i<Random.Range(3, 6);i++){
            if(interaction.serializableCard.upgraded)
            {
                // Stops hitting once the target dies, still registering the play.
                if(soloTarget.GetHit(caster.GetDamage(3))){ // Returns death
                    if(!doubleEffect){
                        caster.CardPlayed(interaction.serializableCard);
                    }
                    return;
                }
            }
            else
            {
                if(soloTarget.GetHit(caster.GetDamage(2))){ // Returns death
                    if(!doubleEffect){
                        caster.CardPlayed(interaction.serializableCard);
                    }
                    return;
                }
            }
        }
        
        // Reached when the target survives every hit.
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
