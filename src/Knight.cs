/*
 * Knight's effect gives 4 shield to one randomly chosen player character whose health is above
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Knight : PlayerCharacter
{
    protected override void Effect()
    {
        IEnumerable<Character> up = PlayerController.instance.characters.Where(x => x.health > 0);
        up.ElementAt(Random.Range(0, up.Count())).AddShield(4);
    }
}
