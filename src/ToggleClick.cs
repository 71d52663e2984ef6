/*
 * Character selection toggle with its own click handling. A click adds or removes the character
 * through ToggleManager, then shows its portrait, description and skill cards in the GameCreator
 * panel. The first view loads the character and builds the card objects, caching the counts,
 * sprite and description. Later views reuse that cache. A static flag stops every toggle from
 * reacting while one click is still being handled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToggleClick : Toggle
{
    public string characterID;
    public Image characterImage;

    /// <summary>
    /// Static, so it is shared by every toggle instance.
    /// </summary>
    public static bool clickable = true;

    public List<GameObject> cards;
    /// <summary>
    /// The count stored for each card visual is reused when the cached cards are redrawn.
    /// </summary>
    public Dictionary<CardUIVisual, int> cardsVisual;
    public List<LanguageEntry> description;
    public Sprite sprite;
    protected override void Awake()
    {
        // Looks up the portrait image on the child named Image.
        characterImage = gameObject.transform.Find("Image").gameObject.GetComponent<Image>();
    }

    /// <summary>
    /// The base handler is not called, so isOn changes only through ToggleManager.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (clickable)
        {
            StartCoroutine(OnClick());
        }
    }

    private IEnumerator OnClick()
    {
        clickable = false;

        yield return null;

        ToggleManager.instance.AddToggle(this);

        yield return StartCoroutine(LoadCards());

        // Clicks are accepted again only after the cards have finished loading.
        clickable = true;

        yield return null;
    }

    private IEnumerator LoadCards()
    {
        // Hides whatever cards the last toggle showed before this character's cards appear.
        foreach (Transform go in GameCreator.instance.cardTransform)
        {
            go.gameObject.SetActive(false);
        }

        yield return null;

        // A non-empty list means the cards were built on an earlier click.
        if (cards.Count > 0)
        {
            GameCreator.instance.characterSprite.sprite = sprite;
            GameCreator.instance.characterSprite.gameObject.SetActive(true);
            GameCreator.instance.characterDescriptionText.text = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
            GameCreator.instance.characterDescriptionText.gameObject.SetActive(true);
            foreach (var card in cardsVisual)
            {
                // Each cached card is redrawn with its stored count one at a time, and the cards
                // are shown only after all are redrawn.
                yield return StartCoroutine(card.Key.VisualGameCreation(card.Value, card.Key.card.ID, true));
            }
            yield return null;
            foreach (var card in cards)
            {
                card.SetActive(true);
            }
        }
        else
        {
            cardsVisual = new Dictionary<CardUIVisual, int>();

            yield return StartCoroutine(CharacterGenerator.instance.LoadCharacter(characterID,
                go =>
                {
                    PlayerCharacter pc = go.GetComponent<PlayerCharacter>();
                    description = pc.characterDescription;
                    GameCreator.instance.characterDescriptionText.text = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                    GameCreator.instance.characterDescriptionText.gameObject.SetActive(true);
                    sprite = pc.characterSprite;
                    GameCreator.instance.characterSprite.sprite = sprite;
                    GameCreator.instance.characterSprite.gameObject.SetActive(true);
                    foreach (var card in pc.skillCardID)
                    {
                        GameObject cardObj = Instantiate(GameCreator.instance.cardUIPrefab, GameCreator.instance.cardTransform);
                        CardUIVisual cardui = cardObj.GetComponent<CardUIVisual>();
                        // Unlike the cached path, these visual coroutines are started here but not
                        // waited on.
                        StartCoroutine(cardui.VisualGameCreation(card.nb, card.cardID, true));
                        cardsVisual[cardui] = card.nb;
                        cards.Add(cardObj);
                    }
                }));

            yield return null;
        }
    }
}
