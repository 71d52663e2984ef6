/*
 * Runs the main game flow. Awake loads the saved state. Start counts characters and cards, sets up
 * the player, then builds either a fresh seeded level or the saved one. Levels are reproduced
 * through Unity's global Random.state: the state before a level is built is kept so the same level
 * can be rebuilt, and the state after is kept to continue from. It also handles saving, game over,
 * game end and quitting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public GenericBattleController battleController;
    public GameState gameState;
    public bool occupied;

    public GameObject cardUIPrefab, cardUIUpgradePrefab, buyButtonPrefab, goldTextPrefab;

    //No save file exists
    IEnumerator LevelGenerationFirstLaunch()
    {

        // On first launch, the level comes from randomSeed.
        Random.InitState(gameState.randomSeed);
        yield return StartCoroutine(LevelGenerator.instance.CreateNewLevel(gameState.gameDepth));
        gameState.firstLaunch = false;

        // Stores the state after generation so later draws continue from here.
        gameState.lastState = Random.state;

        yield return StartCoroutine(PlayerController.instance.SetActualNode(LevelGenerator.instance.level.firstNode));
        LoadingController.instance.StopLevelLoad();
        yield return null;
    }

    IEnumerator LevelGeneration()
    {
        
        // Restores the pre-level state to rebuild the identical level, then jumps to the saved
        // state so later draws resume where the save left off.
        Random.state = gameState.stateBeforeLevelCreation;
        yield return StartCoroutine(LevelGenerator.instance.CreateNewLevel(gameState.gameDepth));
        Random.state = gameState.lastState;

        // nodes is indexed [levelDepth][nodeHeight], which puts the player back on the saved node.
        yield return StartCoroutine(PlayerController.instance.SetActualNode(LevelGenerator.instance.level.nodes[gameState.levelDepth][gameState.nodeHeight]));

        yield return StartCoroutine(CameraController.instance.SetCamera());
        LoadingController.instance.StopLevelLoad();
        yield return null;

    }

    public void NextLevel()
    {
        
        LoadingController.instance.LoadLevel();
        // Depth is incremented first, so CreateNewLevel receives the new depth.
        gameState.gameDepth++;
        StartCoroutine(NextLevelGen());
    }

    private IEnumerator NextLevelGen()
    {
        yield return StartCoroutine(CameraController.instance.ResetCamera());

        // Kept so LevelGeneration can rebuild this same level after a reload.
        gameState.stateBeforeLevelCreation = Random.state;
        yield return StartCoroutine(LevelGenerator.instance.CreateNewLevel(instance.gameState.gameDepth));
        gameState.lastState = Random.state;

        yield return StartCoroutine(PlayerController.instance.SetActualNode(LevelGenerator.instance.level.firstNode));

        // Saves only after the player stands on the new level's first node.
        Save(); 
        LoadingController.instance.StopLevelLoad();
        yield return null;
    }

    public void SetOccupied(bool b)
    {
        occupied = b;
        // Clearing occupied shows PlayerStats again; occupied also blocks camera dragging.
        if (!occupied)
        {
            PlayerStats.instance.Show();
        }
    }

    public void Save()
    {
        // Captures the current random state, characters and used cards before writing the file.
        gameState.lastState = Random.state;
        gameState.SetCharacters(PlayerController.instance.characters);
        gameState.SetUsedCards(PlayerController.instance.used);
        GameStateSerialization.SaveToFile(gameState);

    }

    private void Awake()
    {
        instance = this;
        // Caps the frame rate at the display's refresh rate.
        Application.targetFrameRate = Screen.currentResolution.refreshRate;
        gameState = GameStateSerialization.LoadFromFile();
    }

    private IEnumerator Start()
    {
        LoadingController.instance.LoadLevel();

        yield return StartCoroutine(CharacterGenerator.instance.CountCharacters());
        yield return StartCoroutine(CardGenerator.instance.CountCards());
        yield return StartCoroutine(PlayerController.instance.SetUp());

        MenuController.instance.Load();
        if (gameState.firstLaunch)
        {
            yield return StartCoroutine(LevelGenerationFirstLaunch());
        }
        else
        {
            yield return StartCoroutine(LevelGeneration());
        }


        PlayerStats.instance.Show();
    }

    public void DoGameOver()
    {
        // Saves the flagged state and then shows the game-over screen. DoGameEnd only saves,
        // because BossBattleController.EndBattle starts the victory screen itself.
        gameState.gameOver = true;
        GameStateSerialization.SaveToFile(gameState);
        StartCoroutine(EndGameController.instance.GameOver());
    }

    public void DoGameEnd()
    {
        gameState.gameOver = true;
        GameStateSerialization.SaveToFile(gameState);
    }
    public void Quit()
    {
        Application.Quit();
    }

    public void SaveToMainMenu()
    {
        Save();
        SceneManager.LoadScene("MainMenu");
    }
    public void SaveAndQuit()
    {
        Save();
        Quit();
    }
}
