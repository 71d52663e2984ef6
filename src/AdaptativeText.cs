/*
 * Sets a UI Text to the entry in translatedText that matches the current settings language. This
 * runs each time the component is enabled or ReloadText is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AdaptativeText : MonoBehaviour
{
    public List<LanguageEntry> translatedText;
    public Text textToAdapt;

    private void OnEnable()
    {
        ReloadText();
    }

    public void ReloadText()
    {
        var value = translatedText.Where(x => x.language == SettingsController.instance.settings.language);

        // If no entry exists for the current language, the Français entry is shown instead.
        if (value.Count() == 0)
        {
            textToAdapt.text = translatedText.Where(x => x.language == Language.Français).First().text;
            return;
        }

        textToAdapt.text = value.First().text;
    }
}
