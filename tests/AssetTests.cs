using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

/// <summary>The rules the registered assets keep for the jobs to run, loaded as the game loads them.</summary>
public class AssetTests
{
    [Fact]
    public void AssetsLoadAsTheGeneratorsLoadThem()
    {
        Engine.Reset();
        Assets.RegisterAll();
        var go = new GameObject("Generators");
        CardGenerator cards = go.AddComponent<CardGenerator>();
        CharacterGenerator characters = go.AddComponent<CharacterGenerator>();
        var heroes = new List<GameObject>();
        cards.StartCoroutine(cards.CountCards());
        characters.StartCoroutine(characters.CountCharacters());
        characters.StartCoroutine(characters.LoadAllPlayableCharacters(heroes.Add));
        Engine.RunUntilIdle();

        Assert.Equal(47, cards.cards.Count);
        Assert.Equal(10, characters.charactersID.Keys.Union(characters.flyingCharactersID.Keys).Count());
        Assert.Equal(3, characters.bossCharactersID.Count);
        Assert.Equal(8, heroes.Count);

        // Every card resolves to the behaviour of its own name.
        foreach (string id in cards.cards.Keys)
        {
            CardInteraction interaction = Addressables.LoadAssetAsync<GameObject>(id).Result.GetComponent<CardInteraction>();
            Assert.Equal(id, interaction.behaviour.GetType().Name);
            Assert.Same(interaction, interaction.behaviour.interaction);
        }

        // Every hero's starting cards exist, with the card's own usable flags.
        foreach (PlayerCharacter hero in heroes.Select(h => h.GetComponent<PlayerCharacter>()))
        {
            Assert.NotEmpty(hero.skillCardID);
            foreach (SerializableCard start in hero.skillCardID)
            {
                SerializableCard loaded = null;
                cards.StartCoroutine(cards.LoadCard(start.cardID, c => loaded = c));
                Engine.RunUntilIdle();
                Assert.True(loaded != null, hero.ID + " starts with a missing card " + start.cardID);
                Assert.Equal((loaded.playable, loaded.playableUpgraded, loaded.specialCard), (start.playable, start.playableUpgraded, start.specialCard));
            }
        }

        // Every enemy has a weight per floor, and every floor has ground and flying enemies to pick.
        var enemies = characters.charactersID.Concat(characters.flyingCharactersID).ToList();
        Assert.All(enemies, e => Assert.Equal(4, e.Value.Count));
        for (int floor = 0; floor < 4; floor++)
        {
            Assert.Contains(characters.charactersID.Values, w => w[floor] > 0);
            Assert.Contains(characters.flyingCharactersID.Values, w => w[floor] > 0);
        }
    }
}
