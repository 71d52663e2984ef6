/*
 * Snake hits one random player character, or the taunted one, each turn. Every third unstunned
 * turn it first debuffs that target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Snake : EnemyCharacter
{
    public bool applyResistanceDebuff;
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

        // The flag triggers AddAttackDebuff(1, 2), applied before the hit.
        if (applyResistanceDebuff)
        {
            target.AddAttackDebuff(1, 2);
            applyResistanceDebuff = false;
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
            // With effectTurn 2 the counter reads 1, then 2 with the flag set, and the debuff
            // comes on the third turn before a reset to 0 at its end. The clamp below holds the
            // counter while the flag is pending.
            if (cardCounter >= effectTurn && !applyResistanceDebuff)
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
                applyResistanceDebuff = true;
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
