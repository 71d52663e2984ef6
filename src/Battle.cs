/*
 * Builds a regular battle of nbe enemies, choosing grounded or flying for each slot and generating
 * each character through a coroutine on the shared CharacterGenerator.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Battle : GenericBattle
{
    public Battle(int nbe)
    {
        nbEnemy = nbe;
        flyingEnemies = new List<Character>();
        groundedEnemies = new List<Character>();
        enemies = new List<Character>();

        // Set enemies
        for(int i=0; i < nbEnemy; i++)
        {
            // Random.Range(0, 5) gives 0 to 4, so grounded wins 4 in 5 while fewer than two are
            // grounded; once two fly, grounded is forced.
            if((Random.Range(0, 5) != 0 && nbGroundedEnemies < 2) || nbFlyingEnemies == 2) {
                nbGroundedEnemies += 1;
                // The counters rise at once, but the lists fill only when the callback runs, so
                // they can lag behind nbEnemy.
                CharacterGenerator.instance.StartCoroutine(CharacterGenerator.instance.GenerateRandomCharacter((chara) => {
                    Character enemy = chara.GetComponent<Character>();
                    groundedEnemies.Add(enemy);
                    enemies.Add(enemy);
                }));
            }
            else
            {
                nbFlyingEnemies += 1;
                CharacterGenerator.instance.StartCoroutine(CharacterGenerator.instance.GenerateRandomFlyingCharacter((chara) => {
                    Character enemy = chara.GetComponent<Character>();
                    flyingEnemies.Add(enemy);
                    enemies.Add(enemy);
                }));
            }
        }
    }
}
