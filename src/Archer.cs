/*
 * Archer counts its own card plays and, on every fourth Counter call, grants the player a double
 * action.
 */
using UnityEngine;

public class Archer : PlayerCharacter
{
    protected override void Counter()
    {
        cardCounter++;
        if (cardCounter >= 4)
        {
            cardCounter = 0;
            Effect();
        }
        UpdateVisual();
    }

    protected override void Effect()
    {
        PlayerController.instance.GetDoubleAction();
    }
}
