/*
 * Runs a shop visit on the shared ShopPanel. GenerateEvent binds the panel's widgets. Event then
 * resets the leave button and waits for GenerateShop to fill cards with prices. After that it
 * builds one UI card per offer, plus an upgrade offer when some owned card is not yet upgraded.
 * Each built card hooks settingsChanged, goldAmountChanged and its own controls. Leaving removes
 * the settingsChanged hooks one by one and clears goldAmountChanged wholesale. LoadShop and
 * StopShopLoad bracket the building.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop stop. It offers random cards at random prices, plus at most one paid upgrade. Every
/// listener its visit adds is removed, and every card it creates is destroyed, through the leave
/// button; the settings listener of GenerateEvent goes when the node is destroyed.
/// </summary>
public class ShopNode : Node
{    
    /// <summary>
    /// Widgets found under ShopPanel by GenerateEvent; Event uses them, so GenerateEvent has to run
    /// first.
    /// </summary>
    public Text goldsText;
    public Button button;
    public GameObject cardPanel;
    public int nbCardToGenerate;
    /// <summary>
    /// Offered cards mapped to their price of 20 to 39 gold; GenerateShop fills this and Event
    /// lists it.
    /// </summary>
    public Dictionary<SerializableCard, int> cards;
    /// <summary>
    /// Card and owning character of the upgrade offer, set by Event when some card can still be
    /// upgraded.
    /// </summary>
    public string cardID;
    public string characterID;
    public AdaptativeText leaveText;
    public AdaptativeText nodeText;

    void Start()
    {
        // Fills sprites in GetNodeSprite's state order (base, selectable, hover, presence), taking
        // the mystery set when mystery is true, and then shows the base one.
        if(mystery)
        {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery",0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery",1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery",2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Mystery",3));
        }
        else
        {
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Shop",0));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Shop",1));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Shop",2));
            sprites.Add(NodeGenerator.instance.GetNodeSprite("Shop",3));
        }
        spriteRenderer.sprite = sprites[0];
    }

    /// <summary>
    /// Looks up the shared shop UI by object name under the Canvas. Those names must match the
    /// scene hierarchy. The settings listener it adds is removed when the node is destroyed.
    /// </summary>
    public override IEnumerator GenerateEvent(bool mystery)
    {
        this.mystery = mystery;
        panel = GameObject.Find("Canvas").transform.Find("ShopPanel").gameObject;
        button = panel.transform.Find("LeaveNodeButton").gameObject.GetComponent<Button>();
        goldsText = panel.transform.Find("Gold").gameObject.GetComponent<Text>();
        cardPanel = panel.transform.Find("Card").gameObject;
        cards = new Dictionary<SerializableCard, int>();
        leaveText = button.gameObject.GetComponent<AdaptativeText>();
        nodeText = panel.transform.Find("Text").gameObject.GetComponent<AdaptativeText>();

        settingsListener = () => {
            leaveText.ReloadText();
            nodeText.ReloadText();
        };
        SettingsController.instance.settingsChanged.AddListener(settingsListener);

        yield return null;
    }

    /// <summary>
    /// Builds the shop on the panel. Order matters: the leave button is cleared before anything
    /// adds to it, and cards are generated before they are listed.
    /// </summary>
    public override IEnumerator Event()
    {
        LoadingController.instance.LoadShop();

       
        // The button belongs to the shared panel, so listeners from an earlier visit are dropped
        // first. The first new listener clears goldAmountChanged, hides the panel and calls
        // SetOccupied(false).
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            GameController.instance.gameState.goldAmountChanged.RemoveAllListeners();
            panel.SetActive(false);
            GameController.instance.SetOccupied(false);
        });

        yield return StartCoroutine(GenerateShop());
        
        goldsText.text = GameController.instance.gameState.golds.ToString();
        UnityEngine.Events.UnityAction listener3 = new UnityEngine.Events.UnityAction(() => {goldsText.text = GameController.instance.gameState.golds.ToString();});
        SettingsController.instance.settingsChanged.AddListener(listener3);
        button.onClick.AddListener(() => {
            SettingsController.instance.settingsChanged.RemoveListener(listener3);
        });

        // Drops every goldAmountChanged listener before adding the gold label updater; the buy
        // buttons built below add theirs after it.
        GameController.instance.gameState.goldAmountChanged.RemoveAllListeners();
        GameController.instance.gameState.goldAmountChanged.AddListener(() => {goldsText.text = GameController.instance.gameState.golds.ToString();});

        // GetRandomCardForUpgrade supplies the card ID and the character holding it.
        if (!PlayerController.instance.AllCardsUpgraded())
        {
            var cardChara = PlayerController.instance.GetRandomCardForUpgrade();
            characterID = cardChara.Item2.ID;
            cardID = cardChara.Item1;
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardID, go => 
            {
                // Price of 35 to 64, since the upper bound is excluded.
                int upgradeCost = Random.Range(35,65);
                GameObject cardGO = Instantiate(GameController.instance.cardUIUpgradePrefab, cardPanel.transform);
                CardUIVisual visualUpgrade = cardGO.GetComponent<CardUIVisual>();
                Card card = go.GetComponent<Card>();
                Toggle upgradeButton = cardGO.GetComponentInChildren<Toggle>();
                AdaptativeText upgradeButtonText = upgradeButton.GetComponentInChildren<AdaptativeText>();
                // The toggle switches the preview between the upgraded card and the current card.
                // It starts on upgraded, and the listener redraws the preview on each change.
                upgradeButton.isOn = true;
                // This character's entry for the card, supplying the counts shown in the preview.
                var cardInChara = ((PlayerCharacter)cardChara.Item2).skillCardID.Where(x => x.cardID == cardID).FirstOrDefault();
                upgradeButton.onValueChanged.AddListener((bool value) => {
                    visualUpgrade.SetUpInReward(value, cardChara.Item2, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                });
                visualUpgrade.SetUpInReward(true, cardChara.Item2, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                UnityEngine.Events.UnityAction listener = new UnityEngine.Events.UnityAction(() => {
                    visualUpgrade.SetUpInReward(upgradeButton.isOn, cardChara.Item2, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    upgradeButtonText.ReloadText();
                });
                SettingsController.instance.settingsChanged.AddListener(listener);
                button.onClick.AddListener(() => {
                    SettingsController.instance.settingsChanged.RemoveListener(listener);
                });

                GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);
                GameObject buyTextGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);

                buyButtonGO.transform.localPosition = new Vector3(0, -320, 0);
                buyTextGO.transform.localPosition = new Vector3(0, -416, 0);

                Text tmpText = buyTextGO.GetComponent<Text>();
                tmpText.text = upgradeCost.ToString();

                UnityEngine.Events.UnityAction listener2 = new UnityEngine.Events.UnityAction(() => {tmpText.text = upgradeCost.ToString();});
                SettingsController.instance.settingsChanged.AddListener(listener2);
                button.onClick.AddListener(() => {
                    SettingsController.instance.settingsChanged.RemoveListener(listener2);
                });
                

                Button buybutton = buyButtonGO.GetComponent<Button>();
                // Recomputed on every gold change: the button is buyable only with enough gold and
                // while the card is still not upgraded, so after a purchase it stays off.
                GameController.instance.gameState.goldAmountChanged.AddListener(() => {buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara.Item2).skillCardID.Where(x => x.cardID == cardID).FirstOrDefault().upgraded;});

                buybutton.onClick.AddListener(() => {
                    PlayerController.instance.UpgradeCard(cardID, characterID);
                    GameController.instance.gameState.RemoveGolds(upgradeCost);
                    // Disabled at once as well, without waiting for a gold change.
                    buybutton.interactable = false;
                });

                AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();
                UnityEngine.Events.UnityAction listener3 = new UnityEngine.Events.UnityAction(() => {buyAT.ReloadText();});
                // Only the upgrade buy button gets the upgrade label; the card buy buttons keep
                // their prefab text.
                buyAT.translatedText = SettingsController.instance.upgradeButtonTranslation;
                buyAT.ReloadText();
                SettingsController.instance.settingsChanged.AddListener(listener3);
                button.onClick.AddListener(() => {
                    SettingsController.instance.settingsChanged.RemoveListener(listener3);
                });
                buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara.Item2).skillCardID.Where(x => x.cardID == cardID).FirstOrDefault().upgraded;
                // Leaving destroys the upgrade card and clears its toggle listeners.
                button.onClick.AddListener(() => {
                    Destroy(cardGO);
                    upgradeButton.onValueChanged.RemoveAllListeners();
                });                
            }));
        }         

        // Offers are built one after another, because each card creation is awaited.
        foreach(KeyValuePair<SerializableCard, int> item in cards)
        {
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(item.Key.cardID, go => 
            {
                GameObject cardGO = Instantiate(GameController.instance.cardUIPrefab, cardPanel.transform);
                CardUIVisual cardVisual = cardGO.GetComponent<CardUIVisual>();
                Card card = go.GetComponent<Card>();
                RewardToggleManager toggle = cardGO.GetComponentInChildren<RewardToggleManager>();
                // The character selected on this toggle receives the card when it is bought and
                // drives the preview.
                toggle.SetUpCharacters();

                GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);
                GameObject buyTextGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);
                buyButtonGO.transform.localPosition = new Vector3(0, -448, 0);
                buyTextGO.transform.localPosition = new Vector3(0, -544, 0);
                Text tmpText = buyTextGO.GetComponent<Text>();
                tmpText.text = item.Value.ToString();

                UnityEngine.Events.UnityAction listener = new UnityEngine.Events.UnityAction(() => {tmpText.text = item.Value.ToString();});
                SettingsController.instance.settingsChanged.AddListener(listener);
                button.onClick.AddListener(() => {
                    SettingsController.instance.settingsChanged.RemoveListener(listener);
                });

                Button buybutton = buyButtonGO.GetComponent<Button>();
                buybutton.onClick.AddListener(() => {
                    // Buying gives the card to the currently selected character and charges the
                    // listed price.
                    PlayerController.instance.AddCard((PlayerCharacter)PlayerController.instance.GetCharacter(toggle.selected.characterID), item.Key);
                    GameController.instance.gameState.RemoveGolds(item.Value);
                });
                // The button is enabled whenever gold covers the price, both on each gold change
                // and when the card is built.
                GameController.instance.gameState.goldAmountChanged.AddListener(() => {buybutton.interactable = GameController.instance.gameState.golds >= item.Value;});

                AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();
                UnityEngine.Events.UnityAction listener3 = new UnityEngine.Events.UnityAction(() => {buyAT.ReloadText();});
                SettingsController.instance.settingsChanged.AddListener(listener3);
                button.onClick.AddListener(() => {
                    SettingsController.instance.settingsChanged.RemoveListener(listener3);
                });
                // Redraws the preview for a character. If that character already holds the card,
                // the preview uses its upgrade state and counts; otherwise it shows the card not
                // upgraded, with zero counts. Each call also adds a settings listener that repeats
                // this view and is removed on leave, so every toggle change adds one more listener
                // until then.
                System.Action<string> f = (string valeur) => 
                {
                    PlayerCharacter characterForReward = (PlayerCharacter)PlayerController.instance.GetCharacter(valeur);
                    var cardInChara = characterForReward.skillCardID.Where(x => x.cardID == item.Key.cardID).FirstOrDefault();
                    if (cardInChara != null)
                    {
                        cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, card, cardInChara.nb,cardInChara.nbPlay ,cardInChara.nbDiscard);
                        UnityEngine.Events.UnityAction listener2 = new UnityEngine.Events.UnityAction(() => 
                        {
                            
                            cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, card, cardInChara.nb,cardInChara.nbPlay ,cardInChara.nbDiscard);
                        });
                        SettingsController.instance.settingsChanged.AddListener(listener2);
                        button.onClick.AddListener(() => {
                            SettingsController.instance.settingsChanged.RemoveListener(listener2);
                        });
                    }
                    else
                    {
                        cardVisual.SetUpInReward(false, characterForReward, card, 0, 0, 0);
                        UnityEngine.Events.UnityAction listener2 = new UnityEngine.Events.UnityAction(() => 
                        {
                            cardVisual.SetUpInReward(false, characterForReward, card, 0, 0, 0);
                        });
                        SettingsController.instance.settingsChanged.AddListener(listener2);
                        button.onClick.AddListener(() => 
                        {
                            SettingsController.instance.settingsChanged.RemoveListener(listener2);
                        });
                    }

                };
                toggle.onValueChanged.AddListener((string v) => 
                {
                    f(v);
                });

                // Initial preview for the default selection.
                f(toggle.selected.characterID);
                        
                buybutton.interactable = GameController.instance.gameState.golds >= item.Value;
                
                button.onClick.AddListener(() => 
                {
                    Destroy(cardGO);
                });
            }));
        }

        // Ends the loading state started by LoadShop, once every card is built.
        LoadingController.instance.StopShopLoad();

        yield return null;
    }

    /// <summary>
    /// Fills cards with distinct card IDs. Random.Range(3,5) gives 3 or 4, one less when the
    /// upgrade offer takes a slot, so the panel shows 3 or 4 cards in all.
    /// </summary>
    protected IEnumerator GenerateShop()
    {
        nbCardToGenerate = Random.Range(3,5);
        if(!PlayerController.instance.AllCardsUpgraded())
        {
            nbCardToGenerate -= 1;
        }
        for (int i = 0; i < nbCardToGenerate; i++)
        {
            yield return StartCoroutine(CardGenerator.instance.GenerateRandomCard(card => 
            {   
                // A duplicate ID is not stored. The lambda shares the loop counter, so
                // decrementing it gives the loop another pass for a replacement draw.
                if(cards.Keys.Any(x => x.cardID == card.cardID))
                {
                    i = i-1;
                }
                else
                {
                    cards[card] = Random.Range(20,40);
                }
            }));
        }

        yield return null;
    }

}
