/*
 * Calls PlayerController.Draw with 2, or with 3 plus a free action when upgraded, then reports the
 * play unless doubleEffect is set.
 */
using System.Collections.Generic;

public class Draw : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        if(interaction.serializableCard.upgraded)
        {
            PlayerController.instance.Draw(3);

            PlayerController.instance.GetFreeAction();
        }
        else
        {
            PlayerController.instance.Draw(2);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
