/*
 * Builds and runs an upgrade shop screen on a shared UI panel. GenerateEvent looks up the panel's
 * controls and stores them in fields, and Event, which must run after it, fills the panel and
 * wires the leave button. When at least two of three upgrade candidates exist, each one gets an
 * offer with a preview toggle, a random price and a buy button. Otherwise AllUpgradedShop shows at
 * most one upgrade offer, followed by the ordinary cards prepared by GenerateShop. The settings
 * and gold listeners that Event and AllUpgradedShop attach are undone by handlers on the leave
 * button, which also destroys the spawned offers and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Fields such as panel, button, cards, characterID and cardID are not declared here, so they come
/// from ShopNode or above; this class assigns them and reads them back across its three coroutines.
/// </summary>
public class UpgradeShopNode : ShopNode
{
    public override IEnumerator GenerateEvent(bool mystery)
    {
        this.mystery = mystery;
        // The panel is found by name under the scene's Canvas. Transform.Find returns null for a
        // missing name, so the hierarchy must contain these exact child names or the GetComponent
        // calls that follow throw.
        panel = GameObject.Find("Canvas").transform.Find("UpgradeShopPanel").gameObject;
        button = panel.transform.Find("LeaveNodeButton").gameObject.GetComponent<Button>();
        // goldsText, cardPanel and the two AdaptativeText fields are cached here because Event,
        // AllUpgradedShop and the listeners they create read them later without looking them up
        // again.
        goldsText = panel.transform.Find("Gold").gameObject.GetComponent<Text>();
        cardPanel = panel.transform.Find("Card").gameObject;
        leaveText = button.gameObject.GetComponent<AdaptativeText>();
        nodeText = panel.transform.Find("Text").gameObject.GetComponent<AdaptativeText>();

        // Registered each time the event is generated; it refreshes the leave label and node text
        // after a language change, and is removed when the node is destroyed.
        settingsListener = delegate
        {
            leaveText.ReloadText();
            nodeText.ReloadText();
        };
        SettingsController.instance.settingsChanged.AddListener(settingsListener);


        // All setup above runs synchronously; this only pauses the coroutine for one frame before
        // it ends.
        yield return null;
    }

    /// <summary>
    /// Dereferences the fields GenerateEvent filled, so GenerateEvent must have run first. LoadShop
    /// here is paired with StopShopLoad at the end, which is reached only after every offer
    /// coroutine has been waited on.
    /// </summary>
    public override IEnumerator Event()
    {
        LoadingController.instance.LoadShop();

        // The panel and its leave button are shared between visits, so handlers left from an
        // earlier visit are cleared first. Every handler added afterwards runs when the player
        // leaves, in the order it was added.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate
        {           
            // Clearing all gold listeners in one step drops the gold label updater and every
            // buy-button availability check added below, so none of them keeps running after the
            // shop closes.
            GameController.instance.gameState.goldAmountChanged.RemoveAllListeners();
            panel.SetActive(false);
            GameController.instance.SetOccupied(false);
        });

        // The label is set once here, because the gold listener below only runs when the amount
        // next changes.
        goldsText.text = GameController.instance.gameState.golds.ToString();

        // Removes gold listeners left by earlier code before adding the label updater, so the
        // panel starts with exactly one label updater plus the per-offer checks added later.
        GameController.instance.gameState.goldAmountChanged.RemoveAllListeners();
        GameController.instance.gameState.goldAmountChanged.AddListener(delegate
        {
            goldsText.text = GameController.instance.gameState.golds.ToString();
        });

        // Rewrites the gold label after a settings change; the leave handler added just below
        // unregisters it.
        var listener3 = new UnityAction(() =>
        {
            goldsText.text = GameController.instance.gameState.golds.ToString();
        });

        SettingsController.instance.settingsChanged.AddListener(listener3);
        button.onClick.AddListener(delegate
        {
            SettingsController.instance.settingsChanged.RemoveListener(listener3);
        });

        (string, Character) cardChara1 = PlayerController.instance.GetRandomCardForUpgrade(0);
        (string, Character) cardChara2 = PlayerController.instance.GetRandomCardForUpgrade(1);
        (string, Character) cardChara3 = PlayerController.instance.GetRandomCardForUpgrade(2);

        // True when at least two of the three IDs are non-empty. Example: IDs ("a", "", "b")
        // satisfy the first-and-third pair, so offers for slots 1 and 3 are built; ("a", "", "")
        // satisfy no pair, and the shop falls back to AllUpgradedShop.
        if((!cardChara1.Item1.Equals("") && !cardChara2.Item1.Equals("")) || (!cardChara1.Item1.Equals("") && !cardChara3.Item1.Equals("")) || (!cardChara3.Item1.Equals("") && !cardChara2.Item1.Equals("")))
        {

            // Each slot yields until CreateCardGameObject's coroutine ends, so offers are added to
            // cardPanel in slot order and a slot's creation starts only after the previous one
            // finishes.
            if (!cardChara1.Item1.Equals(""))
            {
                // The callback receives the generated card object, and only its Card component is
                // used, as data for the visual on the instantiated upgrade prefab.
                yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardChara1.Item1, delegate (GameObject go)
                {
                    // The int overload of Random.Range excludes its maximum, so the price is 25 to
                    // 54 gold. The label, buy and gold-check closures below capture this one
                    // value, so they all agree on it.
                    int upgradeCost = Random.Range(25, 55);
                    GameObject cardGO = Instantiate(GameController.instance.cardUIUpgradePrefab, cardPanel.transform);
                    CardUIVisual visualUpgrade = cardGO.GetComponent<CardUIVisual>();
                    Card item = go.GetComponent<Card>();

                    Toggle upgradeButton = cardGO.GetComponentInChildren<Toggle>();
                    AdaptativeText upgradeButtonText = upgradeButton.GetComponentInChildren<AdaptativeText>();
                    // The toggle starts on, matching the true passed to SetUpInReward below, so
                    // the offer first shows the card as upgraded; switching the toggle re-renders
                    // it with the new state.
                    upgradeButton.isOn = true;
                    // The character's own entry for this card supplies the nb, nbPlay and
                    // nbDiscard counts shown on the visual. Item2 must be a PlayerCharacter or the
                    // cast throws, and the closures dereference the entry, so the character must
                    // hold one with this ID.
                    SerializableCard cardInChara = ((PlayerCharacter)cardChara1.Item2).skillCardID.Where(x => x.cardID == cardChara1.Item1).FirstOrDefault();
                    upgradeButton.onValueChanged.AddListener(delegate (bool value)
                    {
                        visualUpgrade.SetUpInReward(value, cardChara1.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    });
                    visualUpgrade.SetUpInReward(true, cardChara1.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);

                    // After a settings change this redraws with the toggle's current state rather
                    // than true, so a player who switched the preview off keeps seeing the plain
                    // card.
                    var listener = new UnityAction(() =>
                    {

                        visualUpgrade.SetUpInReward(upgradeButton.isOn, cardChara1.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        upgradeButtonText.ReloadText();
                    });

                    SettingsController.instance.settingsChanged.AddListener(listener);
                    // Each settings listener is paired with a leave handler that removes it.
                    // Without that pairing, SettingsController would keep calling into objects
                    // that the leave handlers destroy.
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener);
                    });
                    // The buy button and the price label become children of the offer, so
                    // Destroy(cardGO) on leave removes them as well. The local offsets below put
                    // the label 96 units under the button.
                    GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);

                   
                    
                    GameObject goldGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);
                    buyButtonGO.transform.localPosition = new Vector3(0, -320, 0);
                    goldGO.transform.localPosition = new Vector3(0, -416, 0);
                    Text tmpText = goldGO.GetComponent<Text>();
                    tmpText.text = upgradeCost.ToString();
                    // Rewrites the same price after a settings change; the number itself never
                    // changes while the offer exists.
                    var listener2 = new UnityAction(() =>
                    {
                        tmpText.text = upgradeCost.ToString();
                    });

                    SettingsController.instance.settingsChanged.AddListener(listener2);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener2);
                    });

                    Button buybutton = buyButtonGO.GetComponent<Button>();

                    // Runs on every gold change: the button is enabled only while gold is at least
                    // upgradeCost and the card's entry is not yet upgraded. The entry is looked up
                    // again each time, so the result follows the character's current list.
                    // Example: with cost 30, gold 40 enables it and gold 20 disables it.
                    GameController.instance.gameState.goldAmountChanged.AddListener(delegate
                    {
                        buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara1.Item2).skillCardID.Where(x => x.cardID == cardChara1.Item1).FirstOrDefault().upgraded;
                    });



                    // The handler upgrades the card on its owner's ID and then deducts the price.
                    // It disables the button directly, so the offer is off right after one
                    // purchase, whatever the gold check computes.
                    buybutton.onClick.AddListener(delegate ()
                    {
                        PlayerController.instance.UpgradeCard(cardChara1.Item1, cardChara1.Item2.ID);
                        GameController.instance.gameState.RemoveGolds(upgradeCost);
                        buybutton.interactable = false;
                    });

                    AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();
                    var listener3 = new UnityAction(() =>
                    {
                        buyAT.ReloadText();
                    });
                    // translatedText is assigned before ReloadText so the label shows the upgrade
                    // button text held by SettingsController; listener3 repeats the reload after
                    // each settings change.
                    buyAT.translatedText = SettingsController.instance.upgradeButtonTranslation;
                    buyAT.ReloadText();

                    SettingsController.instance.settingsChanged.AddListener(listener3);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener3);
                    });


                    // Sets the initial enabled state with the same rule as the gold listener,
                    // which only runs on the next gold change.
                    buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara1.Item2).skillCardID.Where(x => x.cardID == cardChara1.Item1).FirstOrDefault().upgraded;


                    // On leave the offer and its children are destroyed, and the toggle's
                    // listeners are dropped.
                    button.onClick.AddListener(delegate
                    {
                        Destroy(cardGO);
                        upgradeButton.onValueChanged.RemoveAllListeners();
                    });
                }));
            }

            // Slot 2 repeats the slot 1 construction with cardChara2. A change to the layout,
            // price range or buy rules of one slot must be made in all three blocks and in
            // AllUpgradedShop as well.
            if (!cardChara2.Item1.Equals(""))
            {
                yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardChara2.Item1, delegate (GameObject go)
                {
                    // Each slot draws its own price, so the offers on one visit can cost different
                    // amounts.
                    int upgradeCost = Random.Range(25, 55);
                    GameObject cardGO = Instantiate(GameController.instance.cardUIUpgradePrefab, cardPanel.transform);
                    CardUIVisual visualUpgrade = cardGO.GetComponent<CardUIVisual>();
                    Card item = go.GetComponent<Card>();

                    Toggle upgradeButton = cardGO.GetComponentInChildren<Toggle>();
                    AdaptativeText upgradeButtonText = upgradeButton.GetComponentInChildren<AdaptativeText>();
                    upgradeButton.isOn = true;
                    SerializableCard cardInChara = ((PlayerCharacter)cardChara2.Item2).skillCardID.Where(x => x.cardID == cardChara2.Item1).FirstOrDefault();
                    upgradeButton.onValueChanged.AddListener(delegate (bool value)
                    {
                        visualUpgrade.SetUpInReward(value, cardChara2.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    });
                    visualUpgrade.SetUpInReward(true, cardChara2.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    var listener = new UnityAction(() =>
                    {
                        visualUpgrade.SetUpInReward(upgradeButton.isOn, cardChara2.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        upgradeButtonText.ReloadText();
                    });

                    SettingsController.instance.settingsChanged.AddListener(listener);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener);
                    });

                    GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);



                    GameObject goldGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);
                    buyButtonGO.transform.localPosition = new Vector3(0, -320, 0);
                    goldGO.transform.localPosition = new Vector3(0, -416, 0);
                    Text tmpText = goldGO.GetComponent<Text>();
                    tmpText.text = upgradeCost.ToString();
                    var listener2 = new UnityAction(() =>
                    {
                        tmpText.text = upgradeCost.ToString();
                    });

                    SettingsController.instance.settingsChanged.AddListener(listener2);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener2);
                    });

                    Button buybutton = buyButtonGO.GetComponent<Button>();
                    // Each offer adds its own gold listener, so with three offers a gold change
                    // re-evaluates three buy buttons; the leave handler's RemoveAllListeners drops
                    // them all together.
                    GameController.instance.gameState.goldAmountChanged.AddListener(delegate
                    {
                        buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara2.Item2).skillCardID.Where(x => x.cardID == cardChara2.Item1).FirstOrDefault().upgraded;
                    });

                    buybutton.onClick.AddListener(delegate ()
                    {
                        PlayerController.instance.UpgradeCard(cardChara2.Item1, cardChara2.Item2.ID);
                        GameController.instance.gameState.RemoveGolds(upgradeCost);
                        buybutton.interactable = false;
                    });

                    AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();
                    var listener3 = new UnityAction(() =>
                    {
                        buyAT.ReloadText();
                    });
                    buyAT.translatedText = SettingsController.instance.upgradeButtonTranslation;
                    buyAT.ReloadText();

                    SettingsController.instance.settingsChanged.AddListener(listener3);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener3);

                    });


                    buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara2.Item2).skillCardID.Where(x => x.cardID == cardChara2.Item1).FirstOrDefault().upgraded;

                    button.onClick.AddListener(delegate
                    {
                        Destroy(cardGO);
                        upgradeButton.onValueChanged.RemoveAllListeners();
                    });
                }));
            }

            // Slot 3 is the same construction again, with cardChara3.
            if (!cardChara3.Item1.Equals(""))
            {
                yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardChara3.Item1, delegate (GameObject go)
                {
                    int upgradeCost = Random.Range(25, 55);
                    GameObject cardGO = Instantiate(GameController.instance.cardUIUpgradePrefab, cardPanel.transform);
                    CardUIVisual visualUpgrade = cardGO.GetComponent<CardUIVisual>();
                    Card item = go.GetComponent<Card>();

                    Toggle upgradeButton = cardGO.GetComponentInChildren<Toggle>();
                    AdaptativeText upgradeButtonText = upgradeButton.GetComponentInChildren<AdaptativeText>();
                    upgradeButton.isOn = true;
                    SerializableCard cardInChara = ((PlayerCharacter)cardChara3.Item2).skillCardID.Where(x => x.cardID == cardChara3.Item1).FirstOrDefault();
                    upgradeButton.onValueChanged.AddListener(delegate (bool value)
                    {
                        visualUpgrade.SetUpInReward(value, cardChara3.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    });
                    visualUpgrade.SetUpInReward(true, cardChara3.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    var listener = new UnityAction(() =>
                    {
                        visualUpgrade.SetUpInReward(upgradeButton.isOn, cardChara3.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        upgradeButtonText.ReloadText();
                    });
                    SettingsController.instance.settingsChanged.AddListener(listener);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener);
                    });
                    GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);



                    GameObject goldGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);
                    buyButtonGO.transform.localPosition = new Vector3(0, -320, 0);
                    goldGO.transform.localPosition = new Vector3(0, -416, 0);
                    Text tmpText = goldGO.GetComponent<Text>();
                    tmpText.text = upgradeCost.ToString();
                    var listener2 = new UnityAction(() =>
                    {
                        tmpText.text = upgradeCost.ToString();
                    });

                    SettingsController.instance.settingsChanged.AddListener(listener2);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener2);
                    });

                    Button buybutton = buyButtonGO.GetComponent<Button>();
                    GameController.instance.gameState.goldAmountChanged.AddListener(delegate
                    {
                        buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara3.Item2).skillCardID.Where(x => x.cardID == cardChara3.Item1).FirstOrDefault().upgraded;
                    });

                    buybutton.onClick.AddListener(delegate ()
                    {
                        PlayerController.instance.UpgradeCard(cardChara3.Item1, cardChara3.Item2.ID);
                        GameController.instance.gameState.RemoveGolds(upgradeCost);
                        buybutton.interactable = false;
                    });

                    AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();
                    var listener3 = new UnityAction(() =>
                    {
                        buyAT.ReloadText();
                    });
                    buyAT.translatedText = SettingsController.instance.upgradeButtonTranslation;
                    buyAT.ReloadText();

                    SettingsController.instance.settingsChanged.AddListener(listener3);
                    button.onClick.AddListener(delegate
                    {
                        SettingsController.instance.settingsChanged.RemoveListener(listener3);
                    });


                    // Initial enabled state for slot 3, computed with the same rule as its gold
                    // listener.
                    buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara3.Item2).skillCardID.Where(x => x.cardID == cardChara3.Item1).FirstOrDefault().upgraded;

                    button.onClick.AddListener(delegate
                    {
                        Destroy(cardGO);
                        upgradeButton.onValueChanged.RemoveAllListeners();
                    });
                }));
            }
        }
        else
        {
            // Fallback when fewer than two upgrade candidates exist. Event waits for it to finish,
            // so StopShopLoad below runs only after all of its offers exist.
            yield return StartCoroutine(AllUpgradedShop());
        }
        LoadingController.instance.StopShopLoad();
        yield return null;
    }


    /// <summary>
    /// Builds a mixed shop: at most one upgrade offer, then one purchase offer per entry in cards.
    /// It relies on the leave button and gold wiring that Event set up, so it must only run from
    /// within Event after that wiring.
    /// </summary>
    private IEnumerator AllUpgradedShop()
    {
        // cards is replaced by an empty collection before GenerateShop runs, so entries from an
        // earlier visit are not offered again. The loop below offers whatever the collection holds
        // once GenerateShop has completed.
        cards = new();
        yield return StartCoroutine(GenerateShop());
        // The single upgrade offer is built only when AllCardsUpgraded returns false; otherwise
        // the shop holds only the ordinary cards.
        if (!PlayerController.instance.AllCardsUpgraded())
        {
            (string, Character) cardChara = PlayerController.instance.GetRandomCardForUpgrade();
            // The pick is stored in the fields characterID and cardID. The closures below read
            // these fields when they run, not when they are created, so buying and the gold check
            // use whatever the fields hold at that moment.
            characterID = cardChara.Item2.ID;
            cardID = cardChara.Item1;
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardID, delegate (GameObject go)
            {
                // With the maximum excluded, this price is 35 to 64 gold, a higher range than the
                // 25 to 54 used for Event's offers.
                int upgradeCost = Random.Range(35, 65);
                GameObject cardGO = Instantiate(GameController.instance.cardUIUpgradePrefab, cardPanel.transform);
                CardUIVisual visualUpgrade = cardGO.GetComponent<CardUIVisual>();
                Card item = go.GetComponent<Card>();

                Toggle upgradeButton = cardGO.GetComponentInChildren<Toggle>();
                AdaptativeText upgradeButtonText = upgradeButton.GetComponentInChildren<AdaptativeText>();
                upgradeButton.isOn = true;
                SerializableCard cardInChara = ((PlayerCharacter)cardChara.Item2).skillCardID.Where(x => x.cardID == cardID).FirstOrDefault();
                upgradeButton.onValueChanged.AddListener(delegate (bool value)
                {
                    visualUpgrade.SetUpInReward(value, cardChara.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                });
                visualUpgrade.SetUpInReward(true, cardChara.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);

                var listener = new UnityAction(() =>
                {

                    visualUpgrade.SetUpInReward(upgradeButton.isOn, cardChara.Item2, item, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                    upgradeButtonText.ReloadText();
                });

                SettingsController.instance.settingsChanged.AddListener(listener);
                button.onClick.AddListener(delegate
                {
                    SettingsController.instance.settingsChanged.RemoveListener(listener);
                });

                GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);
                GameObject goldGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);
                // Same offsets as Event's upgrade offers: the button at -320 and the price label
                // 96 units lower.
                buyButtonGO.transform.localPosition = new Vector3(0, -320, 0);
                goldGO.transform.localPosition = new Vector3(0, -416, 0);
                Text tmpText = goldGO.GetComponent<Text>();
                tmpText.text = upgradeCost.ToString();
                var listener2 = new UnityAction(() =>
                {
                    tmpText.text = upgradeCost.ToString();
                });
                SettingsController.instance.settingsChanged.AddListener(listener2);
                button.onClick.AddListener(delegate
                {
                    SettingsController.instance.settingsChanged.RemoveListener(listener2);
                });

                Button buybutton = buyButtonGO.GetComponent<Button>();
                GameController.instance.gameState.goldAmountChanged.AddListener(delegate
                {
                    buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost && !((PlayerCharacter)cardChara.Item2).skillCardID.Where(x => x.cardID == cardID).FirstOrDefault().upgraded;
                });

                // Uses the stored fields rather than the tuple for the upgrade call, then deducts
                // the price and disables the button directly.
                buybutton.onClick.AddListener(delegate ()
                {
                    PlayerController.instance.UpgradeCard(cardID, characterID);
                    GameController.instance.gameState.RemoveGolds(upgradeCost);
                    buybutton.interactable = false;
                });

                AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();
                var listener3 = new UnityAction(() =>
                {
                    buyAT.ReloadText();
                });
                buyAT.translatedText = SettingsController.instance.upgradeButtonTranslation;
                buyAT.ReloadText();

                SettingsController.instance.settingsChanged.AddListener(listener3);
                button.onClick.AddListener(delegate
                {
                    SettingsController.instance.settingsChanged.RemoveListener(listener3);
                });


                // The initial state tests gold only; the upgraded check in the listener above
                // comes into play from the next gold change on.
                buybutton.interactable = GameController.instance.gameState.golds >= upgradeCost;


                button.onClick.AddListener(delegate
                {
                    Destroy(cardGO);
                    upgradeButton.onValueChanged.RemoveAllListeners();
                });
            }));
        }
        // Each entry pairs the card to sell (key) with its price in gold (value); each one is
        // created and placed in turn, in the collection's enumeration order.
        foreach (KeyValuePair<SerializableCard, int> item in cards)
        {
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(item.Key.cardID, delegate (GameObject go)
            {

                // Uses cardUIPrefab instead of the upgrade prefab. Its RewardToggleManager lets
                // the player choose which character receives the card, and SetUpCharacters must
                // run before selected is read below.
                GameObject cardGO = Instantiate(GameController.instance.cardUIPrefab, cardPanel.transform);
                CardUIVisual cardVisual = cardGO.GetComponent<CardUIVisual>();
                Card card = go.GetComponent<Card>();

                RewardToggleManager rewardManager = cardGO.GetComponentInChildren<RewardToggleManager>();
                rewardManager.SetUpCharacters();

                GameObject buyButtonGO = Instantiate(GameController.instance.buyButtonPrefab, cardGO.transform);
                GameObject goldGO = Instantiate(GameController.instance.goldTextPrefab, cardGO.transform);
                // These offsets are lower than on upgrade offers (-448 and -544 against -320 and
                // -416), keeping the same 96-unit gap between button and label.
                buyButtonGO.transform.localPosition = new Vector3(0, -448, 0);
                goldGO.transform.localPosition = new Vector3(0, -544, 0);
                Text tmpText = goldGO.GetComponent<Text>();
                tmpText.text = item.Value.ToString();
                var listener = new UnityAction(() =>
                {
                    tmpText.text = item.Value.ToString();
                });

                SettingsController.instance.settingsChanged.AddListener(listener);
                button.onClick.AddListener(delegate
                {
                    SettingsController.instance.settingsChanged.RemoveListener(listener);
                });

                Button buybutton = buyButtonGO.GetComponent<Button>();
                // Adds the card to whichever character is selected at click time and deducts the
                // price. The button is not disabled here, so availability afterwards comes only
                // from the gold check below.
                buybutton.onClick.AddListener(delegate ()
                {
                    PlayerController.instance.AddCard((PlayerCharacter)PlayerController.instance.GetCharacter(rewardManager.selected.characterID), item.Key);
                    GameController.instance.gameState.RemoveGolds(item.Value);
                });
                // Enabled while gold is at least the price. Example: with a price of 50, a gold
                // amount of 49 disables the button and 50 enables it.
                GameController.instance.gameState.goldAmountChanged.AddListener(delegate
                {
                    buybutton.interactable = GameController.instance.gameState.golds >= item.Value;
                });

                AdaptativeText buyAT = buybutton.GetComponentInChildren<AdaptativeText>();

                var listener3 = new UnityAction(() =>
                {
                    buyAT.ReloadText();
                });
                SettingsController.instance.settingsChanged.AddListener(listener3);
                button.onClick.AddListener(delegate
                {
                    SettingsController.instance.settingsChanged.RemoveListener(listener3);
                });

                // Renders the card for the character with the given ID. If that character already
                // holds the card, its upgraded flag and counters are shown; otherwise a plain card
                // with zero counters is shown.
                var deleg = new System.Action<string>(delegate (string valeur)
                {
                    PlayerCharacter characterForReward = (PlayerCharacter)PlayerController.instance.GetCharacter(valeur);
                    //Afficher si la carte est level ou non (si non il n'y a pas les notions de upgraded, nbd,nbp)
                    SerializableCard cardInChara = characterForReward.skillCardID.Where(x => x.cardID == item.Key.cardID).FirstOrDefault();
                    // FirstOrDefault yields null when the chosen character has no entry with this
                    // card ID, which selects the plain rendering below.
                    if (cardInChara != null)
                    {
                        cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        // Each call of deleg adds another settings listener, and all of them stay
                        // until leave. On a settings change they run in the order added, so the
                        // most recently selected character's rendering is applied last and stays
                        // visible.
                        var listener = new UnityAction(() =>
                        {

                            cardVisual.SetUpInReward(cardInChara.upgraded, characterForReward, card, cardInChara.nb, cardInChara.nbPlay, cardInChara.nbDiscard);
                        });

                        SettingsController.instance.settingsChanged.AddListener(listener);
                        button.onClick.AddListener(delegate
                        {
                            SettingsController.instance.settingsChanged.RemoveListener(listener);
                        });
                    }
                    else
                    {
                        // Zero counts and false are passed because the character has no entry to
                        // read them from.
                        cardVisual.SetUpInReward(false, characterForReward, card, 0, 0, 0);
                        var listener = new UnityAction(() =>
                        {

                            cardVisual.SetUpInReward(false, characterForReward, card, 0, 0, 0);
                        });
                        SettingsController.instance.settingsChanged.AddListener(listener);
                        button.onClick.AddListener(delegate
                        {
                            SettingsController.instance.settingsChanged.RemoveListener(listener);
                        });
                    }
                });

                // Forwards later selection changes to deleg, so the visual follows the chosen
                // character.
                rewardManager.onValueChanged.AddListener(delegate (string v)
                {
                    deleg(v);
                });

                // Renders once for the initial selection; the listener above handles only later
                // changes.
                deleg(rewardManager.selected.characterID);

                // Initial enabled state; the gold listener above only runs when the gold amount
                // next changes.
                buybutton.interactable = GameController.instance.gameState.golds >= item.Value;

                // The reward toggle manager sits inside cardGO, so destroying the offer also
                // removes it and its listeners.
                button.onClick.AddListener(delegate
                {
                    Destroy(cardGO);
                });
            }));
        }
        // Pauses for one frame before the coroutine ends, after all offers have been created.
        yield return null;
    }

}
