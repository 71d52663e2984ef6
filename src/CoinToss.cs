/*
 * Hits one target several times in a row, base damage 3 when upgraded or 2 otherwise, stopping
 * early once a hit kills it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinToss : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // The hit count is rolled once, from three to five.
        int hits = Random.Range(3, 6);
        for(int i=0;i<hits;i++){
            if(interaction.serializableCard.upgraded)
            {
                // On a kill the play is reported and the method returns at once, so later hits
                // never land on the dead target and the final report is skipped.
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
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
