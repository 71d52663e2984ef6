/*
 * Applies a resistance debuff to the single target, with arguments 2 and 3 when upgraded instead
 * of 1 and 2; only the upgraded card also deals caster damage from base 3.
 */
using System.Collections.Generic;

public class Aiming : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.AddResistanceDebuff(2, 3);
            soloTarget.GetHit(caster.GetDamage(3));
        }
        else
        {
            soloTarget.AddResistanceDebuff(1, 2);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
