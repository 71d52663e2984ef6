/*
 * Holds a table of card IDs to draw weights and loads card prefabs through Addressables.
 * CountCards must run first to fill the table from every asset labelled "Cards". RandomizeWeight
 * can then shuffle the table's order, and GenerateRandomCard picks one ID by weighted chance and
 * loads it as a SerializableCard through the same private loader LoadCard uses. Results reach
 * callers only through callback arguments, which the single-card loaders call only when the load
 * succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;


public class CardGenerator : MonoBehaviour
{
    public static CardGenerator instance;

    /// <summary>
    /// Card ID to draw weight; an ID seen twice keeps the last weight loaded.
    /// </summary>
    public Dictionary<string, int> cards;

    void Awake()
    {
        instance = this;
        cards = new Dictionary<string, int>();
    }

    public IEnumerator CountCards()
    {
        var handle = Addressables.LoadAssetsAsync<GameObject>("Cards", card =>
        {
            Card c = card.GetComponent<Card>();
            cards[c.ID] = c.weight;
        });

        yield return handle;
        // The handle is released once the per-asset callback has copied out each ID and weight.
        Addressables.Release(handle);
    }

    public void RandomizeWeight()
    {
        // Rebuilds the table from its entries in random order; the weights stay the same, only the
        // order the draw loop walks changes.
        cards = cards.OrderBy(x => UnityEngine.Random.Range(0, 2000000000)).ToDictionary(item => item.Key, item => item.Value);
    }

    public IEnumerator GenerateRandomCard(System.Action<SerializableCard> c)
    {
        // Falls back to the first entry when no weight brings num below zero, such as when all
        // weights are zero.
        string cardId = cards.FirstOrDefault().Key;

        int[] weights = cards.Values.ToArray();
        // Random.Range with ints excludes the maximum, so with weights 3, 1, 2 num is 0 to 5; num
        // 4 becomes 1, then 0, then -2, selecting the third card.
        int num = UnityEngine.Random.Range(0, weights.Sum());

        for (int i = 0; i < weights.Length; i++)
        {
            num -= weights[i];

            if (num < 0)
            {
                cardId = cards.ElementAt(i).Key;
                break;
            }
        }
        yield return StartCoroutine(LoadCardPrivate(cardId, c));
    }

    public IEnumerator LoadCard(string cardID, System.Action<SerializableCard> card)
    {
        yield return StartCoroutine(LoadCardPrivate(cardID, card));
    }

    private IEnumerator LoadCardPrivate(string cardID, System.Action<SerializableCard> card)
    {
        AsyncOperationHandle<GameObject> tmp = Addressables.LoadAssetAsync<GameObject>(cardID);
        yield return tmp;
        // On failure the callback is never called, so callers must not wait on it.
        if (tmp.Status == AsyncOperationStatus.Succeeded)
        {
            card(new SerializableCard(tmp.Result.GetComponent<Card>()));
        }
        yield return null;
    }

    public IEnumerator CreateCardGameObject(string cardID, System.Action<GameObject> go)
    {
        AsyncOperationHandle<GameObject> tmp = Addressables.LoadAssetAsync<GameObject>(cardID);
        yield return tmp;
        if (tmp.Status == AsyncOperationStatus.Succeeded)
        {
            go(tmp.Result);
        }
        yield return null;
    }

    public IEnumerator LoadAllCards(System.Action<GameObject> go)
    {
        var handle = Addressables.LoadAssetsAsync<GameObject>("Cards", card =>
        {
            go(card);
        });
        yield return handle;
    }
}
