/*
 * Strikes one target and, only when GetHit reports a kill, buffs the caster's attack; the upgraded
 * card uses base damage 6 and buff (2, 2) instead of 3 and (1, 2).
 */
using System.Collections.Generic;

public class BloodLust : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            if(soloTarget.GetHit(caster.GetDamage(6))) // Returns if soloTarget was killed
            {
                caster.AddAttackBuff(2, 2);
            }
        }
        else
        {
            if(soloTarget.GetHit(caster.GetDamage(3))) // Returns if soloTarget was killed
            {
                caster.AddAttackBuff(1, 2);
            }
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
