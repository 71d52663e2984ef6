/*
 * Builds the objects both scenes share through the Ui helpers: the Settings root and its
 * translated labels, the language panel, the generators holder, the loading overlay and card
 * views. Loading fills per-screen fields of LoadingController by reflection, using the keys of the
 * overlays table to build field names, so each key must match those fields. CardUI gives an empty
 * view with blank entries, and LoadCard fills a Card from its JSON file and placeholder sprites,
 * the same way Assets builds cards.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The objects and prefabs both scenes hold: settings, loading overlays, generators, card views.</summary>
public static class Common
{
    /// <summary>The "Settings" root, first in each scene so every text finds the language when it wakes.</summary>
    public static SettingsController Settings()
    {
        SettingsController settings = Ui.Go("Settings").AddComponent<SettingsController>();
        // Each pair is given French first, then English.
        settings.healthTranslation = Ui.Entries("Santé", "Health");
        settings.gameDepthTranslation = Ui.Entries("Étage", "Floor");
        settings.experienceTranslation = Ui.Entries("Expérience", "Experience");
        settings.upgradedTranslation = Ui.Entries("Améliorée", "Upgraded");
        settings.notUpgradedTranslation = Ui.Entries("Non améliorée", "Not upgraded");
        settings.playedTranslation = Ui.Entries("Jouée", "Played");
        settings.discardedTranslation = Ui.Entries("Défaussée", "Discarded");
        settings.upgradeButtonTranslation = Ui.Entries("Améliorer", "Upgrade");
        return settings;
    }

    /// <summary>The language panel: a dropdown in the Language enum's order, Save and Close.</summary>
    public static SettingsMenu SettingsPanel(GameObject parent, SettingsController settings)
    {
        GameObject panel = Ui.Go("SettingsPanel", parent, false);
        SettingsMenu menu = panel.AddComponent<SettingsMenu>();
        Ui.Label(panel, "Title", "Paramètres", "Settings");
        Ui.Label(panel, "LanguageLabel", "Langue", "Language");
        menu.languageDropdown = Ui.Dropdown(panel, "Language", "Français", "English");
        // Save calls SaveSettings on the settings root directly.
        Ui.Button(panel, "Save", "Enregistrer", "Save", settings.SaveSettings);
        return menu;
    }

    /// <summary>Card and character generators.</summary>
    public static void Generators(GameObject figurePrefab = null)
    {
        GameObject go = Ui.Go("Generators");
        go.AddComponent<CardGenerator>();
        // With no prefab given, characterPrefab stays null.
        go.AddComponent<CharacterGenerator>().characterPrefab = figurePrefab;
    }

    /// <summary>
    /// Per row: the key that starts the LoadingController field names, two French tips, then the
    /// same two tips in English.
    /// </summary>
    static readonly (string key, string fr1, string fr2, string en1, string en2)[] overlays =
    {
        ("level", "Création de l'étage...", "Les camps soignent vos héros.", "Building the floor...", "Camps heal your heroes."),
        ("battle", "Les ennemis approchent...", "Glissez une carte sur sa cible.", "Enemies are coming...", "Drag a card onto its target."),
        ("chest", "Ouverture du coffre...", "Chaque carte va au héros choisi.", "Opening the chest...", "Each card goes to the hero you pick."),
        ("leveling", "Montée de niveau...", "Choisissez une carte à améliorer.", "Levelling up...", "Pick a card to upgrade."),
        ("shop", "Le marchand déballe...", "Les prix suivent votre or.", "The merchant unpacks...", "Prices follow your gold."),
        ("camp", "Installation du camp...", "Le camp relève les héros tombés.", "Setting up camp...", "Camp revives fallen heroes."),
        ("end", "Fin de l'étage...", "Un point d'action de plus après l'étage 2.", "End of the floor...", "One more action point after floor 2."),
        ("deck", "Chargement des cartes...", "Les cartes améliorées sont plus fortes.", "Loading the cards...", "Upgraded cards are stronger."),
        ("victory", "Victoire !", "Vos héros ont vaincu.", "Victory!", "Your heroes have won."),
        ("gameOver", "Défaite...", "Tentez une autre équipe.", "Defeat...", "Try another team."),
    };

    /// <summary>The "FrontCanvas" root with the loading overlay: per screen, placeholder pictures and tips in both languages.</summary>
    public static GameObject Loading()
    {
        GameObject front = Ui.Go("FrontCanvas");
        LoadingController loading = front.AddComponent<LoadingController>();
        loading.loadingImage = Ui.Image(front, "Loading", null, false);
        loading.loadingText = Ui.Text(loading.loadingImage.gameObject, "Tip");
        foreach (var o in overlays)
        {
            // For the key "battle" this sets battleLoadingSprites to the sprites battleLoading1 to
            // battleLoading3. A key with no such field makes Field return null and SetValue throw.
            Field(loading, o.key + "LoadingSprites").SetValue(loading, Enumerable.Range(1, 3).Select(i => Assets.Art(o.key + "Loading" + i)).ToList());
            // A field ending in "2" is used when it exists, e.g. levelLoadingTexts2, otherwise
            // levelLoadingTexts; if neither exists, tips is null and the next line throws.
            FieldInfo tips = Field(loading, o.key + "LoadingTexts2") ?? Field(loading, o.key + "LoadingTexts");
            // The list holds one dictionary per language, French first.
            tips.SetValue(loading, new[] { Ui.Dict(Language.Français, o.fr1, o.fr2), Ui.Dict(Language.English, o.en1, o.en2) }.ToList());
        }
        return front;
    }

    /// <summary>
    /// GetField with no binding flags finds public instance or static fields only.
    /// </summary>
    static FieldInfo Field(object o, string name) => o.GetType().GetField(name);

    /// <summary>
    /// A card view: Card, CardUIVisual and their pictures and texts, and the "Upgraded" toggle.
    /// The menu's view also resets itself when shown (CardAdaptation); a reward view lets the
    /// player pick a hero (RewardToggleManager); an upgrade view labels its toggle.
    /// </summary>
    public static GameObject CardUI(string name, bool adaptation = false, bool heroChoice = false, bool upgradeLabel = false)
    {
        GameObject go = Ui.Go(name);
        // The RectTransform lets the view lay out as a UI element.
        go.AddComponent<RectTransform>();
        Card card = go.AddComponent<Card>();
        // Placeholder words the view shows until it is given a card.
        card.cardEntries = new[] { Language.Français, Language.English }.Select(l => new CardEntry { language = l, name = "", description = "" }).ToList();
        // A separate list holding the same entries, so adding to one list leaves the other
        // unchanged.
        card.cardEntriesUpgrade = card.cardEntries.ToList();
        CardUIVisual visual = go.AddComponent<CardUIVisual>();
        visual.card = card;
        visual.allVisual = Ui.Go("Visual", go);
        visual.backgroundImage = Ui.Image(visual.allVisual, "Background");
        visual.image = Ui.Image(visual.allVisual, "Image");
        visual.costImage = Ui.Image(visual.allVisual, "CostImage", "CardCost");
        visual.costText = Ui.Tmp<TextMeshProUGUI>(visual.costImage.gameObject, "Cost");
        visual.nameText = Ui.Tmp<TextMeshProUGUI>(visual.allVisual, "Name");
        visual.descriptionText = Ui.Tmp<TextMeshProUGUI>(visual.allVisual, "Description");
        visual.bonusText = Ui.Tmp<TextMeshProUGUI>(visual.allVisual, "Bonus", false);
        // An upgrade view gets a labelled toggle; the other views get a bare Toggle on an
        // "Upgraded" child.
        visual.upgradedToggle = upgradeLabel ? Ui.Toggle(go, "Upgraded", "Améliorer", "Upgrade") : Ui.Go("Upgraded", go).AddComponent<Toggle>();
        // The toggle sits 200 units below the card's centre.
        visual.upgradedToggle.transform.localPosition = new Vector3(0, -200);
        if (adaptation)
        {
            CardAdaptation adapt = go.AddComponent<CardAdaptation>();
            adapt.card = visual;
            adapt.toggle = visual.upgradedToggle;
        }
        if (heroChoice)
        {
            GameObject heroes = Ui.Go("Heroes", go);
            RewardToggleManager manager = heroes.AddComponent<RewardToggleManager>();
            // Three hero choices, Hero1 to Hero3, added to allToggles in that order.
            for (int i = 0; i < 3; i++)
            {
                GameObject hero = Ui.Go("Hero" + (i + 1), heroes);
                Ui.Image(hero, "Image");
                manager.allToggles.Add(hero.AddComponent<CharToggleClick>());
            }
        }
        return go;
    }

    /// <summary>The data of one card from data/, for a view the scene shows as an example.</summary>
    public static void LoadCard(Card card, string id)
    {
        // The file is data/Cards/<id>.json; if it is missing, ReadAllText throws.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Assets.DataFolder, "Cards", id + ".json")), card);
        card.baseSprite = Assets.Art(id);
        card.upgradedSprite = Assets.Art(id + "Upgraded");
        card.backgroundImage = Assets.Art("CardBackground");
        card.upgradedBackgroundImage = Assets.Art("CardBackgroundUpgraded");
    }
}
