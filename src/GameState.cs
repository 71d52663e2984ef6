/*
 * Serializable state of a run, kept as JSON: seed, Unity random states, party, gold, depth
 * counters, draw settings and used cards. The seeded constructor starts a new run and reseeds
 * Unity's global Random, and both stored states are taken right after seeding. The parameterless
 * constructor only creates the gold event. Gold changes made through AddGolds and RemoveGolds
 * notify goldAmountChanged listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class GameState
{
    public int randomSeed;

    public bool firstLaunch;

    public bool gameOver;

    public List<SerializableCharacter> characters;

    public Random.State stateBeforeLevelCreation;
    public Random.State lastState;

    public int freeAction;
    public int doubleAction;
    public int experience;
    public int maxActionPoints;
    public int golds;
    public int level;
    public int gameDepth;
    public int levelDepth;
    public int nodeHeight;

    public bool hardMode;

    public int cardToDrawEachTurn;
    public int cardToDrawNextTurn;

    public List<SerializableCard> usedCards;

    public UnityEvent goldAmountChanged;

    public GameState()
    {
        goldAmountChanged = new UnityEvent();
    }

    public GameState(int seed)
    {
        goldAmountChanged = new UnityEvent();

        randomSeed = seed;

        // Reseeds the global generator, so later Random calls follow this seed.
        Random.InitState(randomSeed);

        firstLaunch = true;
        gameOver = false;

        // Both states begin as the state right after seeding.
        stateBeforeLevelCreation = Random.state;
        lastState = Random.state;

        gameDepth = 1;

        levelDepth = 0;
        nodeHeight = 0;

        freeAction = 0;
        doubleAction = 0;
        maxActionPoints = 3;
        experience = 0;
        golds = 0;

        cardToDrawEachTurn = 5;
        cardToDrawNextTurn = 0;

        level = 0;
    }

    public void SetCharacters(List<SerializableCharacter> charas)
    {
        characters = charas;

        foreach (SerializableCharacter chara in characters)
        {
            foreach (var card in chara.skillCardID)
            {
                // Stamps each skill card entry with its owner's ID. The entries are shared
                // objects, so the stamp is visible wherever they are referenced.
                card.characterID = chara.ID;
            }
        }
    }

    public void SetCharacters(List<Character> charas)
    {
        // Replaces the contents of the existing list in place. The foreach casts each element to
        // PlayerCharacter, so any other Character type throws InvalidCastException.
        characters.Clear();
        foreach (PlayerCharacter chara in charas)
        {
            characters.Add(new SerializableCharacter(chara));
        }
    }

    public void AddGolds(int amount)
    {
        golds += amount;
        // Listeners run after the update, so they read the new total.
        goldAmountChanged.Invoke();
    }

    public void RemoveGolds(int amount)
    {
        golds -= amount;
        goldAmountChanged.Invoke();
    }

    public void SetUsedCards(List<SerializableCard> cards)
    {
        // Copies the list, so later adds or removes on the caller's list do not change usedCards,
        // but the card objects are shared.
        usedCards = new List<SerializableCard>(cards);
    }

    public static GameState CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<GameState>(jsonString);
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    public override string ToString()
    {
        return "Seed: " + randomSeed.ToString() + "\n";
    }
}
