/*
 * Plays the stops between battles on a fixed run and checks the floors the level generator builds.
 * Start begins a new game with seed 299 and three heroes. Visit then saves, moves the save's
 * position next to the chosen stop and clicks it, so each test reaches its stop the way a player
 * would. Stops flattens the generated columns, and Stop picks the first matching stop that has a
 * stop before it. Copies sums a hero's copies of a card, so the tests can compare counts before
 * and after a visit. Shows checks a whole quoted text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stops between battles (jobs 13 to 18) and the rules of the floors they sit on, played through the host.</summary>
public class StopTests
{
    // Floor 1 of this seed holds a chest, a shop, an upgrade shop, a camp and mysteries that turn into a battle, a chest and an upgrade shop.
    const int Seed = 299;

    /// <summary>
    /// Each call starts a new game on its own data folder; the caller's using statement disposes
    /// it.
    /// </summary>
    static Play Start()
    {
        var play = new Play();
        play.NewGame(Seed, "Warrior", "Mage", "Priestess");
        return play;
    }

    /// <summary>
    /// The level's nodes map each column to its stops, and SelectMany lists all of them.
    /// </summary>
    static IEnumerable<Node> Stops => LevelGenerator.instance.level.nodes.Values.SelectMany(c => c);

    /// <summary>
    /// Stops with nothing before them are skipped, because Visit reads before[0] to place the
    /// party.
    /// </summary>
    static Node Stop(Func<Node, bool> kind) => Stops.First(n => kind(n) && n.before.Any());

    /// <summary>
    /// Heroes are indexed in the order they were chosen: 0 Warrior, 1 Mage, 2 Priestess.
    /// </summary>
    static PlayerCharacter Hero(int i) => (PlayerCharacter)PlayerController.instance.characters[i];

    /// <summary>
    /// Adds nb over every entry with that card ID, giving 0 when the hero has none.
    /// </summary>
    static int Copies(int hero, string id) => Hero(hero).skillCardID.Where(c => c.cardID == id).Sum(c => c.nb);

    /// <summary>Checks the text an object shows, whole, over as many lines as it takes.</summary>
    static void Shows(Play play, string path, object text) => Assert.Equal($"\"{text}\"", play.Shown(path));

    [Fact]
    public void ChestGivesEachCardToTheHeroChosenWhenLeavingWithItsUpgradeAndGold()
    {
        using Play play = Start();
        // Gold is set to 5 so the chest's payout can be checked as 5 plus nbGold.
        play.Visit(Stop(n => n is ChestNode), s => s.golds = 5);
        var chest = (ChestNode)PlayerController.instance.actualNode;
        string rewards = "Canvas/ChestPanel/CardRewards/";
        // An upgrade takes the place of one card: 2 cards with it, 3 without.
        Assert.Equal(chest.cardUpgrade ? 2 : 3, chest.cards.Count);
        Assert.Equal(chest.cardUpgrade, play.Screen(rewards).Contains("UpgradeCardUI(Clone)/Upgraded: [x]"));

        // The first card's hero is changed twice: the last choice gets it; the others stay with the first hero.
        play.Do($"click {rewards}RewardCardUI(Clone)[0]/Heroes/Hero2", $"click {rewards}RewardCardUI(Clone)[0]/Heroes/Hero3");
        // The language changes on the way: every text of the chest follows.
        play.Do("click Canvas/MenuButton", "select Canvas/SettingsPanel/Language 1", "click Canvas/SettingsPanel/Close");
        // The Leave label is now English, proving the open chest follows the language change.
        Shows(play, "Canvas/ChestPanel/LeaveNodeButton/Text", "Leave");
        var expected = new Dictionary<(int, string), int>();
        for (int i = 0; i < chest.cards.Count; i++)
        {
            // Hero3 is index 2, the Priestess.
            var key = (i == 0 ? 2 : 0, chest.cards[i].cardID);
            // Expected copies are counted before leaving as the hero's current copies plus one; a
            // second card with the same ID and hero adds one more through the dictionary.
            expected[key] = expected.GetValueOrDefault(key, Copies(key.Item1, key.Item2)) + 1;
        }
        play.Do("click Canvas/ChestPanel/LeaveNodeButton");

        foreach (var ((hero, id), copies) in expected) Assert.Equal(copies, Copies(hero, id));
        if (chest.cardUpgrade)
            Assert.True(((PlayerCharacter)PlayerController.instance.GetCharacter(chest.characterID)).skillCardID.First(c => c.cardID == chest.cardID).upgraded);
        Assert.Equal(5 + chest.nbGold, GameController.instance.gameState.golds);
        Shows(play, "Canvas/PlayerStats/Gold", 5 + chest.nbGold);
        Assert.DoesNotContain("ChestPanel", play.Screen("Canvas"));
        play.Do("click Canvas/DeckButton");
        // The Priestess's deck column shows card 0's image, with Upgraded when it is the upgraded
        // face; the pattern ends at a line break or at the end of the text.
        Assert.Matches($"Visual/Image: image {chest.cards[0].cardID}(Upgraded)?(\n|$)", play.Screen("Canvas/DeckPanel/Hero3"));
    }

    [Fact]
    public void ShopSellsToTheChosenHeroWhileTheGoldLasts()
    {
        using Play play = Start();
        // The visit's rolls start from a state that draws the same card twice: it is offered once.
        UnityEngine.Random.InitState(6);
        // The captured state goes into the save's lastState, so the visit's rolls start from it.
        UnityEngine.Random.State rolls = UnityEngine.Random.state;
        // Comparing types exactly leaves out subclasses of ShopNode, which an is test would match.
        play.Visit(Stop(n => n.GetType() == typeof(ShopNode)), s => { s.golds = 39; s.lastState = rolls; });
        var shop = (ShopNode)PlayerController.instance.actualNode;
        string cards = "Canvas/ShopPanel/Card/";
        // The number of distinct IDs equals the card count, so no card is offered twice.
        Assert.Equal(shop.cards.Count, shop.cards.Keys.Select(c => c.cardID).Distinct().Count());

        // The cheapest card, bought for the second hero; the 39 gold left then buy nothing more (prices start at 20).
        int cheapest = shop.cards.Values.ToList().IndexOf(shop.cards.Values.Min());
        var (card, price) = shop.cards.ElementAt(cheapest);
        string view = $"{cards}RewardCardUI(Clone)[{cheapest}]/";
        Shows(play, view + "GoldText(Clone)", price);
        int copies = Copies(1, card.cardID);
        // Hero2 is hero index 1, the Mage.
        play.Do("click " + view + "Heroes/Hero2", "click " + view + "BuyButton(Clone)");

        Assert.Equal(copies + 1, Copies(1, card.cardID));
        Shows(play, "Canvas/ShopPanel/Gold", 39 - price);
        string screen = play.Screen(cards);
        // No buy button is left in its plain clickable state.
        Assert.Equal(0, screen.Split('\n').Count(l => l.EndsWith("BuyButton(Clone): [button]")));
        // Host.Run is called directly because Do would fail on the refusal, and the refusal text
        // is what is being checked.
        Assert.Contains("is not interactable", Host.Run("click " + view + "BuyButton(Clone)"));
        Assert.Equal(39 - price, GameController.instance.gameState.golds);

        play.Do("click Canvas/ShopPanel/LeaveNodeButton");
        Assert.DoesNotContain("ShopPanel", play.Screen("Canvas"));
        Shows(play, "Canvas/PlayerStats/Gold", 39 - price);
        // The game controller is no longer occupied after leaving.
        Assert.False(GameController.instance.occupied);
    }

    [Fact]
    public void UpgradeShopOffersAnUpgradePerHeroOrTheShopWhenFewerThanTwoHeroesCanUpgrade()
    {
        using Play play = Start();
        // The stop is found by its upgrade shop component rather than by its class.
        Node stop = Stop(n => n.GetComponent<UpgradeShopNode>() != null);
        string cards = "Canvas/UpgradeShopPanel/Card/";
        play.Visit(stop, s => s.golds = 100);
        string screen = play.Screen(cards);
        // Three upgrade offers, one per hero, and no cards for sale.
        Assert.Equal(3, screen.Split('\n').Count(l => l.EndsWith("BuyButton(Clone)/Text: \"Améliorer\"")));
        Assert.DoesNotContain("RewardCardUI", screen);

        // Buying the first offer upgrades a card of the first hero.
        string cost = play.Shown(cards + "UpgradeCardUI(Clone)[0]/GoldText(Clone)").Trim('"');
        play.Do($"click {cards}UpgradeCardUI(Clone)[0]/BuyButton(Clone)");
        Assert.Equal(1, Hero(0).skillCardID.Count(c => c.upgraded));
        Shows(play, "Canvas/UpgradeShopPanel/Gold", 100 - int.Parse(cost));
        // The button of the bought offer turns off.
        Assert.Equal("[button, not interactable]", play.Shown(cards + "UpgradeCardUI(Clone)[0]/BuyButton(Clone)"));
        play.Do("click Canvas/UpgradeShopPanel/LeaveNodeButton");

        // With every card of two heroes upgraded, the plain shop: cards for sale and one upgrade offer.
        play.Visit(stop, s => s.characters.Take(2).SelectMany(c => c.skillCardID).ToList().ForEach(c => c.upgraded = true));
        screen = play.Screen(cards);
        Assert.Contains("RewardCardUI", screen);
        Shows(play, cards + "UpgradeCardUI(Clone)/BuyButton(Clone)/Text", "Améliorer");
        // There is a single upgrade offer, so its path carries no index.
        Assert.DoesNotContain("UpgradeCardUI(Clone)[1]", screen);
    }

    [Fact]
    public void CampPaysRevivesHealsAQuarterAndCleanses()
    {
        using Play play = Start();
        play.Visit(Stop(n => n is CampNode), s =>
        {
            // Hero 0 is dead, and hero 1 is at 10 health and poisoned.
            s.characters[0].health = 0;
            s.characters[1].health = 10;
            s.characters[1].poison[0] = 3;
        });
        var camp = (CampNode)PlayerController.instance.actualNode;
        // The dead hero counts from 1, the revived health; the Priestess starts at full health.
        int[] before = { 1, 10, Hero(2).healthMax };
        for (int i = 0; i < 3; i++)
        {
            int max = Hero(i).healthMax;
            // The heal is a quarter of max by integer division, capped at max: with a max of 80
            // and health 10, 10 + 20 = 30.
            Assert.Equal(Math.Min(max, before[i] + max / 4), Hero(i).health);
            Shows(play, $"Canvas/CampPanel/Hero{i + 1}/Health", $"Santé\n{before[i]} / {max} -> {Hero(i).health} / {max}");
        }
        Assert.Equal(0, Hero(1).poison[0]);
        // The panel shows camp.nbGold, and the player's gold equals it after leaving.
        Shows(play, "Canvas/CampPanel/Gold", camp.nbGold);

        play.Do("click Canvas/CampPanel/LeaveNodeButton", "click Canvas/DeckButton");
        Shows(play, "Canvas/PlayerStats/Gold", camp.nbGold);
        Shows(play, "Canvas/DeckPanel/Hero1/Health", $"{Hero(0).health} / {Hero(0).healthMax}");
    }

    [Fact]
    public void MysteryTurnsIntoItsEventWithTheMysteryLook()
    {
        using Play play = Start();
        // Panel to look for under each event kind.
        var panels = new Dictionary<MysteryEvent, string>
        {
            [MysteryEvent.Battle] = "FrontCanvas/Battle",
            [MysteryEvent.Chest] = "Canvas/ChestPanel",
            [MysteryEvent.Shop] = "Canvas/ShopPanel",
            [MysteryEvent.UpgradeShop] = "Canvas/UpgradeShopPanel",
            [MysteryEvent.Camp] = "Canvas/CampPanel",
        };
        // One mystery of each kind on the floor, a battle last as it has no leaving here.
        var mysteries = Stops.OfType<MysteryNode>().Where(m => m.before.Any()).GroupBy(m => m.evenement).OrderBy(g => g.Key == MysteryEvent.Battle)
            .Select(g => (g.Key, g.First().name, g.First().before[0])).ToList();
        // The seed's floor holds at least two kinds of mystery.
        Assert.True(mysteries.Count >= 2);
        foreach (var (kind, name, before) in mysteries)
        {
            (int depth, int height) = (before.nodeDepth, before.nodeHeight);
            // Each pass resumes from the stop before this mystery, so a visit does not depend on
            // the earlier ones.
            play.Resume(s => { s.levelDepth = depth; s.nodeHeight = height; });
            // Before the click the stop has the selectable mystery look; after it, the presence
            // mystery look.
            Assert.Equal("sprite MysteryNodeSelectable", play.Shown($"Level/{name}/Sprite"));
            play.Do("click Level/" + name);
            Assert.Equal("MysteryNode", PlayerController.instance.actualNode.GetType().Name);
            // n holds the stop the mystery became, whose class is the event kind's name plus Node.
            Assert.Equal(kind.ToString() + "Node", ((MysteryNode)PlayerController.instance.actualNode).n.GetType().Name);
            // The event's panel must be active.
            Assert.DoesNotContain("No active object", play.Screen(panels[kind]));
            Assert.Equal("sprite MysteryNodePresence", play.Shown($"Level/{name}/Sprite"));
            if (kind != MysteryEvent.Battle) play.Do($"click {panels[kind]}/LeaveNodeButton");
        }
    }

    [Fact]
    public void EndOfFloorRevivesAddsAnActionPointAfterFloorTwoAndLeadsToTheNextFloors()
    {
        using Play play = Start();
        // Floor 2 with hero 0 dead.
        play.Resume(s => { s.gameDepth = 2; s.characters[0].health = 0; });

        // The party is moved next to the end, as a walk through the floor would leave it.
        void Reach(Node end)
        {
            // SetActualNode is a coroutine; the wait lets it finish before the click.
            PlayerController.instance.StartCoroutine(PlayerController.instance.SetActualNode(end.before[0]));
            play.Do("wait", "click Level/" + end.name);
        }
        Reach(Stop(n => n is EndNode));
        // The end of floor 2 shows 4 action points, the value the save then keeps as
        // maxActionPoints.
        Shows(play, "Canvas/EndPanel/ActionPoints/Value", 4);
        // The dead hero is revived to 1, then healed by a quarter of max.
        Shows(play, "Canvas/EndPanel/Hero1/Health", $"Santé\n1 / {Hero(0).healthMax} -> {1 + Hero(0).healthMax / 4} / {Hero(0).healthMax}");
        play.Do("click Canvas/EndPanel/LeaveNodeButton");

        GameState save = play.Save;
        // Leaving moves the run to floor 3 at column 0, row 0.
        Assert.Equal((3, 4, 0, 0), (save.gameDepth, save.maxActionPoints, save.levelDepth, save.nodeHeight));
        Assert.Equal(1 + Hero(0).healthMax / 4, save.characters[0].health);
        Shows(play, "Canvas/PlayerStats/Floor", "Étage\n3 - 0");
        Assert.DoesNotContain("EndPanel", play.Screen("Canvas"));

        // The end of floor 3 (the end of floor 2, gone, no longer answers its Leave): no action point, then floor 4's line.
        Reach(Stop(n => n is EndNode));
        // No action point line appears at the end of floor 3.
        Assert.DoesNotContain("ActionPoints", play.Screen("Canvas/EndPanel"));
        play.Do("click Canvas/EndPanel/LeaveNodeButton");
        Assert.Equal((4, 4), (play.Save.gameDepth, play.Save.maxActionPoints));
        // Floor 4 is a straight line of four stops: start, camp, shop and boss.
        Assert.Equal(new[] { "StartNodePresence", "CampNodeSelectable", "ShopNode", "BossNode" },
            new[] { "0-0", "1-0", "2-0", "3-0" }.Select(n => play.Shown($"Level/{n}/Sprite").Replace("sprite ", "")));
        Assert.Equal(4, play.Screen("Level").Split('\n').Count(l => l.Contains("/Sprite:")));
    }

    [Fact]
    public void FloorsKeepTheStopQuotasAndNeverPutTwoChestsMysteriesCampsOrShopsOnAdjacentColumns()
    {
        using Play play = Start();
        // 90 generations run in place: 2 modes, 3 floors and 15 seeds.
        var generator = LevelGenerator.instance;
        foreach (bool hard in new[] { false, true })
            for (int floor = 1; floor <= 3; floor++)
                for (int seed = 1; seed <= 15; seed++)
                {
                    // Mode and depth are set in the state before the coroutine runs, and the seed
                    // fixes its rolls.
                    GameController.instance.gameState.hardMode = hard;
                    GameController.instance.gameState.gameDepth = floor;
                    UnityEngine.Random.InitState(seed);
                    generator.StartCoroutine(generator.CreateNewLevel(floor));
                    play.Do("wait");
                    var columns = generator.level.nodes.OrderBy(p => p.Key).Select(p => p.Value).ToList();
                    int depth = generator.depth;
                    string where = $"floor {floor}, seed {seed}, hard {hard}: ";

                    // Columns run from 0 to depth, which gives depth + 1 of them.
                    Assert.Equal(depth + 1, columns.Count);
                    Assert.All(columns[1], n => Assert.IsType<BattleNode>(n));
                    // The middle leaves out column 0 and the last column.
                    var middle = columns.Skip(1).SkipLast(1).SelectMany(c => c).ToList();
                    Assert.True(middle.Count(n => n.nodeID == NodeID.ShopNode) <= 2, where + "shops");
                    Assert.True(middle.Count(n => n.nodeID == NodeID.CampNode) <= 3, where + "camps");
                    Assert.True(middle.Count(n => n is BossNode) <= 1, where + "bosses");
                    // Integer division sets the limits: with depth 12, camps come after column 3,
                    // shops after 4 and the boss after 8.
                    Assert.All(middle.Where(n => n.nodeID == NodeID.CampNode), n => Assert.True(n.nodeDepth > depth / 4, where + "early camp"));
                    Assert.All(middle.Where(n => n.nodeID == NodeID.ShopNode), n => Assert.True(n.nodeDepth > depth / 3, where + "early shop"));
                    Assert.All(middle.OfType<BossNode>(), n => Assert.True(n.nodeDepth > 2 * depth / 3, where + "early boss"));
                    // Checks each pair of neighbouring columns from 1 and 2 up to depth - 2 and
                    // depth - 1.
                    foreach (NodeID kind in new[] { NodeID.ChestNode, NodeID.MysteryNode, NodeID.CampNode, NodeID.ShopNode })
                        for (int i = 2; i < depth; i++)
                            Assert.False(columns[i].Any(n => n.nodeID == kind) && columns[i - 1].Any(n => n.nodeID == kind), where + kind + " on columns " + (i - 1) + " and " + i);
                }
    }
}
