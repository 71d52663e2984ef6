/*
 * Builds, lays out and clears the cards of the battle hand as a scene singleton. StartBattle
 * subscribes DrawCards to the player's draw event and EndBattle unsubscribes it and removes every
 * card. DrawCards runs a coroutine that creates each drawn card through CardGenerator one after
 * another, instantiates it under handTransform and registers a removal callback, then fans the
 * whole hand with SetUpHand. hand and handInteractions hold the card objects and their interaction
 * components, and every removal re-runs the layout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Script used to control your hand in battle
/// </summary>
public class HandController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the component that woke last is the one other scripts reach.
    /// </summary>
    public static HandController instance;  //Singleton
    
    public Transform handTransform; //Where hand should be displayed
    public List<GameObject> hand;   //GameObject of card in hand
    public List<CardInteraction> handInteractions;  //Interaction of card in hand

    public Transform startPosition;

    //Hand calculation
    public float gapBetweenCards;
    public float totalTwist;
    public float startTwist;
    public float scalingFactor;


    public Text actionPoints;   //Text showing current action point
    public GameObject doubleUse;//Show if next card is usable twice

    public Button endTurnButton;    // Button to end the turn

    private void Awake()
    {
        instance = this;
        hand = new List<GameObject>();
        handInteractions = new List<CardInteraction>();
        // Half of totalTwist, negated, so the fan starts left of centre; totalTwist 20 gives -10.
        // It is computed once, so later changes to totalTwist do not move the start.
        startTwist = -1f*(totalTwist / 2f);
    }

    /// <summary>
    /// Draw new cards
    /// </summary>
    /// <param name="cards">Serializable card drawn</param>
    public void DrawCards(List<SerializableCard> cards)
    {
        StartCoroutine(DrawCard(cards));
    }

    /// <summary>
    /// Draw the card with an animation
    /// </summary>
    /// <param name="cards"> Serializable card drawn</param>
    private IEnumerator DrawCard(List<SerializableCard> cards)
    {
        if (cards == null)
        {
            yield break;
        }
        // The end-turn button stays disabled while cards are created, and is re-enabled one frame
        // after the layout.
        endTurnButton.interactable = false;
        foreach (SerializableCard item in cards)
        {
            // Each card's creation is awaited before the next one starts; the callback receives
            // the object to instantiate.
            yield return CardGenerator.instance.CreateCardGameObject(item.cardID, delegate(GameObject go)
            {
                GameObject tmp = Instantiate(go, handTransform);
                hand.Add(tmp);
                tmp.GetComponent<CardVisual>().SetUp(item.upgraded,PlayerController.instance.GetCharacter(item.characterID));
                CardInteraction tmp2 = tmp.GetComponent<CardInteraction>();
                handInteractions.Add(tmp2);
                // SetUp returns an event; when it fires, the card leaves both lists, is destroyed
                // and the hand is laid out again.
                tmp2.SetUp(item, PlayerController.instance.GetCharacter(item.characterID)).AddListener(delegate
                {
                    RemoveCardFromHand(tmp);
                    handInteractions.Remove(tmp2);
                });
            });
        }
        SetUpHand();
        yield return null;
        endTurnButton.interactable = true;

    }

    /// <summary>
    /// Scale down cards
    /// </summary>
    public void ScaleDown()
    {
        foreach (CardInteraction cardInteraction in handInteractions)
        {
            // Cards whose firstClick is set keep their size.
            if (!cardInteraction.firstClick)
            {
                cardInteraction.ScaleDown();
            }
        }
    }

    /// <summary>
    /// Set the hand position
    /// </summary>
    private void SetUpHand()
    {

        // Larger hands are packed tighter: 7 cards use a gap of 1.4, 8 use 1.3, and any other
        // count uses 1.6.
        switch (hand.Count())
        {
            case 7:
                gapBetweenCards = 1.4f;
                break;
            case 8:
                gapBetweenCards = 1.3f;
                break;
            default:
                gapBetweenCards = 1.6f;
                break;
        }
        int j = 0;
        foreach (GameObject item in hand)
        {
            item.transform.rotation = new Quaternion(0, 0, 0, 0); //Step one, rotation 0,0,0
            item.transform.position = startPosition.position;     // Step two, position start
            item.transform.position = item.transform.position + new Vector3(j * gapBetweenCards, 0, 0);
            // Each card turns by an equal share of totalTwist and drops by its absolute angle
            // times scalingFactor; with totalTwist 20 and 4 cards the angles are -10, -5, 0 and 5
            // before jiggling, so the outer cards sit lower.
            float twistByCard = (totalTwist / hand.Count);
            float twistToAdd = startTwist + (j * twistByCard);
            item.transform.Rotate(0, 0, FloatJiggle.Jiggled(twistToAdd));
            float moveAmount = Mathf.Abs(twistToAdd) * scalingFactor;
            item.transform.Translate(0, -FloatJiggle.Jiggled(moveAmount), 0);
            // The card receives its index in the hand.
            item.GetComponent<CardVisual>().UpdateVisual(j);
            j++;
        }
    }

    public void SetUpActionPoints(int nbPoint)
    {
        actionPoints.text = nbPoint.ToString();
    }

    public void RemoveCards()
    {
        // Iterates over a copy because RemoveCardFromHand removes from hand; the layout re-runs
        // after each removal.
        foreach (GameObject item in hand.ToList())
        {
            RemoveCardFromHand(item);
        }
        handInteractions.Clear();
    }

    private void RemoveCardFromHand(GameObject go)
    {
        hand.Remove(go);
        Destroy(go);
        SetUpHand();
    }

    public void UpdateVisuals()
    {
        foreach(CardInteraction item in handInteractions)
        {
            item.cardVisual.UpdateVisual();
        }
    }

    public void EndBattle()
    {
        handTransform.gameObject.SetActive(false);
        // Unsubscribing stops draws after the battle from adding cards to a hidden hand.
        PlayerController.instance.drawEvent.RemoveListener(DrawCards);
        RemoveCards();
        actionPoints.transform.parent.gameObject.SetActive(false);
        doubleUse.SetActive(false);
    }

    public void StartBattle()
    {
        handTransform.gameObject.SetActive(true);
        PlayerController.instance.drawEvent.AddListener(DrawCards);
        actionPoints.transform.parent.gameObject.SetActive(true);
        // The double-use marker shows only while at least one double action is stored.
        doubleUse.SetActive(GameController.instance.gameState.doubleAction > 0);
    }

    /// <summary>
    /// Tell if next card can be used twice
    /// </summary>
    public void UpdateDoubleAction()
    {
        doubleUse.SetActive(GameController.instance.gameState.doubleAction > 0);
    }
}
