/*
 * Poisons the single target with AddPoison(4, 3) when upgraded or AddPoison(3, 2) otherwise, then
 * reports the play unless doubleEffect is set.
 */
using System.Collections.Generic;

public class Bleed : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.AddPoison(4, 3);
        }
        else
        {
            soloTarget.AddPoison(3, 2);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
