/*
 * Shared base for enemies: it sizes health and attack to the run's depth, turns buffs and debuffs
 * into outgoing damage, and builds a display name. Subclasses supply PlayTurn, EndTurn and
 * StartBattle. The status display reads GetDamage and nbEnemy, and listens to the
 * statusChangeEvent raised in StartTurn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyCharacter : Character
{
    public float healthLevelDepthScaling;
    public float healthGameDepthScaling;
    public float attackLevelDepthScaling;
    public float attackGameDepthScaling;

    public float healthLevelDepthScalingHard;
    public float healthGameDepthScalingHard;
    public float attackLevelDepthScalingHard;
    public float attackGameDepthScalingHard;

    public bool grounded;
    public bool flying;

    public int nbHit;
    public bool aoeHit;
    public int effectTurn;

    /// <summary>
    /// Index set by EnemyCharacterStatus.SetUp; zero leaves the name without a number.
    /// </summary>
    public int nbEnemy;

    public List<int> weights;

    public override void Scale()
    {
        if (GameController.instance.gameState.hardMode)
        {
            // Multiplies the current values, so it must run once per instance. Example: healthMax
            // 10, level factor 1.1, levelDepth 2 and gameDepth 1 give 10 × 1.21 × 1 = 12.1, cast
            // down to 12. The game factor only has an effect from the second game on.
            healthMax = (int)(healthMax * Mathf.Pow(healthLevelDepthScalingHard, GameController.instance.gameState.levelDepth) * Mathf.Pow(healthGameDepthScalingHard, GameController.instance.gameState.gameDepth - 1));
            attackDamage = (attackDamage * Mathf.Pow(attackLevelDepthScalingHard, GameController.instance.gameState.levelDepth) * Mathf.Pow(attackGameDepthScalingHard, GameController.instance.gameState.gameDepth - 1));
        }
        else
        {
            healthMax = (int)(healthMax * Mathf.Pow(healthLevelDepthScaling, GameController.instance.gameState.levelDepth) * Mathf.Pow(healthGameDepthScaling, GameController.instance.gameState.gameDepth - 1));
            attackDamage = (attackDamage * Mathf.Pow(attackLevelDepthScaling, GameController.instance.gameState.levelDepth) * Mathf.Pow(attackGameDepthScaling, GameController.instance.gameState.gameDepth - 1));
        }
        health = healthMax;
    }

    public override float GetDamage(float damage)
    {
        if (stunned)
        {
            return 0f;
        }
        float netModifier = attackBuff.Sum() - attackDebuff.Sum();
        // Floors the result at half the base damage: damage 6 with a net modifier of -4 gives 3
        // rather than 2, while a modifier of -2 gives 4.
        if (netModifier < -damage / 2f)
        {
            return damage / 2f;
        }
        return damage + netModifier;
    }

    public override IEnumerator StartTurn()
    {
        statusChangeEvent.Invoke();
        yield return null;
    }

    public override IEnumerator EndTurn()
    {
        yield return StartCoroutine(UpdateEffects());
    }

    public override void StartBattle()
    {
    }

    public override string GetName()
    {
        return characterName.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " " + (nbEnemy > 0 ? nbEnemy.ToString() : "");
    }
}
