/*
 * Drives the main menu through the Play helper. Play starts the host against a fresh data folder,
 * sends it click and select commands, and reads back what the screen shows, the files written to
 * that folder and the controllers' state. Each test creates its own Play in a using statement, so
 * the folder is deleted when the test ends. Restart starts the host again on the same folder,
 * which is how settings and saves are checked across starts. Shown returns texts wrapped in quotes
 * and buttons as bracketed states such as "not interactable".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs (1 to 7), played through the host.</summary>
public class MainMenuTests
{
    /// <summary>
    /// Path prefix of the game creation panel, shared by the new game, hero choice and random
    /// tests.
    /// </summary>
    const string Creation = "Canvas/GameCreation";

    [Fact]
    public void StartWritesDefaultSettingsAndShowsTheMenu()
    {
        using var play = new Play();

        // The folder is new and empty, so this Settings.dat can only be the one written by the
        // start, and its language is French.
        Assert.Equal(Language.Français, Settings.CreateFromJSON(play.File("Settings.dat")).language);
        // Shown wraps texts in quotes, which is why the expected value carries escaped quotes.
        Assert.Equal("\"Menu principal\"", play.Shown("Canvas/MainMenu/Title"));
        // There is no save in a fresh folder, so Continue starts turned off.
        Assert.Equal("[button, not interactable]", play.Shown("Canvas/MainMenu/Continue"));
        // One tuple compares the four screen and frame rate values at once, so a failure reports
        // all of them together.
        Assert.Equal((ScreenOrientation.AutoRotation, false, false, 60), (Screen.orientation, Screen.autorotateToPortrait, Screen.autorotateToPortraitUpsideDown, Application.targetFrameRate));
    }

    [Fact]
    public void ContinueIsOnlyForAReadableRunThatIsNotOver()
    {
        using var play = new Play();
        string save = Path.Combine(play.Folder, "GameSave.dat");
        // Three saves are tried in turn: unreadable text, a finished run and a run still in
        // progress; only the last turns Continue on.
        foreach (var (content, interactable) in new[] { ("not a save", false), (new GameState(1) { gameOver = true }.ToJson(), false), (new GameState(1).ToJson(), true) })
        {
            File.WriteAllText(save, content);
            // The menu reads the save when the host starts, so each new content needs a restart
            // before Continue is checked.
            play.Restart();
            Assert.Equal(interactable ? "[button]" : "[button, not interactable]", play.Shown("Canvas/MainMenu/Continue"));
        }
    }

    [Fact]
    public void LanguageChangesEveryTextAndIsSavedForTheNextStart()
    {
        using var play = new Play();
        // Option 1 of the language dropdown is English, as the English texts checked below show.
        play.Do("click Canvas/MainMenu/Settings", "select Canvas/SettingsPanel/Language 1");
        // The main menu behind the settings panel follows the change at once, not only the panel
        // itself.
        Assert.Equal("\"New game\"", play.Shown("Canvas/MainMenu/NewGame/Text"));
        Assert.Equal("\"Language\"", play.Shown("Canvas/SettingsPanel/LanguageLabel"));

        // Saving writes Settings.dat; the restart then reads it back, so the title comes up in
        // English instead of the French default.
        play.Do("click Canvas/SettingsPanel/Save");
        play.Restart();
        Assert.Equal(Language.English, Settings.CreateFromJSON(play.File("Settings.dat")).language);
        Assert.Equal("\"Main menu\"", play.Shown("Canvas/MainMenu/Title"));
    }

    [Fact]
    public void NewGameWithThreeHeroesWritesTheSaveAndStartsTheRun()
    {
        using var play = new Play();
        // Clicking Difficulty turns on hard mode, which the save records as hardMode below.
        play.Do("click Canvas/MainMenu/NewGame", "click " + Creation + "/Difficulty");
        play.Do(new[] { "Warrior", "Mage", "Priestess" }.Select(h => "click " + Creation + "/Characters/" + h).ToArray());
        // A double click on Confirm still saves the three heroes once.
        GameObject confirm = Pointer.Resolve(Creation + "/Confirm");
        // The two clicks go straight through Pointer, back to back, and RunUntilIdle then lets the
        // engine finish the queued work before the save is read.
        Pointer.Click(confirm);
        Pointer.Click(confirm);
        Engine.RunUntilIdle();

        GameState save = play.Save;
        Assert.True(save.hardMode);
        // Heroes are saved in the order they were clicked.
        Assert.Equal(new[] { "Warrior", "Mage", "Priestess" }, save.characters.Select(c => c.ID));
        Assert.Equal(new[] { "Slash", "BloodLust", "Taunt", "Rampart" }, save.characters[0].skillCardID.Select(c => c.cardID));
        // Every saved card names the hero that owns it.
        Assert.All(save.characters, c => Assert.All(c.skillCardID, card => Assert.Equal(c.ID, card.characterID)));
        // The run starts with the party on stop 0-0.
        Assert.Contains("Level/0-0/Sprite: sprite StartNodePresence", play.Screen("Level"));
    }

    [Fact]
    public void HeroChoiceShowsTheHeroAndKeepsThreeAtMost()
    {
        using var play = new Play();
        play.Do("click Canvas/MainMenu/NewGame", "click " + Creation + "/Characters/Warrior");
        string screen = play.Screen(Creation);
        // Picking a hero shows its picture, its description, its card visuals and its slot in the
        // team.
        Assert.Contains(Creation + "/Picture: sprite Warrior", screen);
        Assert.Contains(Creation + "/Description: \"Combattant robuste", screen);
        Assert.Contains("/Visual/Name: \"Taillade\"", screen);
        Assert.Contains(Creation + "/Team/Hero1: image Warrior", screen);

        // A fourth pick drops the oldest; clicking a chosen hero again drops it.
        play.Do(new[] { "Mage", "Thief", "Knight", "Knight" }.Select(h => "click " + Creation + "/Characters/" + h).ToArray());
        // Trace: Warrior, Mage and Thief fill the team; Knight pushes Warrior out; the second
        // Knight click removes Knight, which leaves Mage in slot 1 and Thief in slot 2.
        screen = play.Screen(Creation);
        Assert.Contains(Creation + "/Characters/Warrior: [ ]", screen);
        Assert.Contains(Creation + "/Characters/Knight: [ ]", screen);
        Assert.Contains(Creation + "/Team/Hero1: image Mage", screen);
        Assert.Contains(Creation + "/Team/Hero2: image Thief", screen);
        Assert.DoesNotContain(Creation + "/Team/Hero3", screen);

        // Two heroes are not enough: Confirm does nothing.
        play.Do("click " + Creation + "/Confirm");
        // No save is written and the picks stay checked.
        Assert.False(File.Exists(Path.Combine(play.Folder, "GameSave.dat")));
        Assert.Contains(Creation + "/Characters/Mage: [x]", play.Screen(Creation));

        // Cancel clears the choice and goes back to the menu.
        play.Do("click " + Creation + "/Cancel");
        // Cancel empties the toggle manager's list and blanks the picture.
        Assert.Empty(ToggleManager.instance.toggles);
        Assert.Equal("", play.Shown(Creation + "/Picture"));
        Assert.Equal("\"Menu principal\"", play.Shown("Canvas/MainMenu/Title"));
    }

    [Fact]
    public void RandomPicksThreeDifferentHeroes()
    {
        using var play = new Play();
        play.Do("click Canvas/MainMenu/NewGame", "click " + Creation + "/Random", "click " + Creation + "/Confirm");
        // Distinct over the saved IDs proves the three heroes differ.
        Assert.Equal(3, play.Save.characters.Select(c => c.ID).Distinct().Count());
    }

    [Fact]
    public void ContinueResumesTheSavedRun()
    {
        using var play = new Play();
        // Seed 3 fixes the run's random rolls.
        play.NewGame(3, "Archer", "Knight", "Pirate");
        play.Do("click Canvas/MenuButton", "click Canvas/MenuPanel/SaveAndReturn");
        Assert.Equal("[button]", play.Shown("Canvas/MainMenu/Continue"));

        // Continue is on because the run was saved and not over.
        play.Do("click Canvas/MainMenu/Continue");
        Assert.Equal(new[] { "Archer", "Knight", "Pirate" }, PlayerController.instance.characters.Select(c => c.ID));
        Assert.Contains("Level/0-0/Sprite: sprite StartNodePresence", play.Screen("Level"));
    }

    [Fact]
    public void LibraryShowsEveryCardSortedByNameOrCost()
    {
        using var play = new Play();
        play.Do("click Canvas/MainMenu/Library");
        CardLibrary library = Pointer.Resolve("Canvas/Library").GetComponent<CardLibrary>();
        // Card objects under the library's container, in screen order.
        string[] names = library.cardsTransform.Cast<Transform>().Select(t => t.name).ToArray();
        Assert.Equal(47, names.Length);
        // The default order is by name, so the names must equal their own sorted copy.
        Assert.Equal(names.OrderBy(n => n), names);
        Assert.Equal("[dropdown \"Nom\" of 0 Nom / 1 Coût]", play.Shown("Canvas/Library/Sort"));

        // Option 1 sorts by cost, so the costs must be ascending.
        play.Do("select Canvas/Library/Sort 1");
        int[] costs = library.cardsTransform.Cast<Transform>().Select(t => t.GetComponent<Card>().cost).ToArray();
        Assert.Equal(costs.OrderBy(c => c), costs);

        // The toggle shows the upgraded face; showing the library again shows the base face.
        play.Do("click Canvas/Library/Cards/Taillade/Upgraded");
        Assert.Equal("\"Taillade+\"", play.Shown("Canvas/Library/Cards/Taillade/Visual/Name"));
        play.Do("click Canvas/Library/Close", "click Canvas/MainMenu/Library");
        // Closing and reopening the library resets the face the toggle changed.
        Assert.Equal("\"Taillade\"", play.Shown("Canvas/Library/Cards/Taillade/Visual/Name"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        using var play = new Play();
        play.Do("click Canvas/MainMenu/Quit");
        // The quit shows up as Host.Quit being set.
        Assert.True(Host.Quit);
    }

    [Fact]
    public void DropdownSampleShowsTheValuesOrTheError()
    {
        using var play = new Play();
        const string sample = "Canvas/MainMenu/DropdownSample";
        play.Do("click " + sample + "/Button");
        // Clicking before any selection shows the error text.
        Assert.Equal("\"Error: Please make a selection\"", play.Shown(sample + "/Text"));
        play.Do("select " + sample + "/Dropdown 2", "select " + sample + "/DropdownWithPlaceholder 1", "click " + sample + "/Button");
        // The text holds the two selected indices, 2 and 1, after a line break.
        Assert.Equal("\"Selected values:\n2 - 1\"", play.Shown(sample + "/Text"));
    }
}
