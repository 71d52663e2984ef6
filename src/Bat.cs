/*
 * Bat enemy turn: does nothing while stunned, otherwise hits a random player character, or the
 * taunting one if set, with its buff-adjusted attack damage.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
public class Bat : EnemyCharacter
{
    public override IEnumerator PlayTurn()
    {
        if (stunned)
        {
            yield break;
        }
        var characters = PlayerController.instance.GetCharacters();
        Character target = characters.ElementAt(
            Random.Range(0, characters.Count())
        );
        if (taunted != null)
        {
            target = taunted;
        }
        target.GetHit(GetDamage(attackDamage));
        yield return null;
    }
}
