/*
 * Spirit hits one random player character, or the taunted one, each turn. Every third unstunned
 * turn it first hands out two heals of 4 before the hit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Spirit : EnemyCharacter
{
    public bool applyHeal;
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

        if (applyHeal)
        {
            // While taunted, both heals go to the taunting character.
            if (taunted != null)
            {
                taunted.GetHealed(4);
                taunted.GetHealed(4);
                applyHeal = false;
            }
            else
            {
                IEnumerable<Character> injured = GameController.instance.battleController.battle.enemies.Where(x => x.health < x.healthMax);
                // With no injured enemy the flag stays set, and the heal is tried again next turn.
                if (injured.Count() > 0)
                {
                    injured.ElementAt(Random.Range(0, injured.Count())).GetHealed(4);
                    // Injured enemies are recounted after the first heal, since it may have
                    // brought that enemy to full health. The second heal can still land on the
                    // same enemy again.
                    injured = GameController.instance.battleController.battle.enemies.Where(x => x.health < x.healthMax);
                    if (injured.Count() > 0)
                    {
                        injured.ElementAt(Random.Range(0, injured.Count())).GetHealed(4);
                    }
                    applyHeal = false;
                }
            }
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
            // With effectTurn 2 the heal is armed at the end of turn two, and once it is used the
            // counter resets to 0. A pending heal keeps the counter clamped at effectTurn.
            if (cardCounter >= effectTurn && !applyHeal)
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
                applyHeal = true;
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
