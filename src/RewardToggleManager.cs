/*
 * Keeps exactly one character toggle of a reward choice on, and reports the chosen character's ID
 * through onValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class RewardToggleManager : MonoBehaviour
{
    public CharToggleClick selected;
    public List<CharToggleClick> allToggles;
    public UnityEvent<string> onValueChanged;
    void Start()
    {
        foreach (var item in allToggles)
        {
            item.rtm = this;
        }
    }
    /// <summary>
    /// Fills the first N toggles, where N is the number of party characters, so allToggles needs at
    /// least that many. The first toggle then starts selected.
    /// </summary>
    public void SetUpCharacters()
    {
        for (int i = 0; i < PlayerController.instance.characters.Count(); ++i)
        {
            allToggles[i].characterID = PlayerController.instance.characters[i].ID;
            allToggles[i].characterImage.sprite = PlayerController.instance.characters[i].characterSprite;
        }
        selected = allToggles[0];
        allToggles[0].isOn = true;
    }

    /// <summary>
    /// The previous toggle is switched off before the new one is switched on. Listeners receive the
    /// new ID before selected is updated.
    /// </summary>
    public void ClickToggle(CharToggleClick changed)
    {
        selected.isOn = false;
        changed.isOn = true;
        onValueChanged.Invoke(changed.characterID);
        selected = changed;
    }
}
