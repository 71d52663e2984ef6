/*
 * Has only a sacrifice effect: it poisons one enemy picked at random and records the sacrifice.
 * The first AddPoison argument is 4 when upgraded and 2 otherwise, and the second is 2 in both
 * cases.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
///If sacrificed, deals X poison to a random enemy.
///NOTES
///	X = 2/4
/// </summary>
public class SacrificialDagger : CardBehaviour
{
    public override void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies)
    {
        // With no enemies the sacrifice is still recorded, and no index is drawn from an empty
        // range.
        if (enemies.Count() == 0)
        {
            caster.CardSacrified(interaction.serializableCard);
            return;
        }
        if (interaction.serializableCard.upgraded)
        {
            // Random.Range excludes its int maximum, so with 3 enemies the index is 0, 1 or 2.
            enemies.ElementAt(Random.Range(0, enemies.Count())).AddPoison(4, 2);
        }
        else
        {
            enemies.ElementAt(Random.Range(0, enemies.Count())).AddPoison(2, 2);
        }
        caster.CardSacrified(interaction.serializableCard);
    }
}
