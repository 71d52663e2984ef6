using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;


/// <summary>
/// Settings controller
/// </summary>
public class SettingsController : MonoBehaviour
{
    /// <summary>
    /// The Instance of SettingsController
    /// </summary>
    public static SettingsController instance;
    /// <summary>
    /// The actual settings
    /// </summary>
    public Settings settings;
    /// <summary>
    /// UnityEvent trggerred when settings loaded
    /// </summary>
    public UnityEvent settingsLoaded;
    /// <summary>
    /// UnityEvent trggerred when settings changed
    /// </summary>
    public UnityEvent settingsChanged;
    /// <summary>
    /// The translation list for health component
    /// </summary>
    public List<LanguageEntry> healthTranslation;
    /// <summary>
    /// The translation list for gameDepth component
    /// </summary>
    public List<LanguageEntry> gameDepthTranslation;
    /// <summary>
    /// The translation list for experience component
    /// </summary>
    public List<LanguageEntry> experienceTranslation;
    /// <summary>
    /// The translation list for upgradedtranslation component
    /// </summary>
    public List<LanguageEntry> upgradedTranslation;
    /// <summary>
    /// The translation list for notUpgradedTranslation component
    /// </summary>
    public List<LanguageEntry> notUpgradedTranslation;
    /// <summary>
    /// The translation list for playedTranslation component
    /// </summary>
    public List<LanguageEntry> playedTranslation;
    /// <summary>
    /// The translation list for discardedTranslation component
    /// </summary>
    public List<LanguageEntry> discardedTranslation;
    /// <summary>
    /// The translation list for upgradeButtonTranslation component
    /// </summary>
    public List<LanguageEntry> upgradeButtonTranslation;

    private void Awake()
    {
        instance = this;
        settingsChanged = new UnityEvent();
        // Settings are loaded in Awake so that other scripts can read them in Start.
        // settingsLoaded is not created here, so it has to come from serialization.
        settings = SettingsSerialization.LoadFromFile();
        // Listeners added later in Start will miss this invoke, so they should read settings
        // directly as well.
        settingsLoaded.Invoke();
    }
    /// <summary>
    /// Change the selected language
    /// </summary>
    /// <param name="value"> The new language</param>
    public void ChangeLanguage(Language value)
    {
        settings.language = value;
        // Cards in hand are redrawn in the new language; the null-conditional covers scenes that
        // have no hand.
        HandController.instance?.UpdateVisuals();
        settingsChanged.Invoke();
    }
    /// <summary>
    /// Save the actual settings to the default settings file
    /// </summary>
    public void SaveSettings()
    {
        SettingsSerialization.SaveToFile(settings);
    }
}
