/*
 * A player character that advances its counter on each card and poisons a random enemy on every
 * second card. If there is no enemy, or the chosen one has no health left, the counter is set to 1
 * so the very next card tries again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


//The thief inflicts a poison spell to a random enemy for every two card played during that turn.
public class Thief : PlayerCharacter
{
    protected override void Counter()
    {
        cardCounter++;
        // Example: the first card sets the counter to 1; the second reaches 2, resets it to 0 and
        // fires Effect.
        if (cardCounter >= 2)
        {
            cardCounter = 0;
            Effect();
        }
        UpdateVisual();
    }

    protected override void Effect()
    {
        if(GameController.instance.battleController.battle.enemies.Count > 0)
        {
            // The target comes from the battle's spawned enemy list, with any index from 0 to
            // Count − 1.
            Character c = GameController.instance.battleController.battle.enemies[Random.Range(0, GameController.instance.battleController.battle.enemies.Count)];
            if(c.health > 0)
            {
                c.AddPoison(2, 2);
            }
            else
            {
                // Leaving the counter at 1 makes the next card reach 2 and retry the poison at
                // once.
                cardCounter = 1;
                return;
            }
        }
        else
        {
            cardCounter = 1;
            return;
        }
    }
}
