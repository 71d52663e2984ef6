using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Rules of a battle that every fight rests on, through the game's own characters.</summary>
public class BattleRulesTests
{
    [Fact]
    public void HitGoesThroughResistanceThenShieldThenHealthAndBuffsHaveAFloor()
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

        // Attack modifiers have the same floor: 10 damage with 8 weakness still deals 5; net +3 deals 13.
        hero.AddAttackDebuff(8, 1);
        Assert.Equal(5f, hero.GetDamage(10));
        hero.AddAttackBuff(11, 1);
        Assert.Equal(13f, hero.GetDamage(10));
    }

    [Fact]
    public void DebuffResistAbsorbsADebuffAndTauntAndStunLastOneTurn()
    {
        Engine.Reset();
        PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
        Warrior tank = new GameObject("Tank").AddComponent<Warrior>(), other = new GameObject("Other").AddComponent<Warrior>();
        foreach (Warrior hero in new[] { tank, other })
        {
            hero.health = hero.healthMax = 30;
            player.characters.Add(hero);
        }
        Slime slime = new GameObject("Slime").AddComponent<Slime>();
        slime.attackDamage = 3;

        // One charge of debuff resist absorbs one whole debuff; the next one lands.
        slime.AddDebuffResist(1);
        slime.AddAttackDebuff(2, 1);
        slime.Taunt(tank);
        Assert.Equal((0, 0, (Character)tank), (slime.debuffResist, slime.attackDebuff.Sum(), slime.taunted));

        // Taunted, it always hits its taunter; stunned, it deals nothing.
        for (int i = 0; i < 3; i++) slime.StartCoroutine(slime.PlayTurn());
        Assert.Equal((21, 30), (tank.health, other.health));
        slime.Stun();
        slime.StartCoroutine(slime.PlayTurn());
        Assert.Equal((21, 0f), (tank.health, slime.GetDamage(3)));

        // Both end when its effects update at the end of its turn.
        slime.StartCoroutine(slime.UpdateEffects());
        Assert.Equal((null, false, 3f), (slime.taunted, slime.stunned, slime.GetDamage(3)));
    }

    [Fact]
    public void DrawingTakesLivingHeroesCardsAndShufflesTheUsedPileBackWhenFewArePlayable()
    {
        Engine.Reset();
        PlayerController player = new GameObject("Player").AddComponent<PlayerController>();
        foreach (string id in new[] { "Living", "Fallen" })
        {
            Warrior hero = new GameObject(id).AddComponent<Warrior>();
            (hero.ID, hero.health) = (id, id == "Living" ? 10 : 0);
            player.characters.Add(hero);
        }
        player.inBattle = true;
        Card template = new GameObject("Card").AddComponent<Card>();
        SerializableCard Card(string hero, bool playable = true) => new SerializableCard(template) { characterID = hero, playable = playable };

        // Three playable cards of the living hero: a card of theirs is drawn, the used pile stays.
        player.deck.AddRange(new[] { Card("Living"), Card("Living"), Card("Living"), Card("Fallen"), Card("Fallen") });
        player.used.Add(Card("Living"));
        player.Draw(1);
        Assert.Equal((1, 4, 1, "Living"), (player.hand.Count, player.deck.Count, player.used.Count, player.hand[0].characterID));

        // Two left: the used pile goes back into the deck before drawing.
        player.Draw(1);
        Assert.Equal((2, 4, 0), (player.hand.Count, player.deck.Count, player.used.Count));

        // Cards that cannot be played do not count: three such and one playable also bring the used pile back.
        player.deck.Clear();
        player.deck.AddRange(new[] { Card("Living"), Card("Living", false), Card("Living", false), Card("Living", false) });
        player.used.Add(Card("Living"));
        player.Draw(1);
        Assert.Equal((3, 4, 0), (player.hand.Count, player.deck.Count, player.used.Count));
    }

    [Fact]
    public void DiscardsNeedTheExactCountAndFreeAndDoubleActionsChangeTheNextCard()
    {
        using var play = new Play();
        play.NewGame(7, "Warrior", "Mage", "Pirate");
        play.Do("click Level/1-0/Sprite");
        PlayerController player = PlayerController.instance;
        GameState state = GameController.instance.gameState;
        Character enemy = BattleController.instance.battle.enemies[0];
        enemy.health = 99;
        string target = "\"" + Pointer.PathOf(enemy.charInteraction.gameObject) + "\"";
        string Card(string id) => "\"" + Pointer.PathOf(HandController.instance.hand.Last(c => c.name == id + "(Clone)")) + "\"";
        CardInteraction Plain(int n) => HandController.instance.handInteractions.Where(c => !c.card.effectOnDiscard && c.card.ID != "SacrificialSword").ElementAt(n);
        string Click(int n) => "click \"" + Pointer.PathOf(Plain(n).gameObject) + "\"";

        // A card asking one discard: two picked keep Confirm off, one turns it on; Cancel undoes it all.
        play.Give("Pirate", "SacrificialSword");
        int cards = player.hand.Count;
        play.Do($"drag {Card("SacrificialSword")} {target}", Click(0), Click(1));
        Assert.Contains("not interactable", play.Shown("FrontCanvas/Battle/ConfirmDiscard"));
        play.Do(Click(1));
        Assert.DoesNotContain("not interactable", play.Shown("FrontCanvas/Battle/ConfirmDiscard"));
        play.Do("click FrontCanvas/Battle/CancelDiscard");
        Assert.Equal((99, 3, cards, ""), (enemy.health, player.actionPoints, player.hand.Count, play.Shown("FrontCanvas/Battle/ConfirmDiscard")));
        SerializableCard discarded = Plain(0).serializableCard;
        play.Do($"drag {Card("SacrificialSword")} {target}", Click(0), "click FrontCanvas/Battle/ConfirmDiscard");
        Assert.Equal((94, 2, cards - 2, 1), (enemy.health, player.actionPoints, player.hand.Count, discarded.nbDiscard));
        Assert.Contains(discarded, player.used);

        // A free action pays the next card; a double action plays it twice.
        state.freeAction = 1;
        play.Give("Warrior", "Slash");
        play.Do($"drag {Card("Slash")} {target}");
        Assert.Equal((90, 2, 0), (enemy.health, player.actionPoints, state.freeAction));
        state.doubleAction = 1;
        play.Give("Warrior", "Slash");
        play.Do($"drag {Card("Slash")} {target}");
        Assert.Equal((82, 1, 0), (enemy.health, player.actionPoints, state.doubleAction));

        // Life steal heals the most wounded living hero, never a fallen one.
        (player.characters[1].health, player.characters[2].health) = (0, 10);
        play.Give("Warrior", "LifeSteal");
        play.Do($"drag {Card("LifeSteal")} {target}");
        Assert.Equal((79, 0, 12), (enemy.health, player.characters[1].health, player.characters[2].health));
    }

    [Fact]
    public void EveryHeroCounterFiresOnItsCount()
    {
        using var play = new Play(false);
        IEnumerable<Character> Party() => PlayerController.instance.characters;
        IEnumerable<Character> Enemies() => GameController.instance.battleController.battle.enemies;
        Func<float> shields = () => Party().Sum(c => c.shield), hand = () => PlayerController.instance.hand.Count;
        Func<float> boons = () => Party().Sum(c => c.attackBuff.Sum() + c.resistanceBuff.Sum() + c.debuffResist + c.heal.Sum());
        Func<float> banes = () => Enemies().Sum(c => c.attackDebuff.Sum() + c.resistanceDebuff.Sum() + c.poison.Sum() + (c.stunned ? 1 : 0));
        Func<float> poison = () => Enemies().Sum(c => c.poison.Sum());
        // Cards to play before the effect, what it changes and by how much (0: by some amount).
        var counters = new Dictionary<string, (int count, Func<float> measure, float gain)>
        {
            ["Warrior"] = (3, shields, 6),
            ["Knight"] = (3, shields, 4),
            ["Mage"] = (4, () => GameController.instance.gameState.freeAction, 1),
            ["Archer"] = (4, () => GameController.instance.gameState.doubleAction, 1),
            ["Paladin"] = (4, boons, 0),
            ["Priestess"] = (3, hand, 1),
            ["Pirate"] = (3, banes, 0),
            ["Thief"] = (2, poison, 2),
        };
        foreach (string[] party in new[] { new[] { "Warrior", "Knight", "Mage" }, new[] { "Archer", "Paladin", "Priestess" }, new[] { "Pirate", "Thief", "Mage" } })
        {
            play.Restart();
            play.NewGame(7, party);
            play.Do("click Level/1-0/Sprite");
            foreach (PlayerCharacter hero in Party().Cast<PlayerCharacter>())
            {
                var (count, measure, gain) = counters[hero.ID];
                float before = measure();
                for (int i = 1; i < count; i++) hero.CardPlayed(hero.skillCardID[0]);
                Assert.Equal(before, measure());
                hero.CardPlayed(hero.skillCardID[0]);
                Assert.True(gain > 0 ? measure() == before + gain : measure() > before, hero.ID);
            }
        }
    }

    [Fact]
    public void SlimeKingSummonsAndASkeletonHitsTwiceEveryOtherTurn()
    {
        using var play = new Play();
        play.NewGame(7, "Warrior", "Mage", "Priestess");
        play.Do("click Level/1-0/Sprite");
        BattleController battle = BattleController.instance;
        T Spawn<T>(string id) where T : EnemyCharacter
        {
            T enemy = UnityEngine.Object.Instantiate(Addressables.LoadAssetAsync<GameObject>(id).Result, battle.battleTransform).GetComponent<T>();
            enemy.StartBattle();
            enemy.StartCoroutine(enemy.PlayTurn());
            return enemy;
        }

        // The Slime King's first turn summons a Slime on its first free slot, into the battle and the enemy group.
        SlimeKing king = Spawn<SlimeKing>("SlimeKing");
        play.Do("wait");
        Character slime = battle.battle.enemies.Last();
        Assert.Equal(("Slime", king.summonPositions[0], 1), (slime.ID, slime.transform.localPosition, king.summonedSlimes));
        Assert.Contains(slime.charInteraction.interactableSr, battle.enemyGroup.interactablesSr);

        // A Skeleton hits twice on its first turn, then once, then twice again.
        foreach (Character hero in PlayerController.instance.characters) (hero.health, hero.shield) = (0, 0);
        Character target = PlayerController.instance.characters[0];
        target.health = 200;
        Skeleton skeleton = Spawn<Skeleton>("Skeleton");
        play.Do("wait");
        var lost = new List<int> { 200 - target.health };
        for (int turn = 0; turn < 2; turn++)
        {
            int before = target.health;
            skeleton.StartCoroutine(skeleton.EndTurn());
            skeleton.StartCoroutine(skeleton.PlayTurn());
            play.Do("wait");
            lost.Add(before - target.health);
        }
        Assert.Equal(new[] { 2, 1, 2 }.Select(hits => hits * lost[1]), lost);

        // When its first hit fells the last hero, the second finds no one and the turn ends.
        target.health = 0;
        PlayerController.instance.characters[2].health = 1;
        int errors = Engine.Errors.Count;
        Spawn<Skeleton>("Skeleton");
        play.Do("wait");
        Assert.Equal(errors, Engine.Errors.Count);
        Assert.True(PlayerController.instance.GameOver());
    }
}
