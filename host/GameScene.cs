/*
 * Build assembles the whole game scene in one pass. It clears Ui.Texts and creates Settings first,
 * then the controllers on one "GameController" root, the prefabs, the map, the panels under
 * "Canvas", the loading canvas with the battle screen, and finally the settings menu's list of
 * texts. Controllers are linked by assigning fields, and by reflection where a field name is built
 * from strings, as with node sprites and hero columns. Clicks are wired with Ui.On, which adds
 * calls, and Ui.Show, which shows or hides objects. The order matters: stop panels must exist
 * before menu.panels looks them up by name, and every translated text must exist before the last
 * line copies Ui.Texts.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "GameScene" scene as Unity would load it: the run's controllers, the map (camera, level,
/// stops), the stats, menu, settings, deck and help panels, the stop panels under "Canvas", the
/// battle screen under "FrontCanvas/Battle" with the battle field in front of the camera, and the
/// end-of-game panels, with the buttons wired to the scripts' methods.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The same colours Assets.BuildFigure uses for selectable and hover, shared by the group and
    /// board targets.
    /// </summary>
    static readonly Color Selectable = new Color(1, 1, 0.4f, 1), Hover = new Color(1, 0.6f, 0, 1);

    public static void Build()
    {
        // Starting from an empty list means only the texts built in this pass reach
        // settingsMenu.adaptativeTexts at the end.
        Ui.Texts.Clear();
        SettingsController settings = Common.Settings();

        GameObject root = Ui.Go("GameController");
        GameController game = root.AddComponent<GameController>();
        PlayerController player = root.AddComponent<PlayerController>();
        MenuController menu = root.AddComponent<MenuController>();
        HelpController help = root.AddComponent<HelpController>();
        PlayerStats stats = root.AddComponent<PlayerStats>();
        HandController hand = root.AddComponent<HandController>();
        EndGameController endGame = root.AddComponent<EndGameController>();
        GameOver gameOver = root.AddComponent<GameOver>();
        NodeGenerator nodes = root.AddComponent<NodeGenerator>();
        LevelGenerator levels = root.AddComponent<LevelGenerator>();
        BattleController battles = root.AddComponent<BattleController>();
        BossBattleController bosses = root.AddComponent<BossBattleController>();
        // All three listeners are added to settingsLoaded, so each runs once the settings have
        // loaded.
        Ui.On(settings.settingsLoaded, stats.LoadListener, battles.LoadListener, bosses.LoadListener);
        // Heroes are drawn on this figure, built with enemy false: a plain CharacterStatus and an
        // interaction with player true.
        Common.Generators(Engine.BuildAsset(() => Assets.BuildFigure("Figure", false)));

        // One plain view serves as the prefab for the menu, the end of the game and the level-up
        // panels.
        GameObject plainCard = Engine.BuildAsset(() => Common.CardUI("CardUI"));
        game.cardUIPrefab = Engine.BuildAsset(() => Common.CardUI("RewardCardUI", heroChoice: true));
        game.cardUIUpgradePrefab = Engine.BuildAsset(() => Common.CardUI("UpgradeCardUI", upgradeLabel: true));
        // A null parent makes these prefab roots rather than children of the scene.
        game.buyButtonPrefab = Engine.BuildAsset(() => Ui.Button(null, "BuyButton", "Acheter", "Buy").gameObject);
        game.goldTextPrefab = Engine.BuildAsset(() => Ui.Text(null, "GoldText").gameObject);
        menu.cardUIPrefab = endGame.cardUIPrefab = plainCard;

        // The map: camera with its drag limits, the floor's stops and paths, the party.
        GameObject camera = Ui.Go("Camera", null, true, new Vector3(0, 0, -10));
        CameraController cameraController = camera.AddComponent<CameraController>();
        cameraController.cam = camera.AddComponent<Camera>();
        cameraController.limitLeft = Ui.Go("LimitLeft").transform;
        cameraController.limitRight = Ui.Go("LimitRight").transform;
        GameObject level = Ui.Go("Level");
        levels.levelTransform = level.transform;
        levels.levelBackground = Ui.Sprite(level, "Background");
        // Four floor backgrounds, Floor1Background to Floor4Background, in floor order.
        levels.sprites = Enumerable.Range(1, 4).Select(i => Assets.Art("Floor" + i + "Background")).ToList();
        levels.nodePrefab = Engine.BuildAsset(() =>
        {
            GameObject node = Ui.Go("Node");
            SpriteRenderer sr = Ui.Sprite(node, "Sprite");
            // The collider on the sprite child is what makes a stop clickable, 1.5 units square.
            sr.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            return node;
        });
        levels.pathPrefab = Engine.BuildAsset(() => Ui.Sprite(null, "Path", "Path").gameObject);
        // 8 kinds by 4 states gives 32 lookups: "Battle" with "Hover" sets battleSpriteHover to
        // the sprite BattleNodeHover, and the empty state gives battleSprite and BattleNode. The
        // ?. skips a field that does not exist, leaving it unset without an error.
        foreach (string kind in new[] { "Mystery", "Battle", "Boss", "End", "Shop", "Camp", "Chest", "Start" })
            foreach (string state in new[] { "", "Selectable", "Hover", "Presence" })
                typeof(NodeGenerator).GetField(kind.ToLower() + "Sprite" + state)?.SetValue(nodes, Assets.Art(kind + "Node" + state));
        player.playerTransform = Ui.Go("Party").transform;

        GameObject canvas = Ui.Go("Canvas");
        // The stop panels are built first, so the lookup by name at the end finds them.
        StopPanels(canvas, game);

        // Stats, menu, settings, deck and the buttons that open them.
        stats.panel = Ui.Go("PlayerStats", canvas, false);
        stats.goldsText = Ui.Text(stats.panel, "Gold");
        stats.nodeText = Ui.Text(stats.panel, "Floor");
        stats.experienceText = Ui.Text(stats.panel, "Experience");
        GameObject piles = Ui.Go("Piles", canvas);
        Ui.Label(piles, "DeckLabel", "Pioche", "Deck");
        menu.deckInfosText = Ui.Tmp<TextMeshProUGUI>(piles, "Deck");
        Ui.Label(piles, "UsedLabel", "Défausse", "Used");
        menu.usedInfosText = Ui.Tmp<TextMeshProUGUI>(piles, "Used");
        // The Menu button and the menu's Close button both call ClickMenu.
        Ui.Button(canvas, "MenuButton", "Menu", "Menu", menu.ClickMenu);
        Ui.Button(canvas, "DeckButton", "Deck", "Deck", menu.ClickDeck);
        Ui.Button(canvas, "HelpButton", "Aide", "Help", help.ClickHelp);
        menu.menuPanel = Ui.Go("MenuPanel", canvas, false);
        SettingsMenu settingsMenu = Common.SettingsPanel(canvas, settings);
        menu.settingsPanel = settingsMenu.gameObject;
        Ui.Label(menu.menuPanel, "Title", "Menu", "Menu");
        Button openSettings = Ui.Button(menu.menuPanel, "Settings", "Paramètres", "Settings");
        // One click hides the menu panel and shows the settings panel.
        Ui.Show(openSettings.onClick, false, menu.menuPanel);
        Ui.Show(openSettings.onClick, true, menu.settingsPanel);
        Ui.Button(menu.menuPanel, "SaveAndReturn", "Sauvegarder et revenir au menu", "Save and return to the menu", game.SaveToMainMenu);
        Ui.Button(menu.menuPanel, "SaveAndQuit", "Sauvegarder et quitter", "Save and quit", game.SaveAndQuit);
        Ui.Button(menu.menuPanel, "Close", "Fermer", "Close", menu.ClickMenu);
        Button closeSettings = Ui.Button(menu.settingsPanel, "Close", "Fermer", "Close");
        // Close hides the settings panel, then calls CloseSettings.
        Ui.Show(closeSettings.onClick, false, menu.settingsPanel);
        Ui.On(closeSettings.onClick, menu.CloseSettings);
        menu.deckPanel = Ui.Go("DeckPanel", canvas, false);
        HeroColumns(menu, menu.deckPanel);
        // The deck panel's Close only hides it.
        Ui.Show(Ui.Button(menu.deckPanel, "Close", "Fermer", "Close").onClick, false, menu.deckPanel);
        HelpPanel(canvas, help);
        EndPanels(canvas, game, endGame, gameOver);

        GameObject front = Common.Loading();
        BattleScreen(front, camera, game, hand, battles, bosses, plainCard);
        // Find searches only the direct children of Canvas, where StopPanels put all five. A
        // missing one would make Find return null and .gameObject throw. The two battle canvases
        // come from BattleScreen, so this line must follow it.
        menu.panels = new[] { "EndPanel", "CampPanel", "ChestPanel", "ShopPanel", "UpgradeShopPanel" }.Select(n => canvas.transform.Find(n).gameObject)
            .Concat(new[] { battles.battleCanvas, bosses.battleCanvas }).ToList();
        // A copy of every text collected during this build, from Settings onwards.
        settingsMenu.adaptativeTexts = Ui.Texts.ToList();
    }

    /// <summary>A hero's column per hero: picture, health, health bar, shield and cards (deck and end-of-game stats).</summary>
    static void HeroColumns(object owner, GameObject panel)
    {
        // Three columns, Hero1 to Hero3, filled the same way for the deck panel and the
        // end-of-game stats.
        for (int i = 1; i <= 3; i++)
        {
            GameObject column = Ui.Go("Hero" + i, panel);
            var fields = new Dictionary<string, object>
            {
                [""] = Ui.Image(column, "Picture"),
                ["Health"] = Ui.Text(column, "Health"),
                ["HealthBar"] = Ui.Image(column, "HealthBar", "HealthBar").gameObject.AddComponent<RectTransform>(),
                ["ShieldImage"] = Ui.Image(column, "Shield", "Shield").gameObject,
            };
            // This entry needs the ShieldImage object, so it is added after the initializer.
            fields["Shield"] = Ui.Tmp<TextMeshProUGUI>((GameObject)fields["ShieldImage"], "Value");
            fields["Deck"] = Ui.Go("Cards", column);
            // Each key becomes a suffix: column 1 sets chara1, chara1Health, chara1HealthBar,
            // chara1ShieldImage, chara1Shield and chara1Deck. The owner must have every one of
            // them as a public field, or GetField returns null and SetValue throws.
            foreach (var (name, value) in fields) owner.GetType().GetField("chara" + i + name).SetValue(owner, value);
        }
    }

    /// <summary>The stop panels the stops look up by name under "Canvas", their leave buttons wired where the scripts do not close them.</summary>
    static void StopPanels(GameObject canvas, GameController game)
    {
        GameObject camp = StopPanel(canvas, "CampPanel", "Camp : vos héros se reposent et se soignent.", "Camp: your heroes rest and heal.");
        CharacterPanelCamp[] campHeroes = CampHeroes(camp);
        Button leaveCamp = camp.transform.Find("LeaveNodeButton").GetComponent<Button>();
        // Leaving the camp calls End on each hero panel, then hides the camp.
        Ui.On(leaveCamp.onClick, campHeroes.Select(h => (UnityEngine.Events.UnityAction)h.End).ToArray());
        Ui.Show(leaveCamp.onClick, false, camp);

        // The end-of-floor panel has no gold text.
        GameObject end = StopPanel(canvas, "EndPanel", "Fin de l'étage : vos héros reprennent des forces.", "End of the floor: your heroes recover.", gold: false);
        GameObject actionPoints = Ui.Go("ActionPoints", end);
        Ui.Text(actionPoints, "Value");
        Ui.Label(actionPoints, "Label", "Points d'action", "Action points");
        CharacterPanelCamp[] endHeroes = CampHeroes(end);
        Button leaveEnd = end.transform.Find("LeaveNodeButton").GetComponent<Button>();
        // The same wiring as the camp: each hero's End, then hiding the panel.
        Ui.On(leaveEnd.onClick, endHeroes.Select(h => (UnityEngine.Events.UnityAction)h.End).ToArray());
        Ui.Show(leaveEnd.onClick, false, end);

        GameObject chest = StopPanel(canvas, "ChestPanel", "Coffre : choisissez qui reçoit chaque carte.", "Chest: choose who gets each card.");
        Ui.Go("CardRewards", chest);
        Ui.Show(chest.transform.Find("LeaveNodeButton").GetComponent<Button>().onClick, false, chest);

        foreach (string name in new[] { "ShopPanel", "UpgradeShopPanel" })
            Ui.Go("Card", StopPanel(canvas, name, "Boutique : achetez des cartes et des améliorations.", "Shop: buy cards and upgrades."));

        // Only camp, end and chest pass false to game.SetOccupied when left; these calls follow
        // the ones added above.
        foreach (GameObject panel in new[] { camp, end, chest })
            Ui.On(panel.transform.Find("LeaveNodeButton").GetComponent<Button>().onClick, game.SetOccupied, false);
    }

    /// <summary>
    /// Each stop panel starts hidden with its text, an optional gold text and a "LeaveNodeButton"
    /// that has no listener yet.
    /// </summary>
    static GameObject StopPanel(GameObject canvas, string name, string fr, string en, bool gold = true)
    {
        GameObject panel = Ui.Go(name, canvas, false);
        Ui.Label(panel, "Text", fr, en);
        if (gold) Ui.Text(panel, "Gold");
        Ui.Button(panel, "LeaveNodeButton", "Partir", "Leave");
        return panel;
    }

    /// <summary>
    /// Three hero panels, Hero1 to Hero3, each with a picture and a health text.
    /// </summary>
    static CharacterPanelCamp[] CampHeroes(GameObject panel) => Enumerable.Range(1, 3).Select(i =>
    {
        GameObject hero = Ui.Go("Hero" + i, panel);
        CharacterPanelCamp camp = hero.AddComponent<CharacterPanelCamp>();
        camp.image = Ui.Image(hero, "Picture");
        camp.health = Ui.Text(hero, "Health");
        return camp;
    }).ToArray();

    /// <summary>The help panel: section buttons, one page per screen, the interface pages and a card example.</summary>
    static void HelpPanel(GameObject canvas, HelpController help)
    {
        help.helpPanel = Ui.Go("HelpPanel", canvas, false);
        // Each page starts hidden under the help panel and holds one translated text.
        GameObject Page(string name, string fr, string en)
        {
            GameObject page = Ui.Go(name, help.helpPanel, false);
            Ui.Label(page, "Text", fr, en);
            return page;
        }
        help.levelInterfaceHelp = Page("LevelInterfacePage", "Carte : cliquez une étape voisine pour y aller ; glissez la carte pour la faire défiler. En haut : or, étage - profondeur, expérience.", "Map: click a next stop to go there; drag the map to scroll it. At the top: gold, floor - depth, experience.");
        help.battleInterfaceHelp = Page("BattleInterfacePage", "Combat : points d'action, pioche et défausse, bouton Fin du tour.", "Battle: action points, deck and used pile, End turn button.");
        help.cardHelpPanel = Page("CardPage", "Une carte : coût en haut à gauche, nom, image et effet.", "A card: cost at the top left, name, picture and effect.");
        help.battleHelpPanel = Page("BattlePage", "Glissez une carte sur sa cible ; les ennemis agissent à la fin de votre tour.", "Drag a card onto its target; enemies act at the end of your turn.");
        help.nodeHelpPanel = Page("NodePage", "Étapes : combat, coffre, boutique, camp, mystère, boss et fin d'étage.", "Stops: battle, chest, shop, camp, mystery, boss and end of the floor.");
        help.rewardHelpPanel = Page("RewardPage", "Récompenses : de l'or, de l'expérience et des cartes pour le héros choisi.", "Rewards: gold, experience and cards for the chosen hero.");
        help.endHelpPanel = Page("EndPage", "Fin d'étage : les héros tombés reviennent ; Partir mène à l'étage suivant.", "End of the floor: fallen heroes come back; Leave goes to the next floor.");
        help.campHelpPanel = Page("CampPage", "Camp : de l'or, un quart de la santé rendu et les malus retirés.", "Camp: gold, a quarter of health back and debuffs removed.");
        help.shopHelpPanel = Page("ShopPage", "Boutique : achetez une carte pour le héros choisi, ou une amélioration.", "Shop: buy a card for the chosen hero, or an upgrade.");
        help.chestHelpPanel = Page("ChestPage", "Coffre : chaque carte va au héros choisi quand vous partez.", "Chest: each card goes to the chosen hero when you leave.");
        // The card example is built like the menu's view and placed on the card page, keeping its
        // local values.
        GameObject example = Common.CardUI("CardExample");
        example.transform.SetParent(help.cardHelpPanel.transform, false);
        help.cardExampleVisual = example.GetComponent<CardUIVisual>();
        // The example shows the card in data/Cards/Draw.json.
        Common.LoadCard(help.cardExampleVisual.card, "Draw");

        // Each section button calls HideAll, then shows its own page; ref stores the button in the
        // given field.
        void Section(ref GameObject field, string name, string fr, string en, GameObject page)
        {
            Button button = Ui.Button(help.helpPanel, name, fr, en, help.HideAll);
            Ui.Show(button.onClick, true, page);
            field = button.gameObject;
        }
        // The Map section opens the stops page, nodeHelpPanel; the interface pages are reached
        // through the Interface button.
        Section(ref help.levelHelp, "Level", "Carte", "Map", help.nodeHelpPanel);
        Section(ref help.battleHelp, "Battle", "Combat", "Battle", help.battleHelpPanel);
        Section(ref help.rewardHelp, "Reward", "Récompenses", "Rewards", help.rewardHelpPanel);
        // Cards calls HideAll, then ClickCard; Interface calls only ClickInterface.
        help.cardHelp = Ui.Button(help.helpPanel, "Card", "Cartes", "Cards", help.HideAll, help.ClickCard).gameObject;
        help.interfaceHelp = Ui.Button(help.helpPanel, "Interface", "Interface", "Interface", help.ClickInterface).gameObject;
        Ui.Button(help.helpPanel, "Close", "Fermer", "Close", help.CloseHelp);
    }

    /// <summary>Victory, game over and the stats panel they share, with a way back to the main menu.</summary>
    static void EndPanels(GameObject canvas, GameController game, EndGameController endGame, GameOver gameOver)
    {
        endGame.endGamePanel = Ui.Go("VictoryPanel", canvas, false);
        Ui.Label(endGame.endGamePanel, "Title", "Victoire !", "Victory!");
        Ui.Button(endGame.endGamePanel, "MainMenu", "Menu principal", "Main menu", game.SaveToMainMenu);
        // The game-over panel is shared by EndGameController and GameOver.
        endGame.gameOverPanel = gameOver.panel = Ui.Go("GameOverPanel", canvas, false);
        Ui.Label(endGame.gameOverPanel, "Title", "Défaite", "Game over");
        Ui.Button(endGame.gameOverPanel, "MainMenu", "Menu principal", "Main menu", game.SaveToMainMenu);
        endGame.statsPanel = Ui.Go("EndStats", canvas, false);
        // The stats panel's columns fill the chara fields of EndGameController.
        HeroColumns(endGame, endGame.statsPanel);
    }

    /// <summary>
    /// The battle: "FrontCanvas/Battle" with the buttons and counters both controllers share and
    /// their own panels (BattlePanel with the rewards, BossPanel); in front of the camera the
    /// battle field with the hero and enemy slots, the group and board targets, the background
    /// and the hand.
    /// </summary>
    static void BattleScreen(GameObject front, GameObject camera, GameController game, HandController hand, BattleController battles, BossBattleController bosses, GameObject cardUI)
    {
        GameObject screen = Ui.Go("Battle", front, false);
        // Index 0 puts the battle first among FrontCanvas's children, and Unity UI draws earlier
        // siblings beneath later ones, so the loading overlay created earlier draws above it.
        screen.transform.SetSiblingIndex(0);
        // The field sits 10 units in front of the camera along z; with the camera at z -10, that
        // is z 0 in the world.
        GameObject field = Ui.Go("BattleField", camera, true, new Vector3(0, 0, 10));
        SpriteRenderer background = Ui.Sprite(camera, "BattleBackground", null, new Vector3(0, 0, 10), false);
        hand.handTransform = Ui.Go("Hand", camera, false, new Vector3(0, 0, 10)).transform;
        hand.startPosition = Ui.Go("HandStart", camera, true, new Vector3(-5.6f, -3.4f, 10)).transform;
        hand.totalTwist = 20;
        hand.scalingFactor = 0.02f;
        GameObject actionPoints = Ui.Go("ActionPoints", screen, false);
        hand.actionPoints = Ui.Text(actionPoints, "Value");
        Ui.Label(actionPoints, "Label", "Points d'action", "Action points");
        // The double-use notice is hidden until the game shows it.
        hand.doubleUse = Ui.Label(screen, "DoubleUse", "Prochaine carte jouée deux fois", "Next card played twice", false).gameObject;
        Button endTurn = hand.endTurnButton = Ui.Button(screen, "EndTurn", "Fin du tour", "End turn");
        // End turn and the discard buttons stay hidden until a battle shows them.
        endTurn.gameObject.SetActive(false);
        Button confirm = Ui.Button(screen, "ConfirmDiscard", "Confirmer", "Confirm");
        Button cancel = Ui.Button(screen, "CancelDiscard", "Annuler", "Cancel");
        confirm.gameObject.SetActive(false);
        cancel.gameObject.SetActive(false);

        // Each target is on the characters' layer so the controllers' mask finds it; its highlight
        // starts hidden.
        CharacterInteraction Target(string name, Vector3 position, Vector2 size, bool player)
        {
            GameObject go = Ui.Go(name, field, false, position);
            go.layer = Assets.CharacterLayer;
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            CharacterInteraction target = go.AddComponent<CharacterInteraction>();
            target.player = player;
            target.collid = box;
            target.interactableSr = Ui.Sprite(go, "Interactable", "TargetArea", default, false);
            target.selectableColor = Selectable;
            target.hoverColor = Hover;
            return target;
        }
        CharacterInteraction players = Target("PlayerGroup", new Vector3(-4.5f, -0.5f), new Vector2(6, 4.5f), true);
        CharacterInteraction enemies = Target("EnemyGroup", new Vector3(4.5f, 0.5f), new Vector2(7, 6.5f), false);
        // The board, 17 by 7 units, spans both groups.
        CharacterInteraction board = Target("Board", new Vector3(0, 0.5f), new Vector2(17, 7), false);
        // Slots are named from 1 in the order given, e.g. HeroSlot1 at x -6.5 to HeroSlot3 at x
        // -2.5.
        List<Transform> Slots(string name, params Vector3[] at) => at.Select((p, i) => Ui.Go(name + (i + 1), field, true, p).transform).ToList();
        List<Transform> heroSlots = Slots("HeroSlot", new Vector3(-6.5f, -1), new Vector3(-4.5f, -1), new Vector3(-2.5f, -1));
        List<Sprite> backgrounds = Enumerable.Range(1, 3).Select(i => Assets.Art("BattleBackground" + i)).ToList();

        // Both controllers share the same field, targets, buttons, backgrounds and hero slots;
        // each gets its own panel.
        foreach (GenericBattleController c in new GenericBattleController[] { battles, bosses })
        {
            c.battleTransform = field.transform;
            // Only layer 8, the value 256.
            c.characterLayerMask = 1 << Assets.CharacterLayer;
            c.playerGroup = players;
            c.enemyGroup = enemies;
            c.board = board;
            c.endTurnButton = endTurn;
            c.confirmDiscardButton = confirm;
            c.cancelDiscardButton = cancel;
            c.endTurnText = endTurn.GetComponent<AdaptativeText>();
            c.confirmDiscardText = confirm.GetComponent<AdaptativeText>();
            c.cancelDiscardText = cancel.GetComponent<AdaptativeText>();
            c.battleBackgrounds = backgrounds;
            c.battleBackground = background;
            c.playerPositions = heroSlots;
            c.battleCanvas = Ui.Go(c == battles ? "BattlePanel" : "BossPanel", screen, false);
        }
        // Ground and sky enemy slots exist only for normal battles.
        battles.groundEnemiesPositions = Slots("GroundSlot", new Vector3(2.5f, -1), new Vector3(6, -1));
        battles.flyingEnemiesPositions = Slots("SkySlot", new Vector3(2.5f, 2.5f), new Vector3(6, 2.5f));
        Ui.Label(bosses.battleCanvas, "Title", "Boss final", "Final boss");

        // The rewards after a battle: gold, cards with a hero choice, or a level-up panel per hero.
        GameObject rewards = battles.rewardPanel = Ui.Go("Rewards", battles.battleCanvas, false);
        Ui.Label(rewards, "Title", "Récompenses", "Rewards");
        battles.goldsText = Ui.Text(rewards, "Gold");
        battles.cardRewardPanel = Ui.Go("Cards", rewards);
        // Panels for heroes 1 to 3 go to x -2, 2 and 6 (see LevelUpPanel).
        battles.characterPanels = Enumerable.Range(1, 3).Select(i => LevelUpPanel(rewards, "Hero" + i, i, cardUI)).ToList();
        battles.leaveNodeButton = Ui.Button(rewards, "Leave", "Partir", "Leave", battles.LeaveNode);
        battles.leaveNodeButtonText = battles.leaveNodeButton.GetComponent<AdaptativeText>();
        // Leave runs LeaveNode, then hides the battle screen, then passes false to
        // game.SetOccupied, in the order the listeners were added.
        Ui.Show(battles.leaveNodeButton.onClick, false, screen);
        Ui.On(battles.leaveNodeButton.onClick, game.SetOccupied, false);
        battles.nextRewardButton = Ui.Button(rewards, "Next", "Suivant", "Next", battles.NextReward);
        // Next stays hidden until there is another reward.
        battles.nextRewardButton.gameObject.SetActive(false);
    }

    /// <summary>A hero's level-up panel: the card to upgrade, its before and after faces, and health before -> after.</summary>
    static CharacterRewardPanel LevelUpPanel(GameObject rewards, string name, int index, GameObject cardUI)
    {
        // x is -6 + 4 × index: index 1 gives -2, 2 gives 2, 3 gives 6.
        GameObject go = Ui.Go(name, rewards, false, new Vector3(-6 + 4 * index, 0));
        CharacterRewardPanel panel = go.AddComponent<CharacterRewardPanel>();
        panel.image = Ui.Image(go, "Picture");
        panel.health = Ui.Text(go, "Health");
        panel.cardsDropdown = Ui.Dropdown(go, "Cards");
        Ui.On(panel.cardsDropdown.onValueChanged, panel.ChangeCards);
        panel.showingCards = Ui.Toggle(go, "ShowCards", "Voir avant / après", "Show before / after");
        // Relies on the toggle having a direct child named "Label"; otherwise Find returns null
        // and this line throws.
        panel.showingCardsText = panel.showingCards.transform.Find("Label").GetComponent<AdaptativeText>();
        Ui.On(panel.showingCards.onValueChanged, panel.ShowCard);
        panel.cardButton = Ui.Button(go, "Upgrade", "Améliorer", "Upgrade", panel.UpgradeCard);
        panel.adaptativeText = panel.cardButton.GetComponent<AdaptativeText>();
        // The button text is the same text its AdaptativeText adapts.
        panel.cardButtonText = panel.adaptativeText.textToAdapt;
        // The before and after faces sit side by side, 1 unit left and right and 2 units below the
        // panel's centre.
        panel.cardPosition1 = Ui.Go("Before", go, true, new Vector3(-1, -2)).transform;
        panel.cardPosition2 = Ui.Go("After", go, true, new Vector3(1, -2)).transform;
        panel.cardRewardPanel = go.transform;
        panel.cardUIPrefab = cardUI;
        return panel;
    }
}
