using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LifeSteal : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        List<Character> battlers = PlayerController.instance.GetCharacters().ToList();

        if(interaction.serializableCard.upgraded)
        {
            soloTarget.GetHit(caster.GetDamage(5));
            // Heals the living ally with the lowest health ratio; ties keep the later ally, and
            // Aggregate throws on an empty party.
            battlers.Aggregate((char1, char2) => ((float)char1.health / char1.healthMax < (float)char2.health / char2.healthMax ? char1 : char2)).GetHealed(4);
        }
        else
        {
            soloTarget.GetHit(caster.GetDamage(3));
            battlers.Aggregate((char1, char2) => ((float)char1.health / char1.healthMax < (float)char2.health / char2.healthMax ? char1 : char2)).GetHealed(2);
        }
        
        // A doubled effect does not count as an extra play.
        if(!doubleEffect){
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
