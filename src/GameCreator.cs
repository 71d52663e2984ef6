/*
 * Drives the new game screen. It creates one toggle for each playable character and shows a
 * character's cards through ToggleClick. It turns the three toggles queued in ToggleManager into a
 * GameState, which is saved to file before GameScene is loaded. CreateNewGame must run before
 * ConfirmCreation or ChangeDifficulty, because it creates gameState. The continue button is
 * enabled only when a save file can be read and its game is not over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GameCreator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; ToggleClick reaches the card area, portrait and description text through it.
    /// </summary>
    public static GameCreator instance;

    public Transform cardTransform;
    public GameObject cardUIPrefab;

    public SpriteRenderer characterSprite;
    public TextMeshPro characterDescriptionText;

    public GameState gameState;
    public List<SerializableCharacter> chosenCharacters;

    public Button continueButton;

    public Transform contentTransform;
    public GameObject togglePrefab;
    public Toggle difficultyToggle;

    /// <summary>
    /// Guards toggle creation, so calling CreateNewGame again does not add a second set of toggles.
    /// </summary>
    public bool firstLaunch = true;

    /// <summary>
    /// Every character toggle built in Load, which RandomizeCharacter draws from.
    /// ToggleManager.toggles holds only the selected ones.
    /// </summary>
    public List<ToggleClick> toggles;

    private void Awake()
    {
        instance = this;

        chosenCharacters = new List<SerializableCharacter>();
        toggles = new List<ToggleClick>();

        continueButton.interactable = GameStateSerialization.ExistingGame();
    }

    public void CreateNewGame()
    {
        LoadingController.instance.LoadLevel();

        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        // Each new game gets a fresh seed from the tick count, and the cast keeps only its low 32
        // bits. The constructor also reseeds Unity's global Random.
        gameState = new GameState((int)System.DateTime.Now.Ticks);

        difficultyToggle.isOn = false;

        if (firstLaunch)
        {
            firstLaunch = false;

            // The coroutine waits until all playable characters have gone through the callback.
            // Each callback builds one toggle holding the character's ID and sprite.
            yield return StartCoroutine(CharacterGenerator.instance.LoadAllPlayableCharacters(
                gameobject =>
                {
                    Character pj = gameobject.GetComponent<Character>();

                    GameObject toggleObj = Instantiate(togglePrefab, contentTransform);
                    toggleObj.name = gameobject.name;
                    ToggleClick toggle = toggleObj.GetComponent<ToggleClick>();
                    toggle.characterID = pj.ID;
                    toggle.characterImage.sprite = pj.characterSprite;

                    toggles.Add(toggle);
                }));
        }
        // Runs on every call, whether or not toggles were built this time.
        LoadingController.instance.StopLevelLoad();

        yield return null;
    }

    public void CancelCreation()
    {
        // Card objects are hidden rather than destroyed, so each ToggleClick can show its cached
        // cards again later.
        foreach (Transform go in cardTransform)
        {
            go.gameObject.SetActive(false);
        }
        characterSprite.gameObject.SetActive(false);
        characterDescriptionText.gameObject.SetActive(false);
    }

    public void ConfirmCreation()
    {
        // ToggleManager never holds more than three toggles, so creation goes ahead only with
        // exactly three selected.
        if (ToggleManager.instance.toggles.Count < 3)
        {
            return;
        }
        StartCoroutine(Confirm());
    }

    private IEnumerator Confirm()
    {
        // Each character is loaded one after another; the callback fills the stats into chara
        // before it is added, so the three keep their selection order. Each confirmation builds
        // its own list, so a second click does not add the heroes twice.
        List<SerializableCharacter> characters = new List<SerializableCharacter>();
        foreach (ToggleClick toggle in ToggleManager.instance.toggles)
        {
            // The toggle constructor sets only the ID and zeroed status lists; the callback below
            // fills in the stats.
            SerializableCharacter chara = new SerializableCharacter(toggle);

            yield return StartCoroutine(CharacterGenerator.instance.LoadCharacter(toggle.characterID,
                go =>
                {
                    PlayerCharacter pc = go.GetComponent<PlayerCharacter>();
                    chara.health = pc.health;
                    chara.healthMax = pc.healthMax;
                    chara.attackDamage = pc.attackDamage;
                    chara.shield = pc.shield;
                    // ToList gives chara its own list, but the card entries in it are the same
                    // objects as the loaded character's.
                    chara.skillCardID = pc.skillCardID.ToList();
                }));

            characters.Add(chara);
        }
        chosenCharacters = characters;
        // SetCharacters also writes each character's ID into its skill card entries.
        gameState.SetCharacters(chosenCharacters);

        // A failed write is only logged, and the scene still loads.
        GameStateSerialization.SaveToFile(gameState);

        SceneManager.LoadScene("GameScene");

        yield return null;
    }

    public void RandomizeCharacter()
    {
        // Clears the current selection before the new picks are added.
        foreach (var toggle in ToggleManager.instance.toggles)
        {
            toggle.isOn = false;
        }
        ToggleManager.instance.toggles.Clear();

        // Random.Range with int bounds excludes the maximum. With 5 toggles, each draw is an index
        // from 0 to 4.
        ToggleClick firstRandom = toggles[Random.Range(0, toggles.Count())];
        ToggleClick secondRandom = toggles[Random.Range(0, toggles.Count())];
        ToggleClick thirdRandom = toggles[Random.Range(0, toggles.Count())];
        // The redraw loops end only when toggles holds at least three distinct entries.
        while (secondRandom == firstRandom)
        {
            secondRandom = toggles[Random.Range(0, toggles.Count())];
        }

        while (thirdRandom == firstRandom || thirdRandom == secondRandom)
        {
            thirdRandom = toggles[Random.Range(0, toggles.Count())];
        }
        // The queue is empty at this point, so no pick is evicted; AddToggle turns each pick on
        // and refreshes the portraits.
        ToggleManager.instance.AddToggle(firstRandom);
        ToggleManager.instance.AddToggle(secondRandom);
        ToggleManager.instance.AddToggle(thirdRandom);
    }

    public void ChangeDifficulty()
    {
        // Needs gameState from CreateNewGame; hardMode otherwise keeps the value it was created
        // with.
        gameState.hardMode = difficultyToggle.isOn;
    }

    public void ContinueGame()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
