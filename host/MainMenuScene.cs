/*
 * Builds the MainMenu scene in code and wires its UI events as persistent listeners, the way a
 * saved scene holds them. Build clears the shared Ui.Texts list, then makes the managers, the
 * camera, a shared card prefab and the canvas with its panels, and fills each panel, wiring
 * buttons to show or hide panels and to call the managers' methods. DropdownSample adds a demo
 * panel inside the main menu. Build ends by handing every translated text collected since the
 * clear to the settings menu, so that step must stay last.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "MainMenu" scene as Unity would load it: settings, the main menu (shown once the settings
/// are loaded), the hero choice of a new game, the card library, the settings panel, the dropdown
/// sample and the loading overlay, with the buttons wired to the scripts' methods.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        // Ui.Texts is static and outlives a scene, so without this the texts of a scene built
        // earlier would reach this scene's settings menu.
        Ui.Texts.Clear();
        SettingsController settings = Common.Settings();

        GameObject managers = Ui.Go("Managers");
        MainMenuManager menuManager = managers.AddComponent<MainMenuManager>();
        GameCreator creator = managers.AddComponent<GameCreator>();
        ToggleManager toggles = managers.AddComponent<ToggleManager>();
        managers.AddComponent<ScreenOrientationController>();
        Ui.On(settings.settingsLoaded, menuManager.SettingsLoaded);
        Common.Generators();
        Ui.Go("Camera", null, true, new Vector3(0, 0, -10)).AddComponent<Camera>();

        // Made under Engine.BuildAsset, so it is an asset outside the scene and any AdaptativeText
        // in it stays out of Ui.Texts; this one prefab serves both the hero choice and the
        // library.
        GameObject cardUI = Engine.BuildAsset(() => Common.CardUI("CardUI", adaptation: true));
        GameObject canvas = Ui.Go("Canvas");
        // The three panels start inactive (Go's third argument is false).
        GameObject menu = Ui.Go("MainMenu", canvas, false);
        menuManager.mainMenu = menu;
        GameObject creation = Ui.Go("GameCreation", canvas, false);
        GameObject library = Ui.Go("Library", canvas, false);
        SettingsMenu settingsMenu = Common.SettingsPanel(canvas, settings);
        Ui.Show(Ui.Button(settingsMenu.gameObject, "Close", "Fermer", "Close").onClick, false, settingsMenu.gameObject);

        // The main menu.
        Ui.Label(menu, "Title", "Menu principal", "Main menu");
        Button newGame = Ui.Button(menu, "NewGame", "Nouvelle partie", "New game");
        // Persistent listeners run in the order added, so a click hides the menu, shows
        // GameCreation and only then calls CreateNewGame.
        Ui.Show(newGame.onClick, false, menu);
        Ui.Show(newGame.onClick, true, creation);
        Ui.On(newGame.onClick, creator.CreateNewGame);
        creator.continueButton = Ui.Button(menu, "Continue", "Continuer", "Continue", creator.ContinueGame);
        Button libraryButton = Ui.Button(menu, "Library", "Bibliothèque", "Library");
        OpenCloseButton openLibrary = libraryButton.gameObject.AddComponent<OpenCloseButton>();
        openLibrary.obj = library;
        Ui.On(libraryButton.onClick, openLibrary.ClickButton);
        Ui.Show(Ui.Button(menu, "Settings", "Paramètres", "Settings").onClick, true, settingsMenu.gameObject);
        Ui.Button(menu, "Quit", "Quitter", "Quit", creator.Quit);

        // The hero choice of a new game.
        Ui.Label(creation, "Title", "Choisissez trois héros", "Choose three heroes");
        creator.contentTransform = Ui.Go("Characters", creation).transform;
        creator.togglePrefab = Engine.BuildAsset(() =>
        {
            GameObject toggle = Ui.Go("HeroToggle");
            Ui.Image(toggle, "Image");
            toggle.AddComponent<ToggleClick>();
            return toggle;
        });
        creator.characterSprite = Ui.Sprite(creation, "Picture", null, new Vector3(-5, 1), false);
        creator.characterDescriptionText = Ui.Tmp<TextMeshPro>(creation, "Description", false);
        creator.cardTransform = Ui.Go("Cards", creation).transform;
        creator.cardUIPrefab = cardUI;
        GameObject team = Ui.Go("Team", creation);
        toggles.chara1 = Ui.Image(team, "Hero1", null, false);
        toggles.chara2 = Ui.Image(team, "Hero2", null, false);
        toggles.chara3 = Ui.Image(team, "Hero3", null, false);
        Ui.Button(creation, "Random", "Aléatoire", "Random", creator.RandomizeCharacter);
        creator.difficultyToggle = Ui.Toggle(creation, "Difficulty", "Mode difficile", "Hard mode");
        // onValueChanged carries a bool, so Ui.On falls through to AddVoidPersistentListener and
        // ChangeDifficulty is called with no argument, not with the new value.
        Ui.On(creator.difficultyToggle.onValueChanged, creator.ChangeDifficulty);
        // Both CancelCreation methods run first, then the two Show listeners wired below hide
        // GameCreation and bring back the menu.
        Button cancel = Ui.Button(creation, "Cancel", "Annuler", "Cancel", creator.CancelCreation, toggles.CancelCreation);
        Ui.Show(cancel.onClick, false, creation);
        Ui.Show(cancel.onClick, true, menu);
        Ui.Button(creation, "Confirm", "Confirmer", "Confirm", creator.ConfirmCreation);

        // The card library.
        CardLibrary cardLibrary = library.AddComponent<CardLibrary>();
        cardLibrary.dropdown = Ui.Dropdown(library, "Sort");
        // As with the toggle, the int event gets a void listener, so OnSelectorChange receives no
        // index.
        Ui.On(cardLibrary.dropdown.onValueChanged, cardLibrary.OnSelectorChange);
        // One option list per language, in the same order, so index 0 is the name sort and 1 the
        // cost sort whether the labels read Nom/Coût or Name/Cost.
        cardLibrary.options = new[] { (Language.Français, "Nom", "Coût"), (Language.English, "Name", "Cost") }
            .Select(o => new DropdownOptionLanguage { language = o.Item1, options = new[] { o.Item2, o.Item3 }.Select(t => new Dropdown.OptionData { text = t }).ToList() }).ToList();
        cardLibrary.cardsTransform = Ui.Go("Cards", library).transform;
        cardLibrary.cardPrefab = cardUI;
        // Uses the same openLibrary.ClickButton as the menu's Library button, so opening and
        // closing both go through that one OpenCloseButton.
        Ui.Button(library, "Close", "Fermer", "Close", openLibrary.ClickButton);

        DropdownSample(menu);
        Common.Loading();
        // Taken last so that every text made up to here, the dropdown sample's button among them,
        // is included.
        settingsMenu.adaptativeTexts = Ui.Texts.ToList();
    }

    /// <summary>The sample panel: a dropdown, one with a placeholder and nothing chosen, a button and its text.</summary>
    static void DropdownSample(GameObject menu)
    {
        GameObject panel = Ui.Go("DropdownSample", menu);
        DropdownSample sample = panel.AddComponent<DropdownSample>();
        TMP_Dropdown plain = Ui.Go("Dropdown", panel).AddComponent<TMP_Dropdown>();
        TMP_Dropdown withPlaceholder = Ui.Go("DropdownWithPlaceholder", panel).AddComponent<TMP_Dropdown>();
        foreach (TMP_Dropdown d in new[] { plain, withPlaceholder })
            d.options = new[] { "A", "B", "C" }.Select(t => new TMP_Dropdown.OptionData { text = "Option " + t }).ToList();
        withPlaceholder.placeholder = Ui.Tmp<TextMeshProUGUI>(withPlaceholder.gameObject, "Placeholder");
        ((TMP_Text)withPlaceholder.placeholder).text = "...";
        // -1 leaves no option chosen, the case the placeholder is there for.
        withPlaceholder.value = -1;
        TextMeshProUGUI text = Ui.Tmp<TextMeshProUGUI>(panel, "Text");
        // The sample's fields are non-public instance fields, set by reflection as scene data
        // would fill them; a name that matches no field makes GetField return null and SetValue
        // throw.
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", withPlaceholder) })
            typeof(DropdownSample).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sample, value);
        Ui.Button(panel, "Button", "Afficher", "Show", sample.OnButtonClick);
    }
}
