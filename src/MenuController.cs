using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using TMPro;


/// <summary>
/// Controller menu
/// </summary>
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Instance of MenuController
    /// </summary>
    public static MenuController instance;
    /// <summary>
    /// The menu panel
    /// </summary>
    public GameObject menuPanel;
    /// <summary>
    /// The settings panel
    /// </summary>
    public GameObject settingsPanel;
    /// <summary>
    /// The deck panel
    /// </summary>
    public GameObject deckPanel;
    /// <summary>
    /// The Sprite of the first character
    /// </summary>
    public Image chara1;
    /// <summary>
    /// The health text of the first character
    /// </summary>
    public Text chara1Health;
    /// <summary>
    /// The RectTransform of the health bar
    /// </summary>
    public RectTransform chara1HealthBar;
    /// <summary>
    /// The shield image of the first character
    /// </summary>
    public GameObject chara1ShieldImage;
    /// <summary>
    /// The shield text of the first character
    /// </summary>
    public TextMeshProUGUI chara1Shield;
    /// <summary>
    /// The list of cards of the first character
    /// </summary>
    public Dictionary<string, CardUIVisual> chara1cards;
    /// <summary>
    /// The gameObject that will contain the card ui of the character
    /// </summary>
    public GameObject chara1Deck;
    /// <summary>
    /// The Sprite of the second character
    /// </summary>
    public Image chara2;
    /// <summary>
    /// The health text of the second character
    /// </summary>
    public Text chara2Health;
    /// <summary>
    /// The RectTransform of the health bar
    /// </summary>
    public RectTransform chara2HealthBar;
    /// <summary>
    /// The shield image of the second character
    /// </summary>
    public GameObject chara2ShieldImage;
    /// <summary>
    /// The shield text of the second character
    /// </summary>
    public TextMeshProUGUI chara2Shield;
    /// <summary>
    /// The list of cards of the second character
    /// </summary>
    public Dictionary<string, CardUIVisual> chara2cards;
    /// <summary>
    /// The gameObject that will contain the card ui of the character
    /// </summary>
    public GameObject chara2Deck;
    /// <summary>
    /// The Sprite of the third character
    /// </summary>
    public Image chara3;
    /// <summary>
    /// The health text of the third character
    /// </summary>
    public Text chara3Health;
    /// <summary>
    /// The RectTransform of the health bar
    /// </summary>
    public RectTransform chara3HealthBar;
    /// <summary>
    /// The shield image of the third character
    /// </summary>
    public GameObject chara3ShieldImage;
    /// <summary>
    /// The shield text of the third character
    /// </summary>
    public TextMeshProUGUI chara3Shield;
    /// <summary>
    /// The list of cards of the third character
    /// </summary>
    public Dictionary<string, CardUIVisual> chara3cards;
    /// <summary>
    /// The gameObject that will contain the card ui of the character
    /// </summary>
    public GameObject chara3Deck;
    /// <summary>
    /// The prefab of the cardUI
    /// </summary>
    public GameObject cardUIPrefab;
    /// <summary>
    /// The list of all panels in the game
    /// </summary>
    public List<GameObject> panels;
    /// <summary>
    /// The deck info texte
    /// </summary>
    public TextMeshProUGUI deckInfosText;
    /// <summary>
    /// The used card info texte
    /// </summary>
    public TextMeshProUGUI usedInfosText;

    private void Awake()
    {
        instance = this;
        chara1cards = new Dictionary<string, CardUIVisual>();
        chara2cards = new Dictionary<string, CardUIVisual>();
        chara3cards = new Dictionary<string, CardUIVisual>();
    }

    public void Load()
    {
        // Only cards whose character is alive and not stunned are counted, so the number shown is
        // what Draw can actually pick from, not the raw pile size.
        deckInfosText.text = PlayerController.instance.deck.Count(x => PlayerController.instance.GetCharacter(x.characterID).health > 0 && !PlayerController.instance.GetCharacter(x.characterID).stunned).ToString();
        usedInfosText.text = PlayerController.instance.used.Count(x => PlayerController.instance.GetCharacter(x.characterID).health > 0 && !PlayerController.instance.GetCharacter(x.characterID).stunned).ToString();

        // The listeners are added on every call, so calling Load more than once stacks duplicate
        // handlers on drawEvent and discardEvent.
        PlayerController.instance.drawEvent.AddListener((List<SerializableCard> cardDrawn) =>
        {
            // The drawn list is ignored here; AddCard and EndTurn invoke this event with null just
            // to force the count to refresh.
            deckInfosText.text = PlayerController.instance.deck.Count(x => PlayerController.instance.GetCharacter(x.characterID).health > 0 && !PlayerController.instance.GetCharacter(x.characterID).stunned).ToString();
        });
        PlayerController.instance.discardEvent.AddListener(() =>
        {
            usedInfosText.text = PlayerController.instance.used.Count(x => PlayerController.instance.GetCharacter(x.characterID).health > 0 && !PlayerController.instance.GetCharacter(x.characterID).stunned).ToString();
        });
    }

    /// <summary>
    /// Triggered when the player click on the menu button
    /// </summary>
    public void ClickMenu()
    {
        HelpController.instance.CloseHelp();
        deckPanel.SetActive(false);
        // While any game panel is open the menu button only toggles settings on top of it, and the
        // occupied flag is left untouched.
        if (panels.Any(x => x.activeSelf))
        {
            // The null-conditional covers the case where no battle is running and battleController
            // is unset.
            GameController.instance.battleController?.HideCharacterDetails();

            settingsPanel.SetActive(!settingsPanel.activeSelf);

            return;
        }
        else if (settingsPanel.activeSelf)
        {
            settingsPanel.SetActive(false);
            menuPanel.SetActive(true);

            return;
        }
        menuPanel.SetActive(!menuPanel.activeSelf);
        // The game counts as occupied while either the menu or settings is visible, so the flag
        // must be set after the toggle above.
        GameController.instance.SetOccupied(menuPanel.activeSelf || settingsPanel.activeSelf);
    }
    /// <summary>
    /// Triggered when the player click on a close button of any panel
    /// </summary>
    public void CloseSettings()
    {
        // The menu is shown again only when no game panel is open; a settings panel opened over a
        // game panel just closes back to that panel.
        if (!panels.Any(x => x.activeSelf))
        {
            menuPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Triggered when the player click on a close all panel of any panel
    /// </summary>
    public void CloseMenu()
    {
        // The occupied flag set when the menu opened on the map is cleared with it; over a game
        // panel the flag belongs to that panel.
        bool menuOpen = !panels.Any(x => x.activeSelf) && (menuPanel.activeSelf || settingsPanel.activeSelf);
        deckPanel.SetActive(false);
        menuPanel.SetActive(false);
        settingsPanel.SetActive(false);
        if (menuOpen)
        {
            GameController.instance.SetOccupied(false);
        }
    }

    /// <summary>
    /// Triggered when the player click on the deck button
    /// </summary>
    public void ClickDeck()
    {
        HelpController.instance.CloseHelp();
        menuPanel.SetActive(false);
        settingsPanel.SetActive(false);
        // The hand is scaled down so it does not cover the deck panel.
        HandController.instance.ScaleDown();
        StartCoroutine(DeckLoading());
    }
    /// <summary>
    /// Load the deck and all information of the characters
    /// </summary>
    private IEnumerator DeckLoading()
    {
        // The loading indicator is started before any yield, and StopDeckLoad at the end always
        // runs because every branch reaches it.
        LoadingController.instance.LoadDeck();
        chara1.sprite = PlayerController.instance.characters[0].characterSprite;
        chara2.sprite = PlayerController.instance.characters[1].characterSprite;
        chara3.sprite = PlayerController.instance.characters[2].characterSprite;
        // Each character block is separated by one frame so that building many card objects does
        // not stall a single frame.
        yield return null;
        // The cast assumes every character in the party is a PlayerCharacter; any other type would
        // throw here.
        PlayerCharacter character1 = (PlayerCharacter)PlayerController.instance.characters[0];
        chara1Health.text = character1.health.ToString() + " / " + character1.healthMax.ToString();
        // The bar is 256 units wide at full health and scales linearly, e.g. 15 of 20 health gives
        // a width of 192. A healthMax of 0 would yield NaN or infinity.
        chara1HealthBar.sizeDelta = new Vector2(256 * ((float)character1.health / (float)character1.healthMax), 64);
        chara1ShieldImage.SetActive(character1.shield > 0);
        chara1Shield.text = character1.shield.ToString();

        // Card visuals are rebuilt only when the character's card list changed since the last
        // view, so repeat opens reuse the existing objects.
        if (character1.cardChanged)
        {
            foreach (SerializableCard card in character1.skillCardID)
            {
                // Cards are keyed by cardID, so duplicate copies of one card share a single visual
                // and only nb shows the count.
                if (chara1cards.Keys.Contains(card.cardID))
                {
                    chara1cards[card.cardID].ReloadInGame(card.upgraded, character1, card.nb, card.nbPlay, card.nbDiscard);
                }
                else
                {
                    // Waiting on each creation one card at a time keeps the order of children
                    // matching the order in skillCardID.
                    yield return CardGenerator.instance.CreateCardGameObject(card.cardID, (loadedCard) =>
                    {
                        GameObject newCard = GameObject.Instantiate(cardUIPrefab, chara1Deck.transform);
                        CardUIVisual script = newCard.GetComponent<CardUIVisual>();
                        // A special card replaces the prefab's CardUIVisual with the named
                        // subclass, copying its references before the original is destroyed. The
                        // type name must resolve through Type.GetType, or AddComponent gets a null
                        // type.
                        if (card.specialCard != null && card.specialCard != string.Empty)
                        {
                            var newScript = newCard.AddComponent(Type.GetType(card.specialCard)) as CardUIVisual;
                            newScript.Copy(script);
                            Destroy(script);
                            script = newScript;
                        }
                        script.SetUpInGame(card.upgraded, character1, loadedCard.GetComponent<Card>(), card.nb, card.nbPlay, card.nbDiscard);
                        chara1cards[card.cardID] = script;
                    });
                }
            }
            // The flag is cleared only after every card is handled; if the coroutine stops
            // partway, the next opening retries the whole list.
            character1.cardChanged = false;
        }
        yield return null;
        PlayerCharacter character2 = (PlayerCharacter)PlayerController.instance.characters[1];
        chara2Health.text = character2.health.ToString() + " / " + character2.healthMax.ToString();
        chara2HealthBar.sizeDelta = new Vector2(256 * ((float)character2.health / (float)character2.healthMax), 64);
        chara2ShieldImage.SetActive(character2.shield > 0);
        chara2Shield.text = character2.shield.ToString();
        if (character2.cardChanged)
        {
            foreach (SerializableCard card in character2.skillCardID)
            {
                if (chara2cards.Keys.Contains(card.cardID))
                {
                    chara2cards[card.cardID].ReloadInGame(card.upgraded, character2, card.nb, card.nbPlay, card.nbDiscard);
                }
                else
                {
                    yield return CardGenerator.instance.CreateCardGameObject(card.cardID, (loadedCard) =>
                    {
                        GameObject newCard = GameObject.Instantiate(cardUIPrefab, chara2Deck.transform);
                        CardUIVisual script = newCard.GetComponent<CardUIVisual>();
                        if (card.specialCard != null && card.specialCard != string.Empty)
                        {
                            var newScript = newCard.AddComponent(Type.GetType(card.specialCard)) as CardUIVisual;
                            newScript.Copy(script);
                            Destroy(script);
                            script = newScript;
                        }
                        script.SetUpInGame(card.upgraded, character2, loadedCard.GetComponent<Card>(), card.nb, card.nbPlay, card.nbDiscard);
                        chara2cards[card.cardID] = script;
                    });
                }
            }
            character2.cardChanged = false;
        }
        yield return null;
        PlayerCharacter character3 = (PlayerCharacter)PlayerController.instance.characters[2];
        chara3Health.text = character3.health.ToString() + " / " + character3.healthMax.ToString();
        chara3HealthBar.sizeDelta = new Vector2(256 * ((float)character3.health / (float)character3.healthMax), 64);
        chara3ShieldImage.SetActive(character3.shield > 0);
        chara3Shield.text = character3.shield.ToString();
        if (character3.cardChanged)
        {
            foreach (SerializableCard card in character3.skillCardID)
            {
                if (chara3cards.Keys.Contains(card.cardID))
                {
                    chara3cards[card.cardID].ReloadInGame(card.upgraded, character3, card.nb, card.nbPlay, card.nbDiscard);
                }
                else
                {
                    yield return CardGenerator.instance.CreateCardGameObject(card.cardID, (loadedCard) =>
                    {
                        GameObject newCard = GameObject.Instantiate(cardUIPrefab, chara3Deck.transform);
                        CardUIVisual script = newCard.GetComponent<CardUIVisual>();
                        if (card.specialCard != null && card.specialCard != string.Empty)
                        {
                            var newScript = newCard.AddComponent(Type.GetType(card.specialCard)) as CardUIVisual;
                            newScript.Copy(script);
                            Destroy(script);
                            script = newScript;
                        }
                        script.SetUpInGame(card.upgraded, character3, loadedCard.GetComponent<Card>(), card.nb, card.nbPlay, card.nbDiscard);
                        chara3cards[card.cardID] = script;
                    });
                }
            }
            character3.cardChanged = false;
        }
        // The panel is toggled rather than shown, so clicking the deck button while it is open
        // closes it once the data has refreshed.
        deckPanel.SetActive(!deckPanel.activeSelf);
        yield return null;
        // Stopping the load one frame after activation lets the panel render its first frame under
        // the loading screen.
        LoadingController.instance.StopDeckLoad();
    }
}
