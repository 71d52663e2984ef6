/*
 * Acts only on discard: hits one random enemy for base damage 6 when upgraded or 3 otherwise, and
 * reports the card as sacrificed on both paths, even with no enemies left.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HiddenWeapon : CardBehaviour
{
    public override void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies)
    {
        if(enemies.Count() == 0)
        {
            caster.CardSacrified(interaction.serializableCard);
            return;
        }
        if(interaction.serializableCard.upgraded)
        {
            enemies.ElementAt(Random.Range(0, enemies.Count())).GetHit(caster.GetDamage(6));
        }
        else
        {
            enemies.ElementAt(Random.Range(0, enemies.Count())).GetHit(caster.GetDamage(3));
        }
        caster.CardSacrified(interaction.serializableCard);
    }
}
