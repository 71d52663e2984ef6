/*
 * Wolf hits one random player character, or the taunted one, each turn. Every third unstunned turn
 * it poisons that target before the hit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Wolf : EnemyCharacter
{
    public bool applyPoison;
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

        if (applyPoison)
        {
            target.AddPoison(3, 2);
            applyPoison = false;
        }

        target.GetHit(GetDamage(attackDamage));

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
            // With effectTurn 2 the poison is armed at the end of turn two and applied on turn
            // three. The counter resets to 0 when that turn ends.
            if (cardCounter >= effectTurn && !applyPoison)
            {
                cardCounter = 0;
            }
            else
            {
                cardCounter++;
                // Clamped so a pending poison holds the counter at effectTurn.
                if (cardCounter > effectTurn)
                {
                    cardCounter = effectTurn;
                }
            }
            if (cardCounter >= effectTurn)
            {
                applyPoison = true;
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
