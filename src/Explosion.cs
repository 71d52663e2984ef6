/*
 * Hits every non-null character in multiTarget for base damage 8 when upgraded or 5 otherwise.
 */
using System.Collections.Generic;
using System.Linq;

public class Explosion : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            // Looping over a ToList copy keeps iteration stable if a hit changes the source
            // sequence, and the null check skips entries that are null or already destroyed Unity
            // objects.
            foreach(Character char1 in multiTarget.ToList())
            {
                if(char1 != null)
                {
                    char1.GetHit(caster.GetDamage(8));
                }
            }
        }
        else
        {
            foreach(Character char1 in multiTarget.ToList())
            {
                if(char1 != null)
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
