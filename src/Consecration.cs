/*
 * Taunts each character in multiTarget toward the caster and hits it, at base damage 3 plus a
 * caster shield when upgraded, or base 2 otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Consecration : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            // A ToList snapshot keeps the loop independent of the source if hits change it; null
            // entries, including destroyed Unity objects, are skipped.
            foreach(Character char1 in multiTarget.ToList())
            {
                if(char1 != null)
                {
                    char1.Taunt(caster);
                    char1.GetHit(caster.GetDamage(3));
                }
            }
            // The shield is computed once after all hits, from the caster's GetResistance(4)
            // rounded to an int.
            caster.AddShield((int)Mathf.Round(caster.GetResistance(4)));
        }
        else
        {
            foreach(Character char1 in multiTarget.ToList())
            {
                if(char1 != null)
                {
                    char1.Taunt(caster);
                    char1.GetHit(caster.GetDamage(2));
                }
            }
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
