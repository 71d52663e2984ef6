using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Rules of a battle that every fight rests on, through the game's own characters.</summary>
public class BattleRulesTests
{
    [Fact]
    public void HitGoesThroughResistanceThenShieldThenHealth()
    {
        Engine.Reset();
        Warrior hero = new GameObject("Warrior").AddComponent<Warrior>();
        hero.health = hero.healthMax = 30;
        hero.shield = 3;
        hero.AddResistanceBuff(2, 1);

        // 7 damage less 2 resistance: 3 taken by the shield, 2 by health.
        Assert.False(hero.GetHit(7));
        Assert.Equal((0, 28), (hero.shield, hero.health));

        // At the end of a turn heal comes first, then every poison slot hits (through the
        // resistance still in force), then all slots shift down a turn and the buff runs out.
        hero.AddPoison(4, 2);
        hero.AddHeal(1, 1);
        hero.StartCoroutine(hero.UpdateEffects());
        Assert.Equal((27, 0, 4), (hero.health, hero.resistanceBuff[0], hero.poison[0]));
        hero.StartCoroutine(hero.UpdateEffects());
        Assert.Equal((23, 0), (hero.health, hero.poison[0]));

        // Resistance can at most halve a hit: 10 damage with 8 resistance still takes 5.
        hero.AddResistanceBuff(8, 1);
        Assert.False(hero.GetHit(10));
        Assert.Equal(18, hero.health);
    }
}
