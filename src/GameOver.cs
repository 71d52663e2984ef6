/*
 * Singleton registered in Awake, whose GameOverPanel call activates the game-over panel.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    public static GameOver instance;
    public GameObject panel;
    private void Awake()
    {
        instance = this;
    }
    public void GameOverPanel()
    {
        panel.SetActive(true);
    }
}
