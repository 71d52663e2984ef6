/*
 * Lich hits one random player character, or the taunted one, each turn. Every third unstunned turn
 * it also raises its own debuff resistance and passes -2 to the player's next-turn draw.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Lich : BossCharacter
{
    public bool doEffectTurn;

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
        target.GetHit(GetDamage(attackDamage));

        if (doEffectTurn)
        {
            // The effect follows the hit and acts on the Lich and the player controller, not on
            // the character that was hit.
            AddDebuffResist(2);
            PlayerController.instance.AddDrawToNextTurn(-2);
            doEffectTurn = false;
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
            // With effectTurn 2 the counter reads 1, then 2 with the flag set. The effect comes on
            // the third turn, and the counter resets to 0 at its end.
            if (cardCounter >= effectTurn && !doEffectTurn)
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
                doEffectTurn = true;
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
