/*
 * Holds a card's data as component fields, most in a base and an upgraded form. GetCardEntry picks
 * the text entry matching the language setting, and Copy takes another card's data into this one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class Card : MonoBehaviour
{
    // BASE
    public string ID;
    public string specialCard;
    
    public int weight;

    public List<CardEntry> cardEntries;
    public List<CardEntry> cardEntriesUpgrade;

    public int cost;
    public int costUpgraded;
    
    public CardTargeting target;
    public CardTargeting targetUpgraded;
    public bool canTargetDead;
    public bool canTargetDeadUpgraded;

    public bool usableCard;
    public bool usableCardUpgraded;
    
    public int discard;
    public int discardUpgraded;
    public bool effectOnDiscard;
    public bool effectOnDiscardUpgraded;

    public bool canBeUsedTwice;
    public bool canBeUsedTwiceUpgraded;

    // VISUALS
    public Sprite baseSprite;
    public Sprite upgradedSprite;
    public Sprite backgroundImage;
    public Sprite upgradedBackgroundImage;

    public CardEntry GetCardEntry(bool upgraded)
    {
        // The base list is searched first; when upgraded, that result is replaced by the
        // upgrade-list match, so the base match only matters for unupgraded cards.
        CardEntry entry = cardEntries.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault();
        if(upgraded){
            entry = cardEntriesUpgrade.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault();
        }

        // With no entry for the current language, the first entry of the chosen list is returned,
        // or null if that list is empty.
        if(entry == null)
        {
            if(upgraded)
            {
                return cardEntriesUpgrade.FirstOrDefault();
            }
            return cardEntries.FirstOrDefault();
        }

        return entry;
    }

    public void Copy(Card c)
    {
        this.specialCard = c.specialCard;

        // The entry lists are assigned by reference, so after Copy both cards share the same list
        // objects and a change to one shows in the other.
        this.cardEntries = c.cardEntries;
        this.cardEntriesUpgrade = c.cardEntriesUpgrade;

        this.cost = c.cost;
        this.costUpgraded = c.costUpgraded;
        
        this.canTargetDead = c.canTargetDead;
        this.canTargetDeadUpgraded = c.canTargetDeadUpgraded;

        this.usableCard = c.usableCard;
        this.usableCardUpgraded = c.usableCardUpgraded;

        this.discard = c.discard;
        this.discardUpgraded = c.discardUpgraded;
        this.effectOnDiscard = c.effectOnDiscard;
        this.effectOnDiscardUpgraded = c.effectOnDiscardUpgraded;

        this.canBeUsedTwice = c.canBeUsedTwice;
        this.canBeUsedTwiceUpgraded = c.canBeUsedTwiceUpgraded;
        
        this.baseSprite = c.baseSprite;
        this.upgradedSprite = c.upgradedSprite;
        this.backgroundImage = c.backgroundImage;
        this.upgradedBackgroundImage = c.upgradedBackgroundImage;
    }
}
