using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Heal : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            // Heal is a flat amount, not scaled by caster stats.
            foreach(Character char1 in multiTarget.ToList()) // Iterating over copy as it may get destroyed
            {
                char1.GetHealed(5);
            }
        }
        else
        {
            foreach(Character char1 in multiTarget.ToList()) // Iterating over copy as it may get destroyed
            {
                char1.GetHealed(3);
            }
        }
        
        // A doubled effect does not count as an extra play.
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
