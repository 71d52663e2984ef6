/*
 * Taunts toward the caster and buffs the caster's resistance; the upgraded card taunts every
 * character in multiTarget with buff (2, 3), the plain card only the single target with (1, 2).
 */
using System.Collections.Generic;

public class DefensiveStance : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            foreach(Character char1 in multiTarget)
            {
                char1.Taunt(caster);
            }
            caster.AddResistanceBuff(2, 3);
        }
        else
        {
            soloTarget.Taunt(caster);
            caster.AddResistanceBuff(1, 2);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
