/*
 * Mimic hits one random player character, or the taunted one, each turn. Every fourth unstunned
 * turn it stuns that target before the hit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Mimic : EnemyCharacter
{
    public bool applyStun;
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
        if (applyStun)
        {
            target.Stun();
            applyStun = false;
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
            // effectTurn is 3, so the counter reaches 3 at the end of turn three and the stun
            // lands on turn four. The counter resets to 0 when that turn ends.
            if (cardCounter >= effectTurn && !applyStun)
            {
                cardCounter = 0;
            }
            else
            {
                cardCounter++;
                // Clamped so a pending stun holds the counter at effectTurn.
                if (cardCounter > effectTurn)
                {
                    cardCounter = effectTurn;
                }
            }
            if (cardCounter >= effectTurn)
            {
                applyStun = true;
            }
        }
        yield return StartCoroutine(UpdateEffects());
    }

    public override void StartBattle()
    {
        cardCounter = 0;
        effectTurn = 3;
    }
}
