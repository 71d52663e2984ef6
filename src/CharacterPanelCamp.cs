/*
 * Camp panel for one player character. SetUp records the current health, calls
 * GetHealedPercent(0.25f) and RemoveBadEffects, then writes a health line reading old / max -> new
 * / max. A listener on SettingsController's settingsChanged rebuilds that line when the language
 * changes, and End unregisters it and hides the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterPanelCamp : MonoBehaviour
{
    public PlayerCharacter character;

    public Image image;
    public Text health;

    /// <summary>
    /// Health before the camp heal, kept so that redraws after a language change still show the
    /// starting value.
    /// </summary>
    public int oldHealth;

    public List<UnityEngine.Events.UnityAction> listeners;

    /// <summary>
    /// listeners is created here, so SetUp depends on Awake having run first.
    /// </summary>
    private void Awake()
    {
        this.listeners = new List<UnityEngine.Events.UnityAction>();
    }

    public void SetUp(PlayerCharacter chara)
    {
        character = chara;

        // Clearing only drops the list's references. Listeners from an earlier SetUp stay
        // registered on settingsChanged unless End ran before this call.
        listeners.Clear();

        image.sprite = character.characterSprite;
        // Must be captured before GetHealedPercent runs, or the before and after values in the
        // text would be the same.
        oldHealth = character.health;
        character.GetHealedPercent(0.25f);
        character.RemoveBadEffects();
        var translation = SettingsController.instance.healthTranslation.Where(x => x.language == SettingsController.instance.settings.language);
        // With no entry for the current language, the French entry is used instead; First()
        // requires that entry to exist.
        if (translation.Count() == 0)
        {
            health.text = SettingsController.instance.healthTranslation.Where(x => x.language == Language.Français).First().text + "\n" + this.oldHealth + " / " + character.healthMax + " -> " + character.health + " / " + character.healthMax;
        }
        else
        {
            health.text = translation.First().text + "\n" + this.oldHealth + " / " + character.healthMax + " -> " + character.health + " / " + character.healthMax;
        }


        UnityEngine.Events.UnityAction listenerChangeHealthText = new UnityEngine.Events.UnityAction(() =>
        {
            var currentTranslation = SettingsController.instance.healthTranslation.Where(x => x.language == SettingsController.instance.settings.language);
            if (currentTranslation.Count() == 0)
            {
                health.text = SettingsController.instance.healthTranslation.Where(x => x.language == Language.Français).First().text + "\n" + this.oldHealth + " / " + character.healthMax + " -> " + character.health + " / " + character.healthMax;
            }
            else
            {
                health.text = currentTranslation.First().text + "\n" + this.oldHealth + " / " + character.healthMax + " -> " + character.health + " / " + character.healthMax;
            }
        });

        listeners.Add(listenerChangeHealthText);

        foreach (var listener in listeners)
        {
            SettingsController.instance.settingsChanged.AddListener(listener);
        }
    }

    public void End()
    {
        foreach (var listener in listeners)
        {
            SettingsController.instance.settingsChanged.RemoveListener(listener);
        }
        this.gameObject.SetActive(false);
    }
}
