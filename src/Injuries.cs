/*
 * Poisons every character in multiTarget with AddPoison(3, 2) when upgraded or (2, 2) otherwise,
 * iterating the sequence directly without a copy.
 */
using System.Collections.Generic;

public class Injuries : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        foreach(Character char1 in multiTarget)
        {
            if(interaction.serializableCard.upgraded)
            {
                char1.AddPoison(3, 2);
            }
            else
            {
                char1.AddPoison(2, 2);
            }
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
