/*
 * Hits each non-null character in a ToList copy of multiTarget for base damage 9 when upgraded or
 * 5 otherwise, then reports the play unless doubleEffect is set.
 */
using System.Collections.Generic;
using System.Linq;

public class Inferno : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        foreach(Character char1 in multiTarget.ToList())
        {
            // Destroyed Unity objects compare equal to null, so this also skips characters already
            // destroyed.
            if(char1 != null)
            {
                if(interaction.serializableCard.upgraded)
                {
                    char1.GetHit(caster.GetDamage(9));
                }
                else
                {
                    char1.GetHit(caster.GetDamage(5));
                }
            }
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
