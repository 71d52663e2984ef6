/*
 * Hits one target for base damage 2 plus the card's play count divided by 3 when upgraded, or by 4
 * otherwise.
 */
using System.Collections.Generic;

public class ArrowRain : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            // Integer division truncates: at nbPlay 7 the upgraded base is 2 + 7/3 = 4, while the
            // plain card gets 2 + 7/4 = 3.
            soloTarget.GetHit(caster.GetDamage(2 + interaction.serializableCard.nbPlay/3));
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(2 + interaction.serializableCard.nbPlay/4));
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
