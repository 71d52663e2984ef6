/*
 * Slime only attacks: unless stunned, it hits one random player character, or the taunted one,
 * with its current damage, and it keeps the base turn handlers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Slime : EnemyCharacter
{
    public override IEnumerator PlayTurn()
    {
        if (stunned)
        {
            yield break;
        }
        IEnumerable<Character> characters = PlayerController.instance.GetCharacters();
        Character target = characters.ElementAt(Random.Range(0, characters.Count()));
        if (taunted != null)
        {
            target = taunted;
        }

        target.GetHit(GetDamage(attackDamage));
        yield return null;
    }
}
