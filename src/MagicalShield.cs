/*
 * On discard, calls AddDebuffResist on every ally with 2 when upgraded or 1 otherwise, then
 * reports the card as sacrificed; playing it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicalShield : CardBehaviour
{
    public override void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies)
    {
        foreach(Character char1 in allies)
        {
            if(interaction.serializableCard.upgraded)
            {
                char1.AddDebuffResist(2);
            }
            else
            {
                char1.AddDebuffResist(1);
            }
        }
        caster.CardSacrified(interaction.serializableCard);
    }
}
