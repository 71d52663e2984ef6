/*
 * Plays whole battles through the Play host, using string commands ("click", "drag", "hover")
 * aimed at scene paths, then checks game objects and the text that Play.Shown reports for those
 * paths. Each test starts a seeded game with a party of three, and may rewrite the save through
 * Play.Resume to place the party on a chosen stop or change its health and cards. Each test then
 * enters a battle by clicking a map stop. The shared Win helper plays attack cards until no enemy
 * is left, so the reward, boss and victory checks depend on it finishing within its turn cap.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle jobs (10, 11, 12), played through the host.</summary>
public class BattleTests
{
    /// <summary>
    /// Win plays only these card IDs and skips every other card in the hand, so a hand holding none
    /// of them simply ends the turn.
    /// </summary>
    static readonly string[] Attacks = { "Slash", "BloodLust", "Taunt", "Fireball", "LightningStrikes", "DeepCut", "Bleed", "Injuries" };

    /// <summary>Plays every attack card the hand can pay for on the first enemy (or its group), then ends the turn, until no enemy is left.</summary>
    static void Win(Play play)
    {
        GenericBattleController battle = GameController.instance.battleController;
        // The 40-turn cap keeps a battle that cannot be won from looping forever; it then fails at
        // the Assert.Empty below.
        for (int turn = 0; turn < 40 && battle.battle.enemies.Count > 0; turn++)
        {
            // The hand is copied first because the drags change it while the loop runs, and an
            // entry that has since been destroyed compares equal to null, so it is skipped.
            foreach (CardInteraction card in HandController.instance.handInteractions.ToList())
            {
                // The points left are read again for each card: after spending 2 of 3, only cards
                // costing 1 or less are still played.
                if (card == null || battle.battle.enemies.Count == 0 || !Attacks.Contains(card.card.ID) || card.card.cost > PlayerController.instance.actionPoints) continue;
                // Group cards are dropped on the enemy group object, and all other cards on the
                // first enemy in the controller's list.
                string target = card.card.target == CardTargeting.Group ? "Camera/BattleField/EnemyGroup" : Pointer.PathOf(battle.enemies[0].gameObject);
                play.Do($"drag \"{Pointer.PathOf(card.gameObject)}\" \"{target}\"");
            }
            // EndTurn is clicked only while enemies remain, never after the last one has fallen.
            if (battle.battle.enemies.Count > 0) play.Do("click FrontCanvas/Battle/EndTurn");
        }
        Assert.Empty(battle.battle.enemies);
    }

    [Fact]
    public void BattleIsWonWithCardsAndItsRewardCardGoesToTheChosenHero()
    {
        using var play = new Play();
        play.NewGame(3, "Warrior", "Mage", "Priestess");
        // If seed 3 gives no column-1 battle stop with nbEnemy and nbFlyingEnemies both 1, First
        // throws and the test stops here.
        BattleNode stop = LevelGenerator.instance.level.nodes[1].OfType<BattleNode>().First(n => n.battle.nbEnemy == 1 && n.battle.nbFlyingEnemies == 1);
        play.Do($"click Level/{stop.name}/Sprite");
        Assert.Equal(5, PlayerController.instance.hand.Count);
        // Shown wraps text values in quotes, so three action points read as "\"3\"".
        Assert.Equal("\"3\"", play.Shown("FrontCanvas/Battle/ActionPoints/Value"));

        // A lone flyer stands on the ground, centred between the two ground slots.
        BattleController battle = BattleController.instance;
        // For example, ground slots at x 2 and 6 give x 4, which must equal the flyer's parent's
        // local x.
        Assert.Equal((battle.groundEnemiesPositions[0].localPosition + battle.groundEnemiesPositions[1].localPosition).x / 2, battle.enemies[0].transform.parent.localPosition.x);

        // Hovering a card shows its owner; clicking the enemy shows its details.
        CardInteraction first = HandController.instance.handInteractions[0];
        string owner = Pointer.PathOf(first.deckedBy.charInteraction.gameObject) + "/Interactable";
        play.Do("hover " + Pointer.PathOf(first.gameObject));
        Assert.NotEqual("", play.Shown(owner));
        play.Do("unhover " + Pointer.PathOf(first.gameObject), "click " + Pointer.PathOf(battle.enemies[0].gameObject));
        Assert.Equal("\"Aucun effet\"", play.Shown(Pointer.PathOf(battle.enemies[0].transform.parent.gameObject) + "/Details/Rows/EffectText(Clone)"));

        Win(play);
        Assert.Equal(GameController.instance.gameState.golds.ToString(), play.Shown("FrontCanvas/Battle/BattlePanel/Rewards/Gold").Trim('"'));
        Assert.Equal(1, GameController.instance.gameState.experience);

        // The first card goes to the Mage, the others to the Warrior, when leaving.
        string card = battle.cards[0].cardID;
        // Hero2 on the first reward card gives that card to characters[1]; Leave then hands out
        // the rewards, which is when the assertion below can see the card.
        play.Do("click FrontCanvas/Battle/BattlePanel/Rewards/Cards/RewardCardUI(Clone)[0]/Heroes/Hero2", "click FrontCanvas/Battle/BattlePanel/Rewards/Leave");
        Assert.Contains(((PlayerCharacter)PlayerController.instance.characters[1]).skillCardID, c => c.cardID == card);
        Assert.False(battle.battleCanvas.activeInHierarchy);
        Assert.Contains($"Level/{stop.name}/Sprite: sprite BattleNodePresence", play.Screen("Level"));
    }

    [Fact]
    public void BossesGiveLevelUpsThenCardsAndTheLastOneWinsTheRun()
    {
        using var play = new Play();
        play.NewGame(5, "Warrior", "Mage", "Thief");
        Node boss = LevelGenerator.instance.level.nodes.Values.SelectMany(column => column).First(n => n is BossNode);
        // The party is moved to the stop just before the boss with 300 health each, and the second
        // hero's cards are all upgraded, which leaves that hero nothing to upgrade.
        play.Resume(save =>
        {
            (save.levelDepth, save.nodeHeight) = (boss.before[0].nodeDepth, boss.before[0].nodeHeight);
            save.characters.ForEach(c => c.health = c.healthMax = 300);
            save.characters[1].skillCardID.ForEach(c => c.upgraded = true);
        });

        // A mid-floor boss is fought as a battle and gives 50 gold, a level-up, then three cards.
        play.Do($"click Level/{boss.name}/Sprite");
        Win(play);
        Assert.Equal(50, GameController.instance.gameState.golds);
        PlayerCharacter warrior = (PlayerCharacter)PlayerController.instance.characters[0];
        // The level-up adds 8 to both health and max health, so the text reads, for example, 292 /
        // 300 -> 300 / 308.
        Assert.Contains($"\"Santé\n{warrior.health - 8} / 300 -> {warrior.health} / 308\"", play.Screen("FrontCanvas/Battle/BattlePanel/Rewards/Hero1/Health"));
        Assert.Contains("not interactable", play.Shown("FrontCanvas/Battle/BattlePanel/Rewards/Hero2/Upgrade"));
        // Before and after can be shown only for a hero with a card left to upgrade.
        Assert.Contains("not interactable", play.Shown("FrontCanvas/Battle/BattlePanel/Rewards/Hero2/ShowCards"));
        Assert.DoesNotContain("not interactable", play.Shown("FrontCanvas/Battle/BattlePanel/Rewards/Hero1/ShowCards"));
        play.Do("click FrontCanvas/Battle/BattlePanel/Rewards/Hero1/Upgrade", "click FrontCanvas/Battle/BattlePanel/Rewards/Next");
        Assert.True(warrior.skillCardID[0].upgraded);
        Assert.Equal(3, BattleController.instance.cards.Count);
        var cards = BattleController.instance.cards.Select(c => c.cardID).ToList();
        play.Do("click FrontCanvas/Battle/BattlePanel/Rewards/Leave");
        Assert.All(cards, id => Assert.Contains(warrior.skillCardID, c => c.cardID == id));

        // The floor-4 boss ends the run with the victory screen and each hero's stats.
        play.Resume(save => (save.gameDepth, save.levelDepth, save.nodeHeight) = (4, 2, 0));
        play.Do("click Level/3-0/Sprite");
        Assert.NotEqual("", play.Shown("FrontCanvas/Battle/BossPanel/Title"));
        Win(play);
        warrior = (PlayerCharacter)PlayerController.instance.characters[0];
        Assert.True(play.Save.gameOver);
        Assert.Equal("image Warrior", play.Shown("Canvas/VictoryPanel/EndStats/Hero1/Picture"));
        Assert.Equal($"\"{warrior.health} / {warrior.healthMax}\"", play.Shown("Canvas/VictoryPanel/EndStats/Hero1/Health"));
        Assert.Contains("Canvas/VictoryPanel/EndStats/Hero3/Cards/CardUI(Clone)", play.Screen("Canvas/VictoryPanel"));
    }

    [Fact]
    public void LosingEveryHeroEndsTheRunOnTheGameOverScreen()
    {
        using var play = new Play();
        play.NewGame(7, "Warrior", "Mage", "Priestess");
        play.Resume(save => save.characters.ForEach(c => c.health = 1));
        play.Do("click Level/1-0/Sprite");
        // Every hero has 1 health and no card is played, so enemy turns end the run; the loop
        // stops after 10 turns in any case.
        for (int turn = 0; turn < 10 && !PlayerController.instance.GameOver(); turn++) play.Do("click FrontCanvas/Battle/EndTurn");

        Assert.True(play.Save.gameOver);
        Assert.Equal("\"0 / 45\"", play.Shown("Canvas/GameOverPanel/EndStats/Hero1/Health"));
        Assert.Equal("image Priestess", play.Shown("Canvas/GameOverPanel/EndStats/Hero3/Picture"));
        play.Do("click Canvas/GameOverPanel/MainMenu");
        Assert.Contains("not interactable", play.Shown("Canvas/MainMenu/Continue"));
    }
}
