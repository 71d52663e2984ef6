/*
 * Runs a turn-based battle as a chain of coroutines on GameController: StartBattle readies player
 * and enemies and opens the player phase, EndPlayerPhase ends each ally's turn and starts the
 * enemy phase, which loops back into the player phase while enemies remain. The enemy lists are
 * shared state filled by subclasses, and DefeatedEnemy ends the battle when the last one is
 * removed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class GenericBattle
{
    public List<Character> flyingEnemies;
    public List<Character> groundedEnemies;
    public List<Character> enemies;
    public bool eventLocation = false;
    public int nbEnemy;
    public int nbFlyingEnemies;
    public int nbGroundedEnemies;

    public bool playerTurn = false;

    public virtual void StartBattle()
    {
        PlayerController.instance.StartBattle();
        foreach(Character enemy in enemies)
        {
            enemy.StartBattle();
        }
        BattlePhase();
    }

    public virtual void EndBattle()
    {
        GameController.instance.battleController.EndBattle();
        PlayerController.instance.EndBattle();
    }

    protected virtual IEnumerator StartPlayerPhase()
    {
        // Game over is checked before control passes to the player, so a wiped party never gets
        // another turn.
        if(PlayerController.instance.GameOver())
        {
            GameController.instance.DoGameOver();
            yield break;
        }
        playerTurn = true;
        GameController.instance.battleController.StartPlayerPhase();
        yield return null;
    }

    public virtual void BattlePhase()
    {
        GameController.instance.StartCoroutine(StartPlayerPhase());
    }

    public virtual IEnumerator EndPlayerPhase()
    {
        foreach(Character ally in PlayerController.instance.characters)
        {
            // Each ally's EndTurn coroutine is awaited in order before playerTurn clears.
            yield return GameController.instance.StartCoroutine(ally.EndTurn());
        }
        playerTurn = false;
        GameController.instance.StartCoroutine(StartEnemyPhase());
    }

    protected virtual IEnumerator StartEnemyPhase()
    {
        // A ToList snapshot is iterated so removals from enemies during a turn do not break the
        // loop.
        foreach(Character enemy in enemies.ToList())
        {
            yield return GameController.instance.StartCoroutine(enemy.StartTurn());
            
            yield return GameController.instance.StartCoroutine(enemy.PlayTurn());
            
            yield return GameController.instance.StartCoroutine(enemy.EndTurn());

            if(enemy.health <= 0) // Enemy died
            {
                MonoBehaviour.Destroy(enemy.gameObject);
                yield return null;
            }

            if(PlayerController.instance.GameOver())
            {
                GameController.instance.DoGameOver();
                yield break;
            }

            yield return null;
        }
        EndEnemyPhase();
    }

    protected virtual void EndEnemyPhase()
    {
        // With no enemies left the cycle stops here, leaving the end of battle to DefeatedEnemy.
        if(enemies.Count == 0)
        {
            return;
        }
        BattlePhase();
    }

    public virtual void DefeatedEnemy(Character chara)
    {
        enemies.Remove(chara);
        if(enemies.Count == 0) {
            EndBattle();
            return;
        }
    }

}
