using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Skeleton : EnemyCharacter
{
    public bool applyTaunt;
    public bool doubleHit;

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

        // Taunt binds the target to this skeleton for later turns, so a taunted skeleton keeps
        // hitting the same character.
        if (applyTaunt)
        {
            target.Taunt(this);
            applyTaunt = false;
        }
        target.GetHit(GetDamage(attackDamage));
        if (doubleHit)
        {
            // If the first hit killed the target, the second hit is redirected to a fresh random
            // living character, ignoring taunt, while one is left.
            if (target.health == 0 && characters.Any())
            {
                characters = PlayerController.instance.GetCharacters();
                target = characters.ElementAt(Random.Range(0, characters.Count()));
            }
            target.GetHit(GetDamage(attackDamage));
            doubleHit = false;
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
            if (cardCounter >= effectTurn && !applyTaunt)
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
                applyTaunt = true;
            }
            // Double hits alternate every unstunned turn: PlayTurn has already cleared the flag,
            // so the next turn follows nbHit, the hits of the turn just played. nbHit mirrors the
            // flag for the status display.
            doubleHit = nbHit == 1;
            nbHit = doubleHit ? 2 : 1;
        }
        yield return StartCoroutine(UpdateEffects());
    }


    public override void StartBattle()
    {
        // The first turn of the battle is a double hit.
        doubleHit = true;
        nbHit = doubleHit ? 2 : 1;
        cardCounter = 0;
        effectTurn = 2;
    }
}
