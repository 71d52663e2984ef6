/*
 * Hits one target and the caster as recoil: base 9 and 4 when upgraded, 6 and 2 otherwise, both
 * scaled through the caster's own GetDamage.
 */
using System.Collections.Generic;

public class EyeForEye : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit(caster.GetDamage(9));
            caster.GetHit(caster.GetDamage(4));
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(6));
            caster.GetHit(caster.GetDamage(2));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
