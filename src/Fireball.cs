/*
 * Hits one target for the caster's GetDamage of base 8 when upgraded or 5 otherwise, then reports
 * the play unless doubleEffect is set.
 */
using System.Collections.Generic;

public class Fireball : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit(caster.GetDamage(8));
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(5));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
