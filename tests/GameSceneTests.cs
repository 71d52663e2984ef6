/*
 * Checks the map scene through the Play host: how stops and paths are laid out, moving between
 * stops, the menu, deck and help panels, saving, the loading overlay and the language switch.
 * Floor is the current level of LevelGenerator, and Describe flattens it into one string of stop
 * names, types and links so that two floors can be compared with a single equality. Most tests
 * send string commands through Play.Do and read Play.Shown or Play.Screen, where each line pairs a
 * scene path with what it shows, such as a sprite name or quoted text. FloorsKeepTheirShape runs
 * LevelGenerator directly, seeding Unity's Random and stepping the engine until it is idle, so it
 * can check many seeds without going through the menus.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game scene's jobs (8, 9, 19 to 22) and the floor rules they rest on, played through the host.</summary>
public class GameSceneTests
{
    /// <summary>
    /// The level is read on every use, so it follows whichever floor was generated or rebuilt last,
    /// including after Resume or CreateNewLevel.
    /// </summary>
    static Level Floor => LevelGenerator.instance.level;

    /// <summary>Every stop with its kind and the stops after it, column by column.</summary>
    static string Describe(Level level) => string.Join(" ", level.nodes.OrderBy(p => p.Key).SelectMany(p => p.Value)
        .Select(n => n.name + ":" + n.GetType().Name + ">" + string.Join(",", n.next.Select(x => x.name))));

    [Fact]
    public void RunStartsOnTheFirstStopOfFloorOne()
    {
        using var play = new Play();
        play.NewGame(11, "Warrior", "Mage", "Priestess");

        // At the start of a run only the column-1 stops can be clicked, and every later column is
        // locked.
        Assert.Same(Floor.firstNode, PlayerController.instance.actualNode);
        Assert.All(Floor.nodes[1], n => Assert.True(n.clickable));
        Assert.All(Floor.nodes.Where(p => p.Key > 1).SelectMany(p => p.Value), n => Assert.False(n.clickable));
        Assert.Equal("sprite BattleNodeSelectable", play.Shown("Level/1-0/Sprite"));
        // One path sprite per link, the start's links included.
        Assert.Equal(Floor.nodes.Values.SelectMany(c => c).Sum(n => n.next.Count), play.Screen("Level").Split('\n').Count(l => l.Contains(" -> ")));
        Assert.Contains("Level/1-0 -> 0-0: sprite Path", play.Screen("Level"));
        Assert.Equal(("\"0\"", "\"Étage\n1 - 0\"", "\"Expérience\n0 / 10\""), (play.Shown("Canvas/PlayerStats/Gold"), play.Shown("Canvas/PlayerStats/Floor"), play.Shown("Canvas/PlayerStats/Experience")));
        Assert.Equal("camera at (0, 0)", play.Shown("Camera"));
    }

    [Fact]
    public void ResumedRunRebuildsTheSameFloorWithThePartyOnItsStop()
    {
        using var play = new Play();
        play.NewGame(12, "Archer", "Paladin", "Thief");
        // The floor is taken as a string before Resume, so the check after Resume proves the
        // rebuilt floor has the same stops, types and links.
        string floor = Describe(Floor);
        Node stop = Floor.nodes[5][0];

        play.Resume(save =>
        {
            (save.levelDepth, save.nodeHeight) = (stop.nodeDepth, stop.nodeHeight);
            // One used card, copied from the second hero's first skill card, is added to the save
            // so that the used pile can be checked after loading.
            save.usedCards.Add(new SerializableCard(save.characters[1].skillCardID[0]));
        });

        Assert.Equal(floor, Describe(Floor));
        Assert.Equal(stop.name, PlayerController.instance.actualNode.name);
        Assert.All(PlayerController.instance.actualNode.next, n => Assert.True(n.clickable));
        // The camera opens on the resumed stop's column instead of at x 0, where a new run starts.
        Assert.Equal("camera at (15, 0)", play.Shown("Camera"));
        Assert.Equal("\"Étage\n1 - 5\"", play.Shown("Canvas/PlayerStats/Floor"));
        // The used pile comes back from the save.
        Assert.Equal(("\"17\"", "\"1\""), (play.Shown("Canvas/Piles/Deck"), play.Shown("Canvas/Piles/Used")));
    }

    [Fact]
    public void FloorsKeepTheirShape()
    {
        using var play = new Play();
        play.NewGame(13, "Archer", "Paladin", "Thief");
        GameState state = GameController.instance.gameState;
        // 12 seeds, two modes and four depths give 96 floors, and each one is generated from a
        // freshly seeded Random.
        for (int seed = 0; seed < 12; seed++)
            foreach (bool hard in new[] { false, true })
                for (int depth = 1; depth <= 4; depth++)
                {
                    Random.InitState(seed);
                    state.hardMode = hard;
                    state.gameDepth = depth;
                    LevelGenerator.instance.StartCoroutine(LevelGenerator.instance.CreateNewLevel(depth));
                    // CreateNewLevel is a coroutine, so the floor exists only after the engine has
                    // run until idle.
                    Engine.RunUntilIdle();
                    // The columns are sorted by key, so index 0 is the start column and ^1 is the
                    // last column.
                    var columns = Floor.nodes.OrderBy(p => p.Key).Select(p => p.Value).ToList();
                    if (depth == 4)
                    {
                        // Floor 4 always has four columns of one stop each, in this order,
                        // whatever the seed or mode.
                        Assert.Equal(new[] { "StartNode", "CampNode", "ShopNode", "BossNode" }, columns.Select(c => c.Single().GetType().Name));
                        Assert.Equal(NodeID.BossNode, columns[3][0].nodeID);
                        // Three links, the start's to the camp included.
                        Assert.Equal(3, LevelGenerator.instance.levelTransform.Cast<Transform>().Count(t => t.name.Contains(" -> ")));
                        continue;
                    }
                    Assert.IsType<StartNode>(columns[0].Single());
                    Assert.IsType<EndNode>(columns[^1].Single());
                    // Every column between the start and the end holds at least 2 stops and no
                    // more than the generator's height.
                    Assert.All(columns.Skip(1).SkipLast(1), c => Assert.InRange(c.Count, 2, LevelGenerator.instance.height));
                    // Every stop has at least one link in and at least one link out, except the
                    // start (no link in) and the end (no link out).
                    Assert.All(columns.Skip(1).SelectMany(c => c), n => Assert.NotEmpty(n.before));
                    Assert.All(columns.SkipLast(1).SelectMany(c => c), n => Assert.NotEmpty(n.next));
                }
    }

    [Fact]
    public void ClickingANextStopMovesThereAndHoverAndDragFollowThePointer()
    {
        using var play = new Play();
        play.NewGame(14, "Warrior", "Mage", "Priestess");
        // 2-0 cannot be clicked at the start of a run, so this click leaves the party where it is.
        play.Do("click Level/2-0");
        Assert.Same(Floor.firstNode, PlayerController.instance.actualNode);

        play.Do("hover Level/1-0");
        Assert.Equal("sprite BattleNodeHover", play.Shown("Level/1-0/Sprite"));
        // Dragging the camera to screen point 420,540 moves it to x 5, and unhover puts the
        // selectable sprite back.
        play.Do("unhover Level/1-0", "drag Camera 420,540");
        Assert.Equal("sprite BattleNodeSelectable", play.Shown("Level/1-0/Sprite"));
        Assert.Equal("camera at (5, 0)", play.Shown("Camera"));
        // The map scrolls no further than its limits.
        play.Do(Enumerable.Repeat("drag Camera 1900,540", 4).ToArray());
        Assert.InRange(CameraController.instance.cam.transform.position.x, 0, 5);

        play.Do("click Level/1-0");
        Assert.Equal("1-0", PlayerController.instance.actualNode.name);
        Assert.Equal("sprite BattleNodePresence", play.Shown("Level/1-0/Sprite"));
        Assert.Equal("sprite StartNode", play.Shown("Level/0-0/Sprite"));
        // Entering a battle stop marks the game as occupied and the player as in battle.
        Assert.True(GameController.instance.occupied);
        Assert.True(PlayerController.instance.inBattle);
    }

    [Fact]
    public void MenuDeckAndPilesFollowThePlay()
    {
        using var play = new Play();
        play.NewGame(15, "Warrior", "Mage", "Priestess");

        // The menu makes the game busy: the map does not answer until it is closed.
        play.Do("click Canvas/MenuButton", "click Level/1-0");
        // The map click was made while the menu was open, so the party has not moved.
        Assert.Same(Floor.firstNode, PlayerController.instance.actualNode);
        play.Do("click Canvas/MenuPanel/Settings");
        // An empty string from Shown means the panel is not shown at all; opening Settings hides
        // the menu.
        Assert.Equal("", play.Shown("Canvas/MenuPanel"));
        play.Do("click Canvas/SettingsPanel/Close", "click Canvas/MenuButton");
        // Closing Settings and clicking MenuButton again leaves the game no longer occupied.
        Assert.False(GameController.instance.occupied);
        // Help closes the menu, and the map answers again.
        play.Do("click Canvas/MenuButton", "click Canvas/HelpButton", "click Canvas/HelpButton");
        Assert.False(GameController.instance.occupied);

        play.Do("click Canvas/DeckButton");
        Assert.Equal("\"45 / 45\"", play.Shown("Canvas/DeckPanel/Hero1/Health"));
        Assert.Equal("\"Non améliorée x2<br>Jouée x0<br>Défaussée x0\"", play.Shown("Canvas/DeckPanel/Hero1/Cards/CardUI(Clone)[0]/Visual/Bonus"));
        // A new run of three heroes starts with 18 cards in the deck pile.
        Assert.Equal("\"18\"", play.Shown("Canvas/Piles/Deck"));

        // Five cards are drawn in battle; a played card goes to the used pile.
        play.Do("click Canvas/DeckPanel/Close", "click Level/1-0");
        // Entering the battle draws 5 cards, taking the deck from 18 to 13 and leaving the used
        // pile empty.
        Assert.Equal(("\"13\"", "\"0\""), (play.Shown("Canvas/Piles/Deck"), play.Shown("Canvas/Piles/Used")));
        // The card is usable, aimed at one enemy and costs at most the 3 starting points, so
        // dropping it on the enemy plays it.
        CardInteraction card = HandController.instance.handInteractions.First(c => c.card.usableCard && c.card.target == CardTargeting.Solo && c.card.cost <= 3);
        play.Do("drag Camera/Hand/" + card.name + " Camera/BattleField/" + BattleController.instance.enemies[0].transform.parent.name + "/Character");
        Assert.Equal("\"1\"", play.Shown("Canvas/Piles/Used"));
    }

    [Fact]
    public void SaveReturnsToTheMenuOrQuits()
    {
        using var play = new Play();
        play.NewGame(16, "Warrior", "Mage", "Priestess");
        play.Do("click Canvas/MenuButton", "click Canvas/MenuPanel/SaveAndReturn");
        Assert.Equal("\"Menu principal\"", play.Shown("Canvas/MainMenu/Title"));
        // Saving and returning clears firstLaunch in the save.
        Assert.False(play.Save.firstLaunch);

        play.Do("click Canvas/MainMenu/Continue", "click Canvas/MenuButton", "click Canvas/MenuPanel/SaveAndQuit");
        // Host.Quit records the quit request, so the test can still read the save afterwards.
        Assert.True(Host.Quit);
        Assert.Equal(new[] { "Warrior", "Mage", "Priestess" }, play.Save.characters.Select(c => c.ID));
    }

    [Fact]
    public void HelpShowsThePageOfWhatIsOpen()
    {
        using var play = new Play();
        play.NewGame(17, "Warrior", "Mage", "Priestess");
        play.Do("click Canvas/HelpButton");
        // Sections lists the help tabs that are shown at the moment.
        string[] Sections() => new[] { "Level", "Battle", "Reward", "Card", "Interface" }.Where(s => play.Shown("Canvas/HelpPanel/" + s) != "").ToArray();
        Assert.Equal(new[] { "Level", "Interface" }, Sections());
        play.Do("click Canvas/HelpPanel/Interface");
        Assert.StartsWith("\"Carte : cliquez", play.Shown("Canvas/HelpPanel/LevelInterfacePage/Text"));
        play.Do("click Canvas/HelpButton");
        Assert.Equal("", play.Shown("Canvas/HelpPanel"));

        play.Do("click Level/1-0", "click Canvas/HelpButton");
        // In battle, the help panel shows the battle, reward and card tabs instead of the level
        // tab.
        Assert.Equal(new[] { "Battle", "Reward", "Card", "Interface" }, Sections());
        play.Do("click Canvas/HelpPanel/Card");
        Assert.Equal("\"Pioche\"", play.Shown("Canvas/HelpPanel/CardPage/CardExample/Visual/Name"));
        Assert.Equal("\"Pioche 2 cartes.\"", play.Shown("Canvas/HelpPanel/CardPage/CardExample/Visual/Description"));
        // The language is changed while help is closed; reopening help shows the same example card
        // with its description in the new language.
        play.Do("click Canvas/HelpPanel/Close", "click Canvas/MenuButton", "select Canvas/SettingsPanel/Language 1", "click Canvas/SettingsPanel/Close", "click Canvas/HelpButton", "click Canvas/HelpPanel/Card");
        Assert.Equal("\"Draw 2 cards.\"", play.Shown("Canvas/HelpPanel/CardPage/CardExample/Visual/Description"));
        play.Do("click Canvas/HelpPanel/Close");
        Assert.Equal("", play.Shown("Canvas/HelpPanel"));
    }

    [Fact]
    public void HelpShowsTheStopsPages()
    {
        using var play = new Play();
        // If the floor for seed 299 lacks any one of these four stop kinds, First throws.
        play.NewGame(299, "Warrior", "Mage", "Priestess");
        foreach (var (kind, page) in new (System.Type, string)[] { (typeof(ChestNode), "ChestPage"), (typeof(ShopNode), "ShopPage"), (typeof(CampNode), "CampPage"), (typeof(EndNode), "EndPage") })
        {
            play.Visit(Floor.nodes.Values.SelectMany(c => c).First(n => n.GetType() == kind));
            play.Do("click Canvas/HelpButton");
            Assert.NotEqual("", play.Shown("Canvas/HelpPanel/" + page + "/Text"));
            Assert.Equal("", play.Shown("Canvas/HelpPanel/Interface"));
            // Each stop's panel is named after its kind with Node replaced by Panel, for example
            // ShopNode gives ShopPanel, and its LeaveNodeButton ends the visit before the next
            // kind.
            play.Do("click Canvas/HelpButton", "click Canvas/" + kind.Name.Replace("Node", "Panel") + "/LeaveNodeButton");
        }
    }

    [Fact]
    public void LoadingOverlayShowsItsPicturesAndTipsUntilLoadingStops()
    {
        using var play = new Play();
        play.NewGame(18, "Warrior", "Mage", "Priestess");
        // The language is switched first, and the tips below are checked against entry 1, the
        // index chosen here.
        play.Do("click Canvas/MenuButton", "click Canvas/MenuPanel/Settings", "select Canvas/SettingsPanel/Language 1", "click Canvas/SettingsPanel/Close", "click Canvas/MenuButton");

        // Frame by frame, as the player sees it while the battle loads.
        LoadingController loading = LoadingController.instance;
        var seen = new List<(string sprite, string tip)>();
        // The click goes through Pointer directly and frames are stepped here, so the overlay can
        // be sampled while Engine.Busy is true.
        Pointer.Click(Pointer.Resolve("Level/1-0"));
        // There are at most 600 frames of 1/60 s each, which is ten seconds of game time.
        for (int frame = 0; frame < 600 && Engine.Busy; frame++)
        {
            if (loading.loadingImage.gameObject.activeInHierarchy) seen.Add((loading.loadingImage.sprite.name, loading.loadingText.text));
            Engine.Step(1 / 60f);
        }
        Assert.Equal(new[] { "battleLoading1", "battleLoading2", "battleLoading3" }, seen.Select(s => s.sprite).Distinct());
        Assert.All(seen, s => Assert.Contains(s.tip, loading.battleLoadingTexts2[1].list));
        // Once loading stops, the overlay image is no longer active.
        Assert.False(loading.loadingImage.gameObject.activeInHierarchy);
    }

    [Fact]
    public void LanguageChangeInGameRedrawsHandStatsAndButtons()
    {
        using var play = new Play();
        play.NewGame(19, "Warrior", "Mage", "Priestess");
        play.Do("click Level/1-0");
        CardInteraction card = HandController.instance.handInteractions[0];
        // The card's name text is saved before the switch, so the check below can show that the
        // text changed.
        string french = card.cardVisual.namet.text;

        // The language is selected with the settings panel still open, and the hand, stats and
        // buttons are redrawn at once.
        play.Do("click Canvas/MenuButton", "select Canvas/SettingsPanel/Language 1");
        Assert.Equal(card.card.GetCardEntry(false).name, card.cardVisual.namet.text);
        Assert.NotEqual(french, card.cardVisual.namet.text);
        Assert.Equal("\"End turn\"", play.Shown("FrontCanvas/Battle/EndTurn/Text"));
        Assert.Equal("\"Deck\"", play.Shown("Canvas/Piles/DeckLabel"));
        // nodeText is read directly, so its value has no quotes, unlike the values from Shown.
        Assert.Equal("Floor\n1 - 1", PlayerStats.instance.nodeText.text);
    }
}
