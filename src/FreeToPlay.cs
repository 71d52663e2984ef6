/*
 * Grants the player a free action, and the upgraded card then also draws two; the play is reported
 * unless doubleEffect is set.
 */
using System.Collections.Generic;

public class FreeToPlay : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            PlayerController.instance.GetFreeAction();
            PlayerController.instance.Draw(2);
        }
        else
        {
            PlayerController.instance.GetFreeAction();
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
