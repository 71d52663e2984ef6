/*
 * Damages one target and lowers its resistance; the upgraded card always debuffs with (1, 2) at
 * base 5, the plain card uses base 3 and debuffs conditionally.
 */
using System.Collections.Generic;

public class BrokenShield : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.AddResistanceDebuff(1, 2);

            soloTarget.GetHit(caster.GetDamage(5));
        }
        else
        {
            // The (1, 1) debuff lands only on a target at full health or holding any shield,
            // checked before the hit changes either.
            if(soloTarget.health == soloTarget.healthMax || soloTarget.shield > 0)
            {
                soloTarget.AddResistanceDebuff(1, 1);
            }

            soloTarget.GetHit(caster.GetDamage(3));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
