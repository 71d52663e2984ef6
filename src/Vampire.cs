/*
 * Vampire hits one random player character, or the taunted one, each turn and heals itself for
 * part of the damage. Every third unstunned turn it also poisons every player character.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Vampire : BossCharacter
{
    public bool bleedTurn;

    public override IEnumerator PlayTurn()
    {
        if (stunned)
        {
            yield break;
        }
        yield return null;

        IEnumerable<Character> characters = PlayerController.instance.GetCharacters();
        Character target = characters.ElementAt(Random.Range(0, characters.Count()));
        if (taunted != null)
        {
            target = taunted;
        }
        float damage = GetDamage(attackDamage);
        target.GetHit(damage);
        // Heals 35% of the computed damage passed to GetHit, rounded half away from zero. For
        // example, 10 damage gives 3.5, healed as 4, and 7 gives 2.45, healed as 2.
        GetHealed((int)System.Math.Round(damage * 0.35f, System.MidpointRounding.AwayFromZero));

        if (bleedTurn)
        {
            // Applies AddPoison(3, 2) to each character in the list read before the hit.
            foreach (Character c in characters)
            {
                c.AddPoison(3, 2);
            }
            bleedTurn = false;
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
            if (cardCounter >= effectTurn && !bleedTurn)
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
                bleedTurn = true;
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
