/*
 * Golem attacks one random player character, or the taunted one. Every third unstunned turn it
 * instead strikes every player character once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Golem : EnemyCharacter
{
    public override IEnumerator PlayTurn()
    {
        if (stunned)
        {
            yield break;
        }

        IEnumerable<Character> characters = PlayerController.instance.GetCharacters();
        if (aoeHit)
        {
            // The sweep ignores taunt and hits each character returned by GetCharacters.
            foreach (Character c in characters)
            {
                c.GetHit(GetDamage(attackDamage));
            }
            aoeHit = false;
        }
        else
        {
            Character target = characters.ElementAt(Random.Range(0, characters.Count()));
            if (taunted != null)
            {
                target = taunted;
            }
            target.GetHit(GetDamage(attackDamage));
        }

        yield return null;
    }

    public override IEnumerator EndTurn()
    {
        if (!stunned)
        {
            // Resets only after the area turn has cleared aoeHit. The counter is not clamped here,
            // so it keeps rising while aoeHit stays set.
            if (cardCounter >= effectTurn && !aoeHit)
            {
                cardCounter = 0;
            }
            else
            {
                cardCounter++;
            }
            if (cardCounter >= effectTurn)
            {
                aoeHit = true;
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
