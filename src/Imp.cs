/*
 * Imp hits one random player character, or the taunted one, each turn. Every third unstunned turn
 * it follows the hit with an attack buff on a whole side.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Imp : EnemyCharacter
{
    public bool applyStrength;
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

        // The buff comes after the hit, so it does not raise this turn's damage.
        if (applyStrength)
        {
            // While taunted, the buff goes to every character from PlayerController.GetCharacters;
            // otherwise it goes to every enemy in the battle.
            if (taunted != null)
            {
                foreach (Character c in characters)
                {
                    c.AddAttackBuff(1, 3);
                }
            }
            else
            {
                foreach (Character c in GameController.instance.battleController.battle.enemies)
                {
                    c.AddAttackBuff(1, 3);
                }
            }
            applyStrength = false;
        }

        yield return null;
    }

    public override IEnumerator StartTurn()
    {
        statusChangeEvent.Invoke();
        yield return null;
    }

    public override IEnumerator EndTurn()
    {
        if (!stunned)
        {
            // With effectTurn 2 the flag is set at the end of the second turn and used on the
            // third. The counter resets to 0 when that turn ends.
            if (cardCounter >= effectTurn && !applyStrength)
            {
                cardCounter = 0;
            }
            else
            {
                cardCounter++;
                if (cardCounter > effectTurn)
                {
                    cardCounter = effectTurn;
                }
            }
            if (cardCounter >= effectTurn)
            {
                applyStrength = true;
            }
        }
        yield return StartCoroutine(UpdateEffects());
    }


    public override void StartBattle()
    {
        cardCounter = 0;
        effectTurn = 2;
    }
}
