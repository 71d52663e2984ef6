/*
 * Enemy character type that only adds a public world position field.
 */
using UnityEngine;
public class BossCharacter : EnemyCharacter
{
    public Vector3 position;
}
