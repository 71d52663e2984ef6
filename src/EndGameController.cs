/*
 * Builds the end-of-run screen. Victory and GameOver both show loading, run CardStats to fill the
 * shared stats panel, then reparent that panel under their own panel and show it. CardStats fills
 * three fixed slots from characters 0, 1 and 2 of PlayerController. Each slot gets a portrait,
 * health text and bar, shield, and one card UI per skillCardID entry created through
 * CardGenerator. It needs at least three characters, each castable to PlayerCharacter.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndGameController : MonoBehaviour
{
    public static EndGameController instance;

    public GameObject endGamePanel, gameOverPanel, statsPanel;

    public Image chara1;
    public Text chara1Health;
    public RectTransform chara1HealthBar;
    public GameObject chara1ShieldImage;
    public TextMeshProUGUI chara1Shield;
    /// <summary>
    /// Keyed by card ID, so a repeated ID overwrites the earlier entry while both UI objects stay
    /// in the deck.
    /// </summary>
    public Dictionary<string, CardUIVisual> chara1cards;
    public GameObject chara1Deck;

    public Image chara2;
    public Text chara2Health;
    public RectTransform chara2HealthBar;
    public GameObject chara2ShieldImage;
    public TextMeshProUGUI chara2Shield;
    public Dictionary<string, CardUIVisual> chara2cards;
    public GameObject chara2Deck;

    public Image chara3;
    public Text chara3Health;
    public RectTransform chara3HealthBar;
    public GameObject chara3ShieldImage;
    public TextMeshProUGUI chara3Shield;
    public Dictionary<string, CardUIVisual> chara3cards;
    public GameObject chara3Deck;

    public GameObject cardUIPrefab;


    private void Awake()
    {
        instance = this;
        // Created in Awake so CardStats can write into them.
        chara1cards = new Dictionary<string, CardUIVisual>();
        chara2cards = new Dictionary<string, CardUIVisual>();
        chara3cards = new Dictionary<string, CardUIVisual>();
    }
    public IEnumerator Victory()
    {
        LoadingController.instance.LoadVictory();
        yield return StartCoroutine(CardStats());
        endGamePanel.SetActive(true);
        // One statsPanel object is shared by both end panels; SetParent moves it under this one.
        statsPanel.transform.SetParent(endGamePanel.transform);
        statsPanel.SetActive(true);

        LoadingController.instance.StopVictoryLoad();
    }

    public IEnumerator GameOver()
    {
        LoadingController.instance.LoadGameOver();
        yield return StartCoroutine(CardStats());
        gameOverPanel.SetActive(true);
        statsPanel.transform.SetParent(gameOverPanel.transform);
        statsPanel.SetActive(true);

        LoadingController.instance.StopGameOverLoad();
    }

    private IEnumerator CardStats()
    {
        chara1.sprite = PlayerController.instance.characters[0].characterSprite;
        chara2.sprite = PlayerController.instance.characters[1].characterSprite;
        chara3.sprite = PlayerController.instance.characters[2].characterSprite;
        // Yields a frame between sections, spreading the work over several frames.
        yield return null;


        var chara = (PlayerCharacter)PlayerController.instance.characters[0];
        chara1Health.text = chara.health + " / " + chara.healthMax;
        // Bar width is 256 times the health fraction at a fixed height of 64. For example, 30 of
        // 120 health gives a width of 64.
        chara1HealthBar.sizeDelta = new Vector2(256 * (float)chara.health / (float)chara.healthMax, 64);
        // The shield icon appears only for a positive shield, but the number is written either
        // way.
        chara1ShieldImage.SetActive(chara.shield > 0);
        chara1Shield.text = chara.shield.ToString();

        foreach (var card_ in chara.skillCardID)
        {
            // Each card is requested in turn. The callback instantiates a card UI under this
            // character's deck and passes the upgrade flag and the nb, nbPlay and nbDiscard
            // counts.
            yield return CardGenerator.instance.CreateCardGameObject(card_.cardID, (loadedCard) =>
            {
                CardUIVisual card = Instantiate(cardUIPrefab, chara1Deck.transform).GetComponent<CardUIVisual>();
                card.SetUpInGame(card_.upgraded, chara, loadedCard.GetComponent<Card>(), card_.nb, card_.nbPlay, card_.nbDiscard);
                chara1cards[card_.cardID] = card;
            });
        }

        yield return null;
        chara = (PlayerCharacter)PlayerController.instance.characters[1];
        chara2Health.text = chara.health + " / " + chara.healthMax;
        chara2HealthBar.sizeDelta = new Vector2(256 * (float)chara.health / (float)chara.healthMax, 64);
        chara2ShieldImage.SetActive(chara.shield > 0);
        chara2Shield.text = chara.shield.ToString();

        foreach (var card_ in chara.skillCardID)
        {
            yield return CardGenerator.instance.CreateCardGameObject(card_.cardID, (loadedCard) =>
            {
                CardUIVisual card = Instantiate(cardUIPrefab, chara2Deck.transform).GetComponent<CardUIVisual>();
                card.SetUpInGame(card_.upgraded, chara, loadedCard.GetComponent<Card>(), card_.nb, card_.nbPlay, card_.nbDiscard);
                chara2cards[card_.cardID] = card;
            });

        }

        yield return null;
        chara = (PlayerCharacter)PlayerController.instance.characters[2];
        chara3Health.text = chara.health + " / " + chara.healthMax;
        chara3HealthBar.sizeDelta = new Vector2(256 * (float)chara.health / (float)chara.healthMax, 64);
        chara3ShieldImage.SetActive(chara.shield > 0);
        chara3Shield.text = chara.shield.ToString();

        foreach (var card_ in chara.skillCardID)
        {
            yield return CardGenerator.instance.CreateCardGameObject(card_.cardID, (loadedCard) =>
            {
                CardUIVisual card = Instantiate(cardUIPrefab, chara3Deck.transform).GetComponent<CardUIVisual>();
                card.SetUpInGame(card_.upgraded, chara, loadedCard.GetComponent<Card>(), card_.nb, card_.nbPlay, card_.nbDiscard);
                chara3cards[card_.cardID] = card;
            });

        }

        yield return null;
    }

}
