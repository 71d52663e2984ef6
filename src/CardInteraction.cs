/*
 * Turns pointer events on a card in hand into battle actions and hover feedback. SetUp binds the
 * card to its owner and creates the useCard event, which fires after each played effect or discard
 * so subscribers can react. Hovering raises the card by saving its transform, and leaving restores
 * it. Pressing during discard mode toggles the card's discard mark, and dragging a usable card
 * hands it to the battle controller, which receives the release point in world space. Hover and
 * drag consult shared battle state on GameController: the chosen card and the discarding flag.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CardInteraction : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Card card;
    public CardVisual cardVisual;
    public SerializableCard serializableCard;
    public Character deckedBy;
    public CardBehaviour behaviour;
    public UnityEngine.Events.UnityEvent useCard;

    /// <summary>
    /// True while the card sits in its lowered state; ScaleDown does nothing then, so it never
    /// restores stale saved values.
    /// </summary>
    public bool firstClick;
    public Vector3 oldPosition;
    public Quaternion oldRotation;
    public Vector3 oldScale;

    /// <summary>
    /// Must be called before UseCard or Discard, which invoke useCard; the caller subscribes to the
    /// returned event.
    /// </summary>
    public UnityEngine.Events.UnityEvent SetUp(SerializableCard sc, Character owner)
    {
        serializableCard = sc;
        firstClick = true;
        deckedBy = owner;
        useCard = new UnityEngine.Events.UnityEvent();
        return useCard;
    }

    /// <summary>
    /// Effect first, then the event, so listeners see the card's result.
    /// </summary>
    public void UseCard(bool doubleEffect = false, Character soloTarget = null, IEnumerable<Character> multiTarget = null)
    {
        behaviour.CardEffect(deckedBy, doubleEffect, soloTarget, multiTarget);
        useCard.Invoke();
    }

    public void Discard()
    {
        // Discard effects run only if the flag for the card's upgrade state is set; the event
        // fires either way.
        if (card.effectOnDiscard && !serializableCard.upgraded || card.effectOnDiscardUpgraded && serializableCard.upgraded)
        {
            // Cards that can target the dead get the full characters list, others the list
            // returned by GetCharacters.
            if (card.canTargetDead && !serializableCard.upgraded || card.canTargetDeadUpgraded && serializableCard.upgraded)
            {
                behaviour.DiscardEffect(deckedBy, PlayerController.instance.characters, GameController.instance.battleController.battle.enemies);
            }
            else
            {
                behaviour.DiscardEffect(deckedBy, PlayerController.instance.GetCharacters().ToList(), GameController.instance.battleController.battle.enemies);
            }
        }
        useCard.Invoke();
    }

    /// <summary>
    /// Saves the transform that ScaleDown restores, then lifts the card 2.8 units, faces it
    /// straight and scales it 1.5x; cardVisual.ScaleUp moves its sprites to raised sorting orders.
    /// </summary>
    public void ScaleUp()
    {
        oldPosition = transform.position;
        oldRotation = transform.rotation;
        oldScale = transform.localScale;
        transform.position += new Vector3(0f, 2.8f, 0f);
        // The raised card faces straight.
        transform.rotation = Quaternion.identity;
        transform.localScale *= 1.5f;
        cardVisual.ScaleUp();
        firstClick = false;
        deckedBy.charInteraction.CardOwnerShow();
    }

    public void ScaleDown()
    {
        if (firstClick)
        {
            return;
        }
        transform.position = oldPosition;
        transform.rotation = oldRotation;
        transform.localScale = oldScale;
        cardVisual.ScaleDown();
        firstClick = true;
        deckedBy.charInteraction.StopCardOwnerShow();
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        // Hover reacts only when no card is chosen or while discarding, so hovering leaves the
        // display alone while a card is chosen; other cards are lowered through HandController
        // before this one rises.
        if (GameController.instance.battleController.chosenCard == null || GameController.instance.battleController.discarding)
        {
            HandController.instance.ScaleDown();
            ScaleUp();
        }
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (GameController.instance.battleController.chosenCard == null || GameController.instance.battleController.discarding)
        {
            ScaleDown();
        }
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        GameController.instance.battleController.HideCharacterDetails();
        if (GameController.instance.battleController.discarding)
        {
            ScaleDown();
            // AddCardToDiscard's result sets whether the discard mark is shown.
            cardVisual.Discard(GameController.instance.battleController.AddCardToDiscard(serializableCard, this));
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Use starts only for a card usable at its upgrade level, with an owner who is not stunned
        // and no discard in progress.
        if (card.usableCard && !serializableCard.upgraded || card.usableCardUpgraded && serializableCard.upgraded)
        {
            if (!deckedBy.stunned && !GameController.instance.battleController.discarding)
            {
                ScaleDown();
                GameController.instance.battleController.UseCard(this);
            }
        }
    }

    /// <summary>
    /// Left empty; Unity delivers begin- and end-drag events only to handlers that also implement
    /// IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (card.usableCard && !serializableCard.upgraded || card.usableCardUpgraded && serializableCard.upgraded)
        {
            if (!deckedBy.stunned && !GameController.instance.battleController.discarding)
            {
                // Same guards as OnBeginDrag; the release point is converted from screen to world
                // space for the battle controller.
                GameController.instance.battleController.StopCardDrag(CameraController.instance.cam.ScreenToWorldPoint(eventData.position));
            }
        }
    }

    public void ChosenCard()
    {
        cardVisual.Selected();
    }

    public void CancelChosenCard()
    {
        cardVisual.CancelSelected();
    }

    public void CancelDiscard()
    {
        cardVisual.Discard(false);
    }
}
