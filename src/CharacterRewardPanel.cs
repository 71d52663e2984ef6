/*
 * Level-up reward panel for one character. SetUp levels the character up, fills a dropdown with
 * the character's not-yet-upgraded skill cards, and lets the player upgrade one of them, with
 * optional previews of the card before and after the upgrade. The cards, cardsID and cardData
 * lists stay index-aligned with the dropdown options, so the dropdown value indexes all three.
 * CreateLists must run before SetUp. SetUp registers listeners on settingsChanged that rebuild the
 * dropdown, the health line and the texts after a language change, and End removes those listeners
 * and the previews.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterRewardPanel : MonoBehaviour
{
    public PlayerCharacter character;

    public Image image;
    public Text health;
    public Dropdown cardsDropdown;
    public List<Dropdown.OptionData> cards;
    public List<string> cardsID;

    public List<GameObject> cardData;

    public Toggle showingCards;
    public AdaptativeText showingCardsText;

    public CardUIVisual cardPreUpgrade;
    public CardUIVisual cardPostUpgrade;

    public Transform cardPosition1;
    public Transform cardPosition2;

    public Text cardButtonText;
    public Button cardButton;

    public AdaptativeText adaptativeText;

    public List<UnityEngine.Events.UnityAction> listeners;

    public GameObject cardUIPrefab;
    public Transform cardRewardPanel;

    public Card chosenCard;

    /// <summary>
    /// Must run before SetUp or CardSelector, which clear and fill these lists but never create
    /// them.
    /// </summary>
    public void CreateLists()
    {
        this.cards = new List<Dropdown.OptionData>();
        this.cardsID = new List<string>();
        this.cardData = new List<GameObject>();

        this.listeners = new List<UnityEngine.Events.UnityAction>();
    }

    /// <summary>
    /// Generates each non-upgraded card in turn, waiting for each one, and adds its name, object
    /// and ID at the same index. Option i, cardData[i] and cardsID[i] therefore always describe one
    /// card.
    /// </summary>
    private IEnumerator CardSelector()
    {
        this.cardData.Clear();
        this.cards.Clear();
        this.cardsID.Clear();

        foreach (SerializableCard id in character.skillCardID)
        {
            if (!id.upgraded)
            {
                yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(id.cardID, cardGameObject =>
                {
                    Dropdown.OptionData option = new Dropdown.OptionData();
                    Card card = cardGameObject.GetComponent<Card>();
                    option.text = card.GetCardEntry(false).name;
                    this.cardData.Add(cardGameObject);
                    this.cards.Add(option);
                    this.cardsID.Add(id.cardID);
                }));
            }
        }

        // ClearOptions empties the dropdown before the new list is added, so a rebuild after a
        // language change does not duplicate entries; RefreshShownValue updates the caption.
        cardsDropdown.ClearOptions();
        cardsDropdown.options.AddRange(cards);
        cardsDropdown.RefreshShownValue();

        // With every card upgraded cardData is empty and there is no card to choose.
        chosenCard = cardData.Count > 0 ? cardData[cardsDropdown.value].GetComponent<Card>() : null;
    }

    public IEnumerator SetUp(PlayerCharacter chara)
    {
        character = chara;

        image.sprite = character.characterSprite;

        this.listeners.Clear();

        // The show-cards toggle can be used only while the character has a card left to upgrade.
        this.showingCards.interactable = !character.AllCardsUpgraded();

        yield return StartCoroutine(CardSelector());

        // Rebuilds the options when settings change so card names follow the new language. The
        // coroutine is started here but not waited for.
        UnityEngine.Events.UnityAction listenerCardSelector = new UnityEngine.Events.UnityAction(() =>
        {
            StartCoroutine(CardSelector());
        });

        this.listeners.Add(listenerCardSelector);

        // LevelUp runs once per SetUp. The text below shows "before" as the current values minus
        // 8, what a level-up adds to both health and healthMax.
        character.LevelUp();

        var translation = SettingsController.instance.healthTranslation.Where(x => x.language == SettingsController.instance.settings.language);
        if (translation.Count() == 0)
        {
            health.text = SettingsController.instance.healthTranslation.Where(x => x.language == Language.Français).First().text
                + "\n" + (character.health - 8) + " / " + (character.healthMax - 8) + " -> " + character.health + " / " + character.healthMax;
        }
        else
        {
            health.text = translation.First().text
                + "\n" + (character.health - 8) + " / " + (character.healthMax - 8) + " -> " + character.health + " / " + character.healthMax;
        }
        

        // Rewrites the health line and redraws any previews on screen with the chosen card's
        // counts.
        UnityEngine.Events.UnityAction listenerChangeCardText = new UnityEngine.Events.UnityAction(() =>
        {
            var currentTranslation = SettingsController.instance.healthTranslation.Where(x => x.language == SettingsController.instance.settings.language);
            if (currentTranslation.Count() == 0)
            {
                health.text = SettingsController.instance.healthTranslation.Where(x => x.language == Language.Français).First().text
                    + "\n" + (character.health - 8) + " / " + (character.healthMax - 8) + " -> " + character.health + " / " + character.healthMax;
            }
            else
            {
                health.text = currentTranslation.First().text
                    + "\n" + (character.health - 8) + " / " + (character.healthMax - 8) + " -> " + character.health + " / " + character.healthMax;
            }

            SerializableCard id = character.skillCardID.Where(x => x.cardID == chosenCard?.ID).FirstOrDefault();
            // Every place in this class that destroys a preview also sets it to null, so ?. skips
            // the previews while they are hidden.
            cardPreUpgrade?.SetUpInReward(false, character, chosenCard, id.nb, id.nbPlay, id.nbDiscard);
            cardPostUpgrade?.SetUpInReward(true, character, chosenCard, id.nb, id.nbPlay, id.nbDiscard);
            this.showingCardsText.ReloadText();
        });
        this.listeners.Add(listenerChangeCardText);

        // The upgrade button is enabled only when at least one card is offered.
        this.cardButton.interactable = cards.Count() > 0;

        UnityEngine.Events.UnityAction listenerChangeText = new UnityEngine.Events.UnityAction(() =>
        {
            adaptativeText.ReloadText();
        });
        this.listeners.Add(listenerChangeText);

        foreach (var listener in listeners)
        {
            SettingsController.instance.settingsChanged.AddListener(listener);
        }

        this.cardsDropdown.gameObject.SetActive(true);
        this.health.gameObject.SetActive(true);
        this.cardButton.gameObject.SetActive(true);

        yield return null;
    }

    public void UpgradeCard()
    {
        // Upgrades the card at the current dropdown index, then disables the button, so each SetUp
        // allows one upgrade.
        PlayerController.instance.UpgradeCard(cardsID[cardsDropdown.value], character.ID);
        cardButton.interactable = false;
    }

    /// <summary>
    /// When the toggle is on, instantiates two previews of the selected card under cardRewardPanel:
    /// the base form at cardPosition1 and the upgraded form at cardPosition2. When it is off,
    /// destroys them. It does not remove earlier previews, which is why ChangeCards clears them
    /// first.
    /// </summary>
    public void ShowCard()
    {
        if (showingCards.isOn)
        {
            this.chosenCard = this.cardData[cardsDropdown.value].GetComponent<Card>();

            GameObject cardUIPreUpgradeVisual = Instantiate(cardUIPrefab, this.cardRewardPanel.transform);
            this.cardPreUpgrade = cardUIPreUpgradeVisual.GetComponent<CardUIVisual>();
            // The counts come from the character's entry with the same card ID.
            SerializableCard id = character.skillCardID.Where(x => x.cardID == chosenCard.ID).FirstOrDefault();
            // A non-empty specialCard names a component type to add instead. Type.GetType must
            // resolve that type and it must derive from CardUIVisual. Copy moves the UI references
            // across before the prefab's own component is destroyed.
            if (chosenCard.specialCard != null && chosenCard.specialCard != string.Empty)
            {
                CardUIVisual newCardVisual = cardUIPreUpgradeVisual.AddComponent(System.Type.GetType(chosenCard.specialCard)) as CardUIVisual;
                newCardVisual.Copy(this.cardPreUpgrade);
                Destroy(this.cardPreUpgrade);
                this.cardPreUpgrade = newCardVisual;
            }
            this.cardPreUpgrade.SetUpInReward(false, character, chosenCard, id.nb, id.nbPlay, id.nbDiscard);
            this.cardPreUpgrade.gameObject.transform.position = this.cardPosition1.position;

            GameObject cardUIPostUpgradeVisual = Instantiate(cardUIPrefab, this.cardRewardPanel.transform);
            this.cardPostUpgrade = cardUIPostUpgradeVisual.GetComponent<CardUIVisual>();
            if (chosenCard.specialCard != null && chosenCard.specialCard != string.Empty)
            {
                CardUIVisual newCardVisual = cardUIPostUpgradeVisual.AddComponent(System.Type.GetType(chosenCard.specialCard)) as CardUIVisual;
                newCardVisual.Copy(this.cardPostUpgrade);
                Destroy(this.cardPostUpgrade);
                this.cardPostUpgrade = newCardVisual;
            }
            this.cardPostUpgrade.SetUpInReward(true, character, chosenCard, id.nb, id.nbPlay, id.nbDiscard);
            this.cardPostUpgrade.gameObject.transform.position = this.cardPosition2.position;
        }
        else
        {
            if (this.cardPreUpgrade != null)
            {
                Destroy(this.cardPreUpgrade.gameObject);
                this.cardPreUpgrade = null;
            }
            if (this.cardPostUpgrade != null)
            {
                Destroy(this.cardPostUpgrade.gameObject);
                this.cardPostUpgrade = null;
            }
        }
    }

    /// <summary>
    /// Setting isOn to false fires the toggle's onValueChanged listeners when it was on.
    /// </summary>
    public void HideCards()
    {
        if (this.cardPreUpgrade != null)
        {
            Destroy(this.cardPreUpgrade.gameObject);
            this.cardPreUpgrade = null;
        }
        if (this.cardPostUpgrade != null)
        {
            Destroy(this.cardPostUpgrade.gameObject);
            this.cardPostUpgrade = null;
        }
        this.showingCards.isOn = false;
    }

    /// <summary>
    /// Replaces the previews for the current dropdown selection; destroying first leaves only one
    /// pair.
    /// </summary>
    public void ChangeCards()
    {
        if (this.cardPreUpgrade != null)
        {
            Destroy(this.cardPreUpgrade.gameObject);
            this.cardPreUpgrade = null;
        }
        if (this.cardPostUpgrade != null)
        {
            Destroy(this.cardPostUpgrade.gameObject);
            this.cardPostUpgrade = null;
        }
        ShowCard();
    }

    /// <summary>
    /// Hides the previews and unregisters every listener that SetUp added.
    /// </summary>
    public void End()
    {
        HideCards();

        foreach (var listener in listeners)
        {
            SettingsController.instance.settingsChanged.RemoveListener(listener);
        }
    }
}
