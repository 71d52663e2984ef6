/*
 * Builds and runs a chest reward, drawn with mystery sprites when the node sits behind a mystery.
 * GenerateEvent binds the shared ChestPanel widgets and starts GenerateChest, which rolls the
 * cards, the gold and whether an upgrade is offered. Event then lays out one reward card per
 * rolled card, each with a RewardToggleManager choosing which character receives it, plus an
 * upgrade card when the upgrade was rolled. Every cleanup for these cards is hooked onto the leave
 * button, and ResultChest, added last, grants the rewards. GenerateEvent must run before Event,
 * because Event reads the fields it fills.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class ChestNode : Node {

    public List<SerializableCard> cards;

    public bool cardUpgrade;

    public Button button;

    public GameObject cardRewardPanel;
    public string cardID;
    public string characterID;

    public Text goldsText;
    public int nbGold;

    public Dictionary<RewardToggleManager, SerializableCard> results;

    public AdaptativeText leaveText;
    public AdaptativeText nodeText;

    private void Start() {
        // The flag set by GenerateEvent picks the sprite set, so a chest reached through a mystery
        // node keeps its mystery look on the map.
        if (mystery) {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery", 3));
        } else {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Chest", 0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Chest", 1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Chest", 2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Chest", 3));
        }
        spriteRenderer.sprite = sprites[0];
    }

    public override IEnumerator GenerateEvent(bool mystery) {
        this.mystery = mystery;
        panel = GameObject.Find("Canvas").transform.Find("ChestPanel").gameObject;

        button = panel.transform.Find("LeaveNodeButton").gameObject.GetComponent<Button>();
        goldsText = panel.transform.Find("Gold").gameObject.GetComponent<Text>();
        cardRewardPanel = panel.transform.Find("CardRewards").gameObject;

        cards = new List<SerializableCard>();

        leaveText = button.gameObject.GetComponentInChildren<AdaptativeText>(true);
        nodeText = panel.transform.Find("Text").gameObject.GetComponent<AdaptativeText>();

        // This listener is removed when the node is destroyed.
        settingsListener = () => {
            leaveText.ReloadText();
            nodeText.ReloadText();
        };
        SettingsController.instance.settingsChanged.AddListener(settingsListener);

        results = new Dictionary<RewardToggleManager, SerializableCard>();
        StartCoroutine(GenerateChest());
        yield return null;
    }

    IEnumerator GenerateChest() {
        // Unity's integer Random.Range excludes its upper bound, so this gives 2 or 3 cards.
        int reward = UnityEngine.Random.Range(2, 4);
        // When every card is already upgraded, three cards are forced, which makes cardUpgrade
        // false so no upgrade is offered.
        if(PlayerController.instance.AllCardsUpgraded()) {
            reward = 3;
        }
        for (int i = 0; i < reward; i++) {
            // Each card is awaited before the next is requested, so cards keeps the order in which
            // they were generated.
            yield return StartCoroutine(CardGenerator.instance.GenerateRandomCard((SerializableCard card) => {
                cards.Add(card);
            }));
        }
        // Gold from 15 to 40 inclusive.
        nbGold = UnityEngine.Random.Range(15,41);
        // Two cards come with an upgrade offer and three come without one.
        cardUpgrade = reward == 2;
        yield return null;
    }

    public override IEnumerator Event() {
        LoadingController.instance.LoadChest();
        goldsText.text = nbGold.ToString();


        // Keeps the gold text refreshed on settings changes; the leave button removes this
        // listener.
        UnityEngine.Events.UnityAction listener = () => goldsText.text = nbGold.ToString();
        SettingsController.instance.settingsChanged.AddListener(listener);
        button.onClick.AddListener(() => SettingsController.instance.settingsChanged.RemoveListener(listener));

        foreach (SerializableCard item in cards) {
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(item.cardID, (GameObject go) => {
                GameObject cardGO = Instantiate(GameController.instance.cardUIPrefab, cardRewardPanel.transform);
                CardUIVisual cardVisual = cardGO.GetComponent<CardUIVisual>();

                // A card with a specialCard type name swaps the base visual for that subclass,
                // copying its state first, so every later closure must use the cardVisual variable
                // rather than the prefab component.
                if(item.specialCard != null && item.specialCard != string.Empty) {
                    CardUIVisual newVisual = cardGO.AddComponent(System.Type.GetType(item.specialCard)) as CardUIVisual;
                    newVisual.Copy(cardVisual);
                    Destroy(cardVisual);
                    cardVisual = newVisual;
                }

                RewardToggleManager rtm = cardGO.GetComponentInChildren<RewardToggleManager>();
                rtm.SetUpCharacters();
                // Re-renders the card for the chosen character. If that character already owns the
                // card, its upgraded flag and counts are shown; otherwise the card is shown
                // unupgraded with zero counts. Each call registers a new settings listener and a
                // leave-button handler that removes it.
                Action<string> deleg = (string valeur) => {
                    PlayerCharacter characterForReward = PlayerController.instance.GetCharacter(valeur) as PlayerCharacter;
                    var listCard = characterForReward.skillCardID;
                    var cardInChara = listCard.Where(x => x.cardID == item.cardID).FirstOrDefault();
                    if (cardInChara != null) {
                        cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, go.GetComponent<Card>(), cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        UnityEngine.Events.UnityAction listener = () => {
                            cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, go.GetComponent<Card>(), cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        };
                        SettingsController.instance.settingsChanged.AddListener(listener);
                        UnityEngine.Events.UnityAction secondListener = () => {
                            SettingsController.instance.settingsChanged.RemoveListener(listener);
                        };
                        button.onClick.AddListener(secondListener);
                    } else {
                        cardVisual.SetUpInReward(false, characterForReward, go.GetComponent<Card>(), 0, 0, 0);
                        UnityEngine.Events.UnityAction listener = () => {
                            cardVisual.SetUpInReward(false, characterForReward, go.GetComponent<Card>(), 0, 0, 0);
                        };
                        SettingsController.instance.settingsChanged.AddListener(listener);
                        UnityEngine.Events.UnityAction secondListener = () => {
                            SettingsController.instance.settingsChanged.RemoveListener(listener);
                        };
                        button.onClick.AddListener(secondListener);
                    }
                };
                rtm.onValueChanged.AddListener((string v) => deleg(v));
                // Initial render for whichever character the toggle manager selects by default.
                deleg(rtm.selected.characterID);
                // Keyed by toggle manager so ResultChest reads each card's final character
                // selection at leave time, not the selection made here.
                results[rtm] = item;

                UnityEngine.Events.UnityAction action = () => {
                    // Unity defers Destroy to the end of the frame, so ResultChest, which runs
                    // later in the same click, can still read the toggle managers under these
                    // objects.
                    Destroy(cardGO);
                };
                button.onClick.AddListener(action);
            }));
        }

        if (cardUpgrade) {
            // Item1 is the card ID and Item2 is the owning character; both are stored for
            // ResultChest.
            var cardChara = PlayerController.instance.GetRandomCardForUpgrade();
            characterID = cardChara.Item2.ID;
            cardID = cardChara.Item1;
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardID, (GameObject go) => {
                GameObject cardGO = Instantiate(GameController.instance.cardUIUpgradePrefab, cardRewardPanel.transform);
                CardUIVisual cardVisual = cardGO.GetComponent<CardUIVisual>();
                Card card = go.GetComponent<Card>();
                Toggle upgradeButton = cardGO.GetComponentInChildren<Toggle>();
                AdaptativeText upgradeButtonText = upgradeButton.GetComponentInChildren<AdaptativeText>();

                // The preview starts in its upgraded state.
                upgradeButton.isOn = true;

                if (card.specialCard != null && card.specialCard != string.Empty) {
                    CardUIVisual newVisual = cardGO.AddComponent(System.Type.GetType(card.specialCard)) as CardUIVisual;
                    newVisual.Copy(cardVisual);
                    Destroy(cardVisual);
                    cardVisual = newVisual;
                }

                var listCard = ((PlayerCharacter)cardChara.Item2).skillCardID;
                // The card comes from this character's own list, so the lookup is expected to find
                // it and its counts are read without a null check.
                var cardInChara = listCard.Where(x => x.cardID == cardID).FirstOrDefault();

                // The toggle only switches the preview between upgraded and unupgraded;
                // ResultChest decides on cardUpgrade and never reads this toggle.
                upgradeButton.onValueChanged.AddListener((bool value) => {
                    cardVisual.SetUpInReward(value, cardChara.Item2, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                });
                cardVisual.SetUpInReward(true, cardChara.Item2, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);

                UnityEngine.Events.UnityAction listener = () => {
                    // Re-renders from the toggle's current state so a settings change does not
                    // reset the preview.
                    cardVisual.SetUpInReward(upgradeButton.isOn, cardChara.Item2, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    upgradeButtonText.ReloadText();
                };
                SettingsController.instance.settingsChanged.AddListener(listener);

                UnityEngine.Events.UnityAction action = () => {
                    Destroy(cardGO);
                    SettingsController.instance.settingsChanged.RemoveListener(listener);
                };
                button.onClick.AddListener(action);
            }));
        }
        
        // Added after every per-card handler, so on click the card objects are torn down and their
        // listeners removed before rewards are granted.
        button.onClick.AddListener(
            () => ResultChest()
        );

        LoadingController.instance.StopChestLoad();
        yield return null;
    }

    void ResultChest() {
        foreach(var cardReward in results) {
            // Each card goes to the character whose ID its toggle manager has selected at that
            // moment.
            PlayerController.instance.AddCard(PlayerController.instance.GetCharacter(cardReward.Key.selected.characterID) as PlayerCharacter, cardReward.Value);
        }

        if (cardUpgrade) {
            PlayerController.instance.UpgradeCard(cardID, characterID);
        }

        // Clears every handler from the shared leave button so none of this chest's closures carry
        // over to the next node that uses the panel.
        button.onClick.RemoveAllListeners();
        // Gold is added to the game state first, then the stats display reads it.
        GameController.instance.gameState.AddGolds(nbGold);
        PlayerStats.instance.UpdateGolds();
    }
}
