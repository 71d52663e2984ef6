/*
 * Reads each JSON file under data/Cards, data/Characters, data/EnemyCharacters and
 * data/BossCharacters, builds a GameObject for it inside Engine.BuildAsset, and registers it with
 * Addressables. The file name is the address and the folder name is the label. Each card or
 * character also gets a game class looked up by the same name as its file, and its fields are
 * filled from the JSON. Sprites are placeholders created once per name and shared through a cache.
 * RegisterAll calls Addressables.Clear first, so running it again starts from an empty registry.
 * BuildFigure is public so the map scene can build an empty hero figure with the same layout an
 * enemy gets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// Builds the prefabs as the Unity project holds them, taking their values from data/, and
/// registers them with Addressables under their address (their name and ID) and label.
/// </summary>
public static class Assets
{
    /// <summary>Layer of the characters' colliders (GenericBattleController.characterLayerMask).</summary>
    public const int CharacterLayer = 8;

    /// <summary>
    /// Sprite cache keyed by name for the whole process; RegisterAll does not clear it, so sprites
    /// survive a rebuild and are shared between all prefabs.
    /// </summary>
    static readonly Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();

    /// <summary>The folder of the asset data, beside the program.</summary>
    public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>A blank placeholder sprite named after what it shows.</summary>
    public static Sprite Art(string name)
    {
        // The first request creates the sprite and later requests return the same instance, e.g.
        // two calls to Art("Draw") give one object. A null name would throw, because a Dictionary
        // rejects null keys.
        if (!art.TryGetValue(name, out Sprite s)) art[name] = s = new Sprite(name);
        return s;
    }

    /// <summary>Builds and registers every card, hero, enemy and boss prefab.</summary>
    public static void RegisterAll()
    {
        // Earlier registrations are dropped before building, so a second call does not keep stale
        // addresses.
        Addressables.Clear();
        // The address is the file name without ".json", e.g. data/Cards/Draw.json registers as
        // "Draw" under "Cards". The lambda captures the foreach variable, which C# makes fresh on
        // each pass, so each build reads its own file.
        foreach (string file in Files("Cards")) Addressables.Register(Path.GetFileNameWithoutExtension(file), Engine.BuildAsset(() => BuildCard(file)), "Cards");
        // Each label is also the folder it reads from; every label except "Characters" builds an
        // enemy figure, so both enemies and bosses get status, details and the clickable child.
        foreach (string label in new[] { "Characters", "EnemyCharacters", "BossCharacters" })
            foreach (string file in Files(label))
                Addressables.Register(Path.GetFileNameWithoutExtension(file), Engine.BuildAsset(() => BuildCharacter(file, label != "Characters")), label);
    }

    /// <summary>
    /// The ordinal sort fixes the order in which prefabs are built and registered, whatever order
    /// the file system lists them in. A missing folder makes Directory.GetFiles throw.
    /// </summary>
    static IEnumerable<string> Files(string label) => Directory.GetFiles(Path.Combine(DataFolder, label), "*.json").OrderBy(f => f, StringComparer.Ordinal);

    /// <summary>
    /// The name is looked up as given in the assembly that holds Card. An id with no matching class
    /// stops the whole build with an InvalidDataException that names it.
    /// </summary>
    static Type GameType(string name) => typeof(Card).Assembly.GetType(name) ?? throw new InvalidDataException("No class " + name + " in the game");

    static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local values, so localPosition below is relative to the
        // parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static SpriteRenderer SpriteChild(GameObject parent, string name, string sprite, int order = 0, bool active = true)
    {
        SpriteRenderer sr = Child(parent, name).AddComponent<SpriteRenderer>();
        // Passing null leaves the renderer empty, because Art cannot take a null name.
        sr.sprite = sprite == null ? null : Art(sprite);
        sr.sortingOrder = order;
        // Objects made inactive here are hidden until the game switches them on.
        sr.gameObject.SetActive(active);
        return sr;
    }

    static TextMeshPro TextChild(GameObject parent, string name, Vector3 localPosition = default)
    {
        return Child(parent, name, localPosition).AddComponent<TextMeshPro>();
    }

    /// <summary>A card in the hand: Card, its behaviour, CardInteraction and CardVisual with the renderers and texts they use.</summary>
    static GameObject BuildCard(string file)
    {
        string id = Path.GetFileNameWithoutExtension(file);
        var go = new GameObject(id);
        Card card = go.AddComponent<Card>();
        // JsonUtility sets only the fields present in the file; the others keep the defaults the
        // component had after AddComponent.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(file), card);
        // The sprites are set after the JSON, so they replace any values the file held for these
        // fields.
        card.baseSprite = Art(id);
        card.upgradedSprite = Art(id + "Upgraded");
        card.backgroundImage = Art("CardBackground");
        card.upgradedBackgroundImage = Art("CardBackgroundUpgraded");

        // The behaviour class has the file's name, e.g. Draw.json needs a class Draw. The cast
        // throws if that class does not derive from CardBehaviour.
        var behaviour = (CardBehaviour)go.AddComponent(GameType(id));
        CardInteraction interaction = go.AddComponent<CardInteraction>();
        // Only these two specialCard values get their own visual, with "UIVisual" swapped for
        // "Visual": "ArrowRainUIVisual" selects the class ArrowRainVisual. Any other value, null
        // included, uses CardVisual, and the pattern test never calls Replace on null.
        Type visualType = card.specialCard is "ArrowRainUIVisual" or "ShieldBashUIVisual" ? GameType(card.specialCard.Replace("UIVisual", "Visual")) : typeof(CardVisual);
        var visual = (CardVisual)go.AddComponent(visualType);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2, 3);

        visual.card = card;
        // All card renderers keep sorting order 0; Selected and Discarding start hidden.
        visual.selected = SpriteChild(go, "Selected", "CardSelected", active: false);
        visual.discarding = SpriteChild(go, "Discarding", "CardDiscarding", active: false);
        visual.cardSr = SpriteChild(go, "Frame", "CardFrame");
        visual.cardBackground = SpriteChild(go, "Background", "CardBackground");
        visual.imageSr = SpriteChild(go, "Image", id);
        visual.costSr = SpriteChild(go, "CostIcon", "CardCost");
        // The name sits above the centre at y 1.2, the description below it at y -0.8, and the
        // cost at the upper left (-0.8, 1.3).
        visual.namet = TextChild(go, "Name", new Vector3(0, 1.2f));
        visual.description = TextChild(go, "Description", new Vector3(0, -0.8f));
        visual.cost = TextChild(go, "Cost", new Vector3(-0.8f, 1.3f));

        interaction.card = card;
        interaction.cardVisual = visual;
        interaction.behaviour = behaviour;
        // The behaviour and the interaction reference each other, so both links are set here after
        // all components exist.
        behaviour.interaction = interaction;
        return go;
    }

    /// <summary>
    /// A character: its class with the data's values. Enemies and bosses are their own battle
    /// figure: their status with the icons and texts it sets, the status details panel, and a child
    /// on the characters' layer with CharacterInteraction, SpriteRenderer and BoxCollider2D. Heroes
    /// hold only their data: in battle they are drawn on an empty figure.
    /// </summary>
    static GameObject BuildCharacter(string file, bool enemy)
    {
        string id = Path.GetFileNameWithoutExtension(file);
        // An enemy starts from a complete battle figure; a hero is a bare object holding only its
        // data.
        GameObject go = enemy ? BuildFigure(id, true) : new GameObject(id);
        // The character is added to the figure root, beside its status, and only after BuildFigure
        // has finished building the figure.
        var character = (Character)go.AddComponent(GameType(id));
        JsonUtility.FromJsonOverwrite(File.ReadAllText(file), character);
        character.characterSprite = Art(id);
        character.characterSilhouetteSprite = Art(id + "Silhouette");
        // Five counter sprites, AttackCounter0 to AttackCounter4, in index order.
        character.characterAttackCounter = Enumerable.Range(0, 5).Select(i => Art("AttackCounter" + i)).ToList();
        return go;
    }

    /// <summary>A battle figure: status, details and the clickable child, without a character.</summary>
    public static GameObject BuildFigure(string name, bool enemy)
    {
        var go = new GameObject(name);
        CharacterStatus status = enemy ? go.AddComponent<EnemyCharacterStatus>() : go.AddComponent<CharacterStatus>();
        // Status sprites use sorting order 5, which draws them above the body renderer at order 0.
        status.healthBar = SpriteChild(go, "HealthBar", "HealthBar", 5).transform;
        status.healthBar.localPosition = new Vector3(0, -1.4f);
        status.healthText = TextChild(go, "HealthText", new Vector3(0, -1.4f));
        status.shieldIcon = SpriteChild(go, "Shield", "Shield", 5).gameObject;
        status.shieldText = TextChild(status.shieldIcon, "ShieldText");
        status.attackCounter = SpriteChild(go, "AttackCounter", "AttackCounter0", 5);
        status.attackUp = SpriteChild(go, "AttackUp", "AttackUp", 5, false).gameObject;
        status.resistanceUp = SpriteChild(go, "ResistanceUp", "ResistanceUp", 5, false).gameObject;
        status.healOverTime = SpriteChild(go, "HealOverTime", "HealOverTime", 5, false).gameObject;
        status.debuffResistance = SpriteChild(go, "DebuffResistance", "DebuffResistance", 5, false).gameObject;
        status.attackDown = SpriteChild(go, "AttackDown", "AttackDown", 5, false).gameObject;
        status.resistanceDown = SpriteChild(go, "ResistanceDown", "ResistanceDown", 5, false).gameObject;
        status.poison = SpriteChild(go, "Poison", "Poison", 5, false).gameObject;
        status.taunt = SpriteChild(go, "Taunt", "Taunt", 5, false).gameObject;
        status.stun = SpriteChild(go, "Stun", "Stun", 5, false).gameObject;
        if (status is EnemyCharacterStatus enemyStatus)
        {
            // The intent sprites are DoubleHit at index 0 and StrengthUp at index 1; the
            // attackType renderer starts with StrengthUp.
            enemyStatus.sprites = new List<Sprite> { Art("DoubleHit"), Art("StrengthUp") };
            enemyStatus.attackAmount = TextChild(go, "AttackAmount", new Vector3(0, 1.6f));
            enemyStatus.attackType = SpriteChild(go, "AttackType", "StrengthUp", 5);
        }

        GameObject body = Child(go, "Character");
        // This layer is the one the battle controllers' mask selects, 1 << 8 = 256, so clicks on
        // the body are found there.
        body.layer = CharacterLayer;
        SpriteRenderer sr = body.AddComponent<SpriteRenderer>();
        BoxCollider2D box = body.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1.5f, 2.5f);
        CharacterInteraction interaction = body.AddComponent<CharacterInteraction>();
        interaction.player = !enemy;
        interaction.soloTarget = true;
        interaction.collid = box;
        // The highlight has no sprite, draws at order -1 behind the body, and starts hidden.
        interaction.interactableSr = SpriteChild(body, "Interactable", null, -1, false);
        // Pale yellow for selectable and orange for hover, the same values GameScene uses for its
        // targets; pale green for owner and red for taunt.
        interaction.selectableColor = new Color(1, 1, 0.4f, 1);
        interaction.hoverColor = new Color(1, 0.6f, 0, 1);
        interaction.ownerColor = new Color(0.4f, 1, 0.4f, 1);
        interaction.tauntColor = new Color(1, 0.2f, 0.2f, 1);
        // The details panel hangs from the figure root, not from the clickable body.
        interaction.details = BuildDetails(go);
        return go;
    }

    /// <summary>The floating panel listing a character's effects, one row prefab per effect.</summary>
    static CharacterStatusDetails BuildDetails(GameObject parent)
    {
        GameObject panel = Child(parent, "Details", new Vector3(0, 2.5f));
        CharacterStatusDetails details = panel.AddComponent<CharacterStatusDetails>();
        details.sr = panel.AddComponent<SpriteRenderer>();
        details.sr.sprite = Art("DetailsPanel");
        details.startTransform = Child(panel, "Rows").transform;
        // EffectTexts.json is read again for every figure. Each top-level key must name a public
        // field of CharacterStatusDetails: otherwise GetField returns null and SetValue throws.
        JObject rows = JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "EffectTexts.json")));
        GameObject templates = Child(panel, "RowTemplates");
        // The row templates sit under an inactive holder, so they exist only to be copied and are
        // never drawn themselves.
        templates.SetActive(false);
        foreach (var (field, value) in rows)
        {
            GameObject row = Child(templates, "EffectText");
            EffectText effectText = row.AddComponent<EffectText>();
            // Each key's value is itself JSON whose fields fill that EffectText.
            JsonUtility.FromJsonOverwrite(value.ToString(), effectText);
            effectText.text = row.AddComponent<TextMeshPro>();
            typeof(CharacterStatusDetails).GetField(field).SetValue(details, effectText);
        }
        // The panel is hidden until the game shows it.
        panel.SetActive(false);
        return details;
    }
}
