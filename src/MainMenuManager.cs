/*
 * Stores itself as the static instance and caps the frame rate at the display's refresh rate when
 * enabled. It shows the main menu once SettingsLoaded is called.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public static MainMenuManager instance;

    public GameObject mainMenu;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        Application.targetFrameRate = Screen.currentResolution.refreshRate;
    }

    public void SettingsLoaded()
    {
        mainMenu.SetActive(true);
    }
}
