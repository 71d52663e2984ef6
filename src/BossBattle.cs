/*
 * Builds a boss battle whose single enemy is generated by a coroutine and added to the list only
 * when its callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossBattle : GenericBattle
{
    public BossBattle(int nbe)
    {
        enemies = new List<Character>();
        
        // Set enemies
        CharacterGenerator.instance.StartCoroutine(CharacterGenerator.instance.GenerateRandomBossCharacter((chara) => {
            enemies.Add(chara.GetComponent<Character>());
        }));
    }
}
