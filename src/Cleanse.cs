/*
 * Removes bad effects and heals; the upgraded card covers every character in multiTarget with heal
 * 4, the plain card only the single target with heal 2.
 */
using System.Collections.Generic;

public class Cleanse : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            foreach(Character char1 in multiTarget)
            {
                char1.RemoveBadEffects();
                char1.GetHealed(4);
            }
        }
        else
        {
            soloTarget.RemoveBadEffects();
            soloTarget.GetHealed(2);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
