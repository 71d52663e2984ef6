/*
 * Fills a card library screen. On enable it calls LoadingController.LoadDeck, and only on first
 * use does it instantiate the prefab for each card the generator loads, copying that card's data
 * into it. Later enables reuse the cached list. The sort dropdown is then filled with the options
 * for the current language, and the chosen order sets each card's position under cardsTransform.
 * StopDeckLoad is called at the end of every pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardLibrary : MonoBehaviour
{
    public Transform cardsTransform;
    public List<CardUIVisual> cards;
    public Dropdown dropdown;
    public List<DropdownOptionLanguage> options;
    public GameObject cardPrefab;

    private void OnEnable()
    {
        LoadingController.instance.LoadDeck();

        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        // A filled list means the cards were built on an earlier enable, so only the sorting runs
        // again.
        if (cards == null || cards.Count() == 0)
        {
            cards = new List<CardUIVisual>();

            // Yielding on the generator's coroutine delays LoadSelector until the generator
            // finishes, so the sort sees all the cards.
            yield return StartCoroutine(CardGenerator.instance.LoadAllCards(
                 gameobject =>
                {
                    Card loadedCard = gameobject.GetComponent<Card>();

                    GameObject cardObj = Instantiate(cardPrefab, cardsTransform);
                    Card toLoad = cardObj.GetComponent<Card>();

                    CardUIVisual card = cardObj.GetComponent<CardUIVisual>();

                    // The data is copied before the name is read, because the name comes from the
                    // copied card's entry.
                    toLoad.Copy(loadedCard);
                    cardObj.name = toLoad.GetCardEntry(false).name;
                    card.VisualMainMenu();
                    cards.Add(card);
                }));
        }

        LoadSelector();
    }

    private void LoadSelector()
    {
        dropdown.ClearOptions();
        // Only the option set whose language matches the current setting is added to the dropdown.
        dropdown.options.AddRange(options.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().options);

        dropdown.RefreshShownValue();

        OnSelectorChange();
    }

    public void OnSelectorChange()
    {
        int selected = dropdown.value;

        // Index 0 sorts by name and 1 by cost; any other index keeps the current order.
        switch (selected)
        {
            case 0: //in alphabetical order
                cards = cards.OrderBy(x => x.card.GetCardEntry(false).name).ToList();
                break;

            case 1: //in cost order
                cards = cards.OrderBy(x => x.card.cost).ToList();
                break;
        }

        // Setting each sibling index to i makes the child order under cardsTransform follow the
        // sorted list.
        for (int i = 0; i < cards.Count(); i++)
        {
            cards[i].gameObject.transform.SetSiblingIndex(i);
            cards[i].VisualMainMenu();
        }
        LoadingController.instance.StopDeckLoad();
    }
}
