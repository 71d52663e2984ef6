/*
 * Goblin attacks one random player character, or the taunted one, each turn. Once every third
 * unstunned turn it also gives that target an attack debuff before the hit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Goblin : EnemyCharacter
{
    public bool applyAttackDebuff;
    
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

        if (applyAttackDebuff)
        {
            target.AddAttackDebuff(1, 2);
            applyAttackDebuff = false;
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
            // With effectTurn 2 the counter reads 1 after turn one and 2 after turn two, which
            // sets the flag. The debuff lands on turn three, and the counter resets to 0 at its
            // end, so the effect comes every third turn.
            if (cardCounter >= effectTurn && !applyAttackDebuff)
            {
                cardCounter = 0;
            }
            else
            {
                cardCounter++;
                // Clamped so the counter stays at effectTurn while the flag is still pending.
                if (cardCounter > effectTurn)
                {
                    cardCounter = effectTurn;
                }
            }
            if (cardCounter >= effectTurn)
            {
                applyAttackDebuff = true;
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
