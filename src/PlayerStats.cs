/*
 * Singleton panel that shows the player's node depth, gold and experience, read from
 * GameController's game state, with labels from SettingsController translations.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStats : MonoBehaviour
{
    public static PlayerStats instance;
    public GameObject panel;
    public Text goldsText, nodeText, experienceText;
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Once this runs, every settingsChanged event redraws all three texts. Each call registers one
    /// more listener.
    /// </summary>
    public void LoadListener()
    {
        SettingsController.instance.settingsChanged.AddListener(() =>
        {
            UpdateEverything();
        });
    }

    /// <summary>
    /// When no depth label exists for the current language, the Français entry is used instead. The
    /// text reads label, a newline, then "gameDepth - levelDepth", for example "2 - 5".
    /// </summary>
    public void UpdateNode()
    {
        var translationDepth = SettingsController.instance.gameDepthTranslation.Where(x => x.language == SettingsController.instance.settings.language);
        if (translationDepth.Count() == 0)
        {
            nodeText.text = SettingsController.instance.gameDepthTranslation.Where(x => x.language == Language.Français).First().text + "\n" + GameController.instance.gameState.gameDepth.ToString() + " - " + GameController.instance.gameState.levelDepth.ToString();
            return;
        }
        nodeText.text = translationDepth.First().text + "\n" + GameController.instance.gameState.gameDepth.ToString() + " - " + GameController.instance.gameState.levelDepth.ToString();
    }

    public void UpdateGolds()
    {
        goldsText.text = GameController.instance.gameState.golds.ToString();
    }

    /// <summary>
    /// Uses the same language fallback as UpdateNode. The experience total is shown out of a fixed
    /// 10.
    /// </summary>
    public void UpdateExperience()
    {
        var translationExperience = SettingsController.instance.experienceTranslation.Where(x => x.language == SettingsController.instance.settings.language);
        if (translationExperience.Count() == 0)
        {
            experienceText.text = SettingsController.instance.experienceTranslation.Where(x => x.language == Language.Français).First().text + "\n" + GameController.instance.gameState.experience.ToString() + " / 10";
            return;
        }
        experienceText.text = translationExperience.First().text + "\n" + GameController.instance.gameState.experience.ToString() + " / 10";
    }

    /// <summary>
    /// Refreshes the texts before activating the panel, so it never opens with stale values.
    /// </summary>
    public void Show()
    {
        UpdateEverything();
        panel.SetActive(true);
    }
    public void Hide()
    {
        panel.SetActive(false);
    }
    public void UpdateEverything()
    {
        UpdateNode();
        UpdateGolds();
        UpdateExperience();
    }
}
