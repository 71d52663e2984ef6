/*
 * Poisons the single target through AddPoison, with arguments 5 and 2 when upgraded and 3 and 2
 * otherwise; only the first argument differs.
 */
using System.Collections.Generic;

public class BloodRitual : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.AddPoison(5, 2);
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
