/*
 * Runs two to five rounds of base-2 damage; each plain round hits one random character in
 * multiTarget, each upgraded round hits all of them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DiceThrow : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // The number of rolls is rolled once, from two to five.
        int rolls = Random.Range(2, 6);
        for(int i=0; i<rolls;i++){
            // Count() re-enumerates multiTarget every round, so a sequence that has emptied ends
            // the card early with the play still reported.
            if(multiTarget.Count() == 0) {
                if(!doubleEffect){
                    caster.CardPlayed(interaction.serializableCard);
                }
                return;
            }
            if(interaction.serializableCard.upgraded)
            {
                foreach(Character char1 in multiTarget.ToList())
                {
                    char1.GetHit(caster.GetDamage(2));
                }
            }
            else
            {
                // Random.Range with int bounds excludes the maximum, so the index runs from 0 to
                // Count() - 1.
                multiTarget.ElementAt(Random.Range(0, multiTarget.Count())).GetHit(caster.GetDamage(2));
            }
        }

        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
