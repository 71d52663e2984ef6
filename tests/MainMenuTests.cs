using System.Linq;
using Xunit;

/// <summary>The main menu's jobs, played through the host.</summary>
public class MainMenuTests
{
    [Fact]
    public void NewGameWithThreeHeroesWritesTheSaveAndStartsTheRun()
    {
        using var play = new Play();
        play.NewGame(7, "Warrior", "Mage", "Priestess");

        GameState save = play.Save;
        Assert.Equal(new[] { "Warrior", "Mage", "Priestess" }, save.characters.Select(c => c.ID));
        Assert.All(save.characters, c => Assert.All(c.skillCardID, card => Assert.Equal(c.ID, card.characterID)));
        Assert.Contains("Level/0-0/Sprite: sprite StartNodePresence", play.Screen("Level"));
    }
}
