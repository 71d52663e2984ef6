/*
 * Buffs the resistance of each character in multiTarget with arguments (2, 3) when upgraded or (1,
 * 2) otherwise, iterating the sequence directly.
 */
using System.Collections.Generic;

public class Fortification : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        foreach(Character char1 in multiTarget)
        {
            if(interaction.serializableCard.upgraded)
            {
                char1.AddResistanceBuff(2, 3);
            }
            else
            {
                char1.AddResistanceBuff(1, 2);
            }
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
