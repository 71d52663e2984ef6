/*
 * Deals random single hits both when played and when discarded: each path rolls two to five hits
 * on random characters, base 3 when upgraded or 2 otherwise. Played hits report through
 * CardPlayed, discard hits through CardSacrified.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LuckyStrike : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // The hit count is rolled once, from two to five.
        int hits = Random.Range(2, 6);
        for(int i=0; i<hits;i++){
            // Count() is re-evaluated before each hit, so an emptied target sequence ends the play
            // early, still reporting it.
            if(multiTarget.Count() == 0) {
                if(!doubleEffect){
                    caster.CardPlayed(interaction.serializableCard);
                }
                return;
            }

            if(interaction.serializableCard.upgraded)
            {
                // Each hit picks its index independently from 0 to Count() - 1, so one character
                // can take several hits in a single play.
                multiTarget.ElementAt(Random.Range(0, multiTarget.Count())).GetHit(caster.GetDamage(3));
            }
            else
            {
                multiTarget.ElementAt(Random.Range(0, multiTarget.Count())).GetHit(caster.GetDamage(2));
            }
        }

        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }

    public override void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies)
    {
        // The discard path rolls its own count, again two to five hits.
        int hits = Random.Range(2, 6);
        for(int i=0; i<hits;i++){
            if(enemies.Count() == 0)
            {
                caster.CardSacrified(interaction.serializableCard);
                return;
            }
            if(interaction.serializableCard.upgraded)
            {
                enemies.ElementAt(Random.Range(0, enemies.Count())).GetHit(caster.GetDamage(3));
            }
            else
            {
                enemies.ElementAt(Random.Range(0, enemies.Count())).GetHit(caster.GetDamage(2));
            }      
        }
        caster.CardSacrified(interaction.serializableCard);
    }
}
