/*
 * Grants the player a double action through PlayerController and, when upgraded, also adds one
 * draw to the next turn.
 */
using System.Collections.Generic;

public class DoubleTrouble : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        PlayerController.instance.GetDoubleAction();

        if(interaction.serializableCard.upgraded)
        {
            PlayerController.instance.AddDrawToNextTurn(1);
        }
        
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
