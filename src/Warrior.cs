using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


//The warrior give the party 2 shield for every two card played during a turn.
public class Warrior : PlayerCharacter
{

    protected override void Effect()
    {
        // Every party member, including this warrior, gets 2 shield per trigger.
        foreach (Character c in PlayerController.instance.characters)
            c.AddShield(2);
    }
}
