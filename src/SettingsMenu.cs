/*
 * Settings screen whose language dropdown drives SettingsController and reloads every listed
 * AdaptativeText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    public static SettingsMenu instance;
    public Dropdown languageDropdown;
    public List<AdaptativeText> adaptativeTexts;
    private void Awake()
    {
        instance = this;
        languageDropdown.onValueChanged.AddListener(ChangeLanguage);
    }

    private void OnEnable()
    {
        // The dropdown index must match the Language enum's integer value. Setting a different
        // value fires onValueChanged, which runs ChangeLanguage.
        languageDropdown.value = (int)SettingsController.instance.settings.language;
    }

    public void ChangeLanguage(int value)
    {
        SettingsController.instance.ChangeLanguage((Language)value);
        foreach (AdaptativeText at in adaptativeTexts)
        {
            at.ReloadText();
        }
    }
}
