/*
 * Binds an enemy's status panel to its character and redraws every part of the panel whenever the
 * character raises statusChangeEvent.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EnemyCharacterStatus : CharacterStatus
{
    public List<Sprite> sprites;
    public TextMeshPro attackAmount;
    public SpriteRenderer attackType;

    public EnemyCharacter ec;

    public override void SetUp(Character chara, int i)
    {
        character = chara;
        ec = (EnemyCharacter)character;
        // The index passed in becomes the number that EnemyCharacter.GetName appends.
        ec.nbEnemy = i;
        character.statusChangeEvent.AddListener(() =>
        {
            StatusUpdate();
        });

        // Draws once right away so the panel is correct before the first event.
        StatusUpdate();
    }

    protected override void StatusUpdate()
    {
        HealthUpdate();
        ShieldUpdate();
        BuffsUpdate();
        DebuffsUpdate();
        AttackUpdate();
        AttackCounterUpdate();
    }

    private void AttackUpdate()
    {
        if (ec.aoeHit)
        {
            attackType.sprite = sprites.Where(x => x.name == "DoubleHit").FirstOrDefault();
        }
        else
        {
            attackType.sprite = sprites.Where(x => x.name == "StrengthUp").FirstOrDefault();
        }
        if (ec.nbHit > 1)
        {
            // Shows the damage one hit would deal now, rounded, with the hit count appended for
            // multi-hit attacks: attackDamage 4.6 with nbHit 2 reads "5 x2".
            attackAmount.SetText(((int)Mathf.Round(ec.GetDamage(ec.attackDamage))).ToString() + " x" + ec.nbHit.ToString());
        }
        else
        {
            attackAmount.SetText(((int)Mathf.Round(ec.GetDamage(ec.attackDamage))).ToString());
        }

    }
}
