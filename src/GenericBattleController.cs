/*
 * Runs the player's side of a card battle, from picking a card up to resolving its effect.
 * UseCard(CardInteraction) checks the card's cost against action points and enables only the
 * targets its targeting mode allows. StopCardDrag then looks for an interactable character
 * collider under the drop point and either plays the card at once or enters a discard step, where
 * AddCardToDiscard collects cards until the card's discard count is met. UseCard() applies the
 * effect, possibly twice when a double action is stored, discards the collected cards and finishes
 * with NoInteraction. chosenCard, chosenTarget, discards, discardsCI and discarding are shared
 * across these calls and reset by NoInteraction and StartPlayerPhase; StartBattle and EndBattle
 * are empty virtual methods here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



//Script used in grenerics battles

public class GenericBattleController : MonoBehaviour
{
    /// <summary>
    /// Its EndPlayerPhase coroutine runs when the player's turn ends, and its enemies list is the
    /// target list for group cards aimed at the enemy side.
    /// </summary>
    public GenericBattle battle;    //Battle of this battle

    public Transform battleTransform;   //Where battle should be displayed
    /// <summary>
    /// StopCardDrag passes this mask to Physics2D.OverlapPointAll, and each collider it returns has
    /// its CharacterInteraction used directly, so colliders on these layers are expected to carry
    /// that component.
    /// </summary>
    public LayerMask characterLayerMask;    //Whcih layer has character
  
    public List<CharacterInteraction> players;  //List of character overlay of player
    public List<CharacterInteraction> enemies;  //List of character overlay of enemy

    //Multipletarget
    public CharacterInteraction playerGroup;
    /// <summary>
    /// Group cards enable these two overlays and turn off the individual character colliders, so a
    /// drop lands on a whole side; chosenTarget.player then tells ChoseCharacterGroup which side it
    /// was.
    /// </summary>
    public CharacterInteraction enemyGroup;
    /// <summary>
    /// Board cards target this overlay; UseCard() compares chosenTarget to it to run the effect
    /// with no character and no list.
    /// </summary>
    public CharacterInteraction board;

    //Current Actions
    public CardInteraction chosenCard;
    /// <summary>
    /// Set by StopCardDrag from the interactable collider under the drop point and read by
    /// UseCard() to choose board, solo or group resolution.
    /// </summary>
    public CharacterInteraction chosenTarget;

    /// <summary>
    /// discards and discardsCI are kept parallel, with entries added and removed together in
    /// AddCardToDiscard.
    /// </summary>
    public List<SerializableCard> discards; //Current card to discard
    public List<CardInteraction> discardsCI;
    /// <summary>
    /// True while a played card waits for its discard selection; UseCard() only hands discards to
    /// PlayerController when this is set.
    /// </summary>
    public bool discarding; //Is Discarding

    public Button endTurnButton;    //Button to end turn
    public Button confirmDiscardButton; //Button to confirm the discards
    public Button cancelDiscardButton;  //Button to cancel the discards

    public GameObject battleCanvas;
    public List<Sprite> battleBackgrounds;
    public Sprite lastBackground;

    public SpriteRenderer battleBackground;




    protected List<UnityAction> tmpListener;    //Temporary listener


    public AdaptativeText endTurnText;
    public AdaptativeText cancelDiscardText;
    public AdaptativeText confirmDiscardText;

    public List<Transform> playerPositions;

    /// <summary>
    /// Clear Listener and Add the required one
    /// </summary>
    public virtual void LoadListener()
    {
        // Each time the settings change, every player character's status event fires again and the
        // three battle button texts reload, so the displayed text follows the new settings.
        SettingsController.instance.settingsChanged.AddListener(delegate
        {
            foreach (Character character in PlayerController.instance.characters)
            {
                character.statusChangeEvent.Invoke();
            }
            endTurnText.ReloadText();
            cancelDiscardText.ReloadText();
            confirmDiscardText.ReloadText();
        });
    }

    /// <summary>
    /// Start A battle
    /// </summary>
    /// <param name="b"> Start a battle with current setting</param>
    /// <param name="bossBattle"> Boss Battle ?</param>
    public virtual void StartBattle(GenericBattle b, bool bossBattle)
    {

    }

    /// <summary>
    /// End the current battle
    /// </summary>
    public virtual void EndBattle()
    {

    }

    /// <summary>
    /// Begin Player Phase
    /// </summary>
    public virtual void StartPlayerPhase()
    {
        // Clears any discard selection left over from the previous turn before PlayerController
        // starts the new one.
        discards.Clear();
        discardsCI.Clear();
        confirmDiscardButton.gameObject.SetActive(false);
        cancelDiscardButton.gameObject.SetActive(false);
        discarding = false;
        PlayerController.instance.StartTurn();
    }

    /// <summary>
    /// End Player Phase
    /// </summary>
    public virtual void EndPlayerPhase()
    {
        // Cancels the chosen card and any pending discard before the hand's card objects are
        // destroyed.
        NoInteraction();
        endTurnButton.interactable = false;
        HandController.instance.RemoveCards();
        PlayerController.instance.EndTurn();
        // The rest of the phase is a coroutine on the battle object, started from this
        // MonoBehaviour so it runs while this component is active.
        StartCoroutine(battle.EndPlayerPhase());
    }

    /// <summary>
    /// Player is considering using a card
    /// </summary>
    /// <param name="card">  card becing considered </param>
    public virtual void UseCard(CardInteraction card)
    {
        HideCharacterDetails();
        chosenCard = card;
        // Reads as freeAction <= 0 ? (upgraded ? costUpgraded : cost) : 0. With freeAction 0, an
        // upgraded card with costUpgraded 1 and 0 action points, 1 > 0 rejects the card; with
        // freeAction 1 the cost is 0 and the check always passes.
        if ((GameController.instance.gameState.freeAction <= 0 ? chosenCard.serializableCard.upgraded ? chosenCard.card.costUpgraded : chosenCard.card.cost : 0) > PlayerController.instance.actionPoints)
        {
            chosenCard = null;
        }
        else
        {
            // The upgraded flag also decides which targeting mode applies.
            switch (chosenCard.serializableCard.upgraded ? chosenCard.card.targetUpgraded : chosenCard.card.target)
            {
                case CardTargeting.Group:
                    playerGroup.SetInteraction(true);
                    enemyGroup.SetInteraction(true);
                    foreach (CharacterInteraction characterInteraction in players)
                    {
                        characterInteraction.ChangeCollider(false);
                    }
                    foreach (CharacterInteraction characterInteraction in enemies)
                    {
                        characterInteraction.ChangeCollider(false);
                    }
                    break;
                // Without a taunt, every enemy is enabled whatever its health, and a player
                // character is enabled if alive or, when the card can target the dead in its
                // upgrade state, at exactly 0 health.
                case CardTargeting.Solo:
                    if (chosenCard.deckedBy.taunted == null)
                    {
                        foreach (CharacterInteraction characterInteraction in players)
                        {
                            // Parsed as (canTargetDead && health == 0) || health > 0; for example
                            // a card that cannot target the dead leaves a 0-health ally disabled.
                            if (((chosenCard.card.canTargetDead && !chosenCard.serializableCard.upgraded) || (chosenCard.card.canTargetDeadUpgraded && chosenCard.serializableCard.upgraded)) && characterInteraction.character.health == 0 || characterInteraction.character.health > 0)
                            {
                                characterInteraction.SetInteraction(true);
                            }
                        }
                        foreach (CharacterInteraction characterInteraction in enemies)
                        {
                            characterInteraction.SetInteraction(true);
                        }
                    }
                    else
                    {
                        // A taunt restricts the choice to the single taunting character, which is
                        // searched for in both lists.
                        foreach (CharacterInteraction characterInteraction in players)
                        {
                            if (characterInteraction.character == chosenCard.deckedBy.taunted)
                            {
                                characterInteraction.SetInteraction(true);
                            }
                        }
                        foreach (CharacterInteraction characterInteraction in enemies)
                        {
                            if (characterInteraction.character == chosenCard.deckedBy.taunted)
                            {
                                characterInteraction.SetInteraction(true);
                            }
                        }
                    }
                    break;
                case CardTargeting.Board:
                    board.SetInteraction(true);
                    foreach (CharacterInteraction characterInteraction in players)
                    {
                        characterInteraction.ChangeCollider(false);
                    }
                    foreach (CharacterInteraction characterInteraction in enemies)
                    {
                        characterInteraction.ChangeCollider(false);
                    }
                    break;
                // Any other targeting value cancels the choice and returns before the card is
                // marked as chosen.
                default:
                    chosenCard = null;
                    return;
            }
            // Only reached when a target set was enabled.
            chosenCard.ChosenCard();
        }
    }
    /// <summary>
    /// No character can be interacted with
    /// </summary>
    public virtual void NoInteraction()
    {
        // Full reset of targeting, the chosen card and the discard step; called when a drop hits
        // nothing, at the end of UseCard() and when the phase ends.
        HandController.instance.ScaleDown();
        HideCharacterDetails();
        foreach (CharacterInteraction characterInteraction in players)
        {
            characterInteraction.SetInteraction(false);
        }
        foreach (CharacterInteraction characterInteraction in enemies)
        {
            characterInteraction.SetInteraction(false);
        }
        // The null check allows this reset to run when no card is chosen.
        chosenCard?.CancelChosenCard();
        playerGroup.SetInteraction(false);
        enemyGroup.SetInteraction(false);
        board.SetInteraction(false);
        chosenCard = null;
        chosenTarget = null;
        discards.Clear();
        // Each card picked for discard is told to cancel that state before the list is emptied.
        foreach (CardInteraction cardInteraction in discardsCI)
        {
            cardInteraction.CancelDiscard();
        }
        discardsCI.Clear();
        confirmDiscardButton.gameObject.SetActive(false);
        cancelDiscardButton.gameObject.SetActive(false);
        discarding = false;
    }

    /// <summary>
    /// When on stop draging a card
    /// </summary>
    /// <param name="endDragPosition"> Where the card stop</param>
    public virtual void StopCardDrag(Vector2 endDragPosition)
    {
        // A card rejected by UseCard(CardInteraction) leaves chosenCard null, so its drop is
        // ignored here.
        if (chosenCard != null)
        {
            bool spriteTouched = false;
            // Only colliders on characterLayerMask at the drop point are tested, and only
            // interactable ones, as set by UseCard(CardInteraction), count.
            foreach (Collider2D collider2D in Physics2D.OverlapPointAll(endDragPosition, characterLayerMask))
            {
                CharacterInteraction component = collider2D.GetComponent<CharacterInteraction>();
                if (component.interactable)
                {
                    chosenTarget = component;
                    // A card with a discard requirement does not resolve yet: it waits with the
                    // confirm button disabled until AddCardToDiscard reaches the required count.
                    if ((!chosenCard.serializableCard.upgraded && chosenCard.card.discard > 0) || (chosenCard.serializableCard.upgraded && chosenCard.card.discardUpgraded > 0))
                    {
                        discarding = true;
                        confirmDiscardButton.interactable = false;
                        confirmDiscardButton.gameObject.SetActive(true);
                        cancelDiscardButton.gameObject.SetActive(true);
                        chosenCard.cardVisual.ScaleDown();
                        spriteTouched = true;
                    }
                    else
                    {
                        UseCard();
                        spriteTouched = true;
                    }
                }
            }
            // Dropping where no interactable character is found cancels the whole selection.
            if (!spriteTouched)
            {
                NoInteraction();
            }
        }
    }

    /// <summary>
    /// Add a card to the curretn discard
    /// </summary>
    /// <param name="sc">Card to add</param>
    /// <param name="ci">CardInteraction linked to card</param>
    public virtual bool AddCardToDiscard(SerializableCard sc, CardInteraction ci)
    {
        // Returns true only when the card was added; selecting the chosen card itself is refused,
        // and selecting an already selected card removes it, so repeated selection toggles.
        // chosenCard must be set when this is called.
        if (sc == chosenCard.serializableCard)
        {
            return false;
        }
        if (discards.Contains(sc))
        {
            discards.Remove(sc);
            discardsCI.Remove(ci);
            // The confirm button enables only at the exact required count: with discard 2, one
            // card gives false, two give true and a third gives false again.
            confirmDiscardButton.interactable = (discards.Count == chosenCard.card.discard && !chosenCard.serializableCard.upgraded) || (discards.Count == chosenCard.card.discardUpgraded && chosenCard.serializableCard.upgraded);
            return false;
        }
        discards.Add(sc);
        discardsCI.Add(ci);
        confirmDiscardButton.interactable = (discards.Count == chosenCard.card.discard && !chosenCard.serializableCard.upgraded) || (discards.Count == chosenCard.card.discardUpgraded && chosenCard.serializableCard.upgraded);
        return true;
    }

    /// <summary>
    /// Use current card
    /// </summary>
    public virtual void UseCard()
    {
        // The card is spent before its effect runs, using the cost of its upgrade state.
        PlayerController.instance.UseCard(chosenCard.serializableCard, chosenCard.serializableCard.upgraded? chosenCard.card.costUpgraded : chosenCard.card.cost);
        // With a stored double action and a card that allows it in its upgrade state, the effect
        // first runs with doubleEffect true and one double action is consumed; for example
        // doubleAction 1 gives a doubled run, drops to 0, then the normal run follows.
        if (GameController.instance.gameState.doubleAction > 0 && ((chosenCard.card.canBeUsedTwice && !chosenCard.serializableCard.upgraded) || (chosenCard.card.canBeUsedTwiceUpgraded && chosenCard.serializableCard.upgraded)))
        {
            // The target kind picks the path: board gets no character or list, a solo overlay
            // passes its character, and a group overlay passes its side.
            if (chosenTarget == board)
            {
                chosenCard.UseCard(true, null, null);
            }
            else if (chosenTarget.soloTarget)
            {
                ChoseCharacter(true,chosenTarget.character);
            }
            else
            {
                ChoseCharacterGroup(true, chosenTarget.player);
            }
            GameController.instance.gameState.doubleAction--;
        }
        if (chosenTarget == board)
        {
            chosenCard.UseCard(false, null, null);
        }
        else if (chosenTarget.soloTarget)
        {
            ChoseCharacter(false,chosenTarget.character);
        }
        else
        {
            ChoseCharacterGroup(false,chosenTarget.player);
        }
        // Refreshes the double-use indicator after doubleAction may have been decremented.
        HandController.instance.UpdateDoubleAction();
        // Only in discard mode are the selected cards passed to PlayerController; the matching
        // card objects then play their discard.
        if (discarding)
        {
            PlayerController.instance.DiscardCard(discards);
        }
        foreach (CardInteraction cardInteraction in discardsCI)
        {
            cardInteraction.Discard();
        }
        discarding = false;
        discards.Clear();
        // discardsCI is emptied before NoInteraction, so the reset does not call CancelDiscard on
        // cards that were just discarded.
        discardsCI.Clear();
        confirmDiscardButton.gameObject.SetActive(false);
        cancelDiscardButton.gameObject.SetActive(false);
        NoInteraction();
    }
    /// <summary>
    /// Use current card on character
    /// </summary>
    /// <param name="doubleEffect"> Double use ?</param>
    /// <param name="character">Character targeted</param>
    public virtual void ChoseCharacter(bool doubleEffect, Character character)
    {
        chosenCard.UseCard(doubleEffect, character,null);
    }
    /// <summary>
    /// Use current card on group
    /// </summary>
    /// <param name="doubleEffect"> Double use ?</param>
    /// <param name="player">Player if true else enemy</param>
    public virtual void ChoseCharacterGroup(bool doubleEffect, bool player)
    {
        if (player)
        {
            // On the player side, cards that can target the dead receive the full characters list;
            // others receive the result of GetCharacters() copied into a new list.
            if ((chosenCard.card.canTargetDead && !chosenCard.serializableCard.upgraded) || (chosenCard.card.canTargetDeadUpgraded && chosenCard.serializableCard.upgraded))
            {
                chosenCard.UseCard(doubleEffect, null, PlayerController.instance.characters);
            }
            else
            {
                chosenCard.UseCard(doubleEffect, null, PlayerController.instance.GetCharacters().ToList());
            }
            
        }
        else
        {
            // The enemy side always uses the battle's enemies list, whatever the card's
            // dead-targeting flags.
            chosenCard.UseCard(doubleEffect, null, battle.enemies);
        }
    }

    /// <summary>
    /// Hide all details overlay of characters
    /// </summary>
    public void HideCharacterDetails()
    {
        // Called when a card is picked up and on every reset, so detail overlays never stay open
        // during targeting.
        foreach (CharacterInteraction characterInteraction in players)
        {
            characterInteraction.HideCharacterDetails();
        }
        foreach (CharacterInteraction characterInteraction in enemies)
        {
            characterInteraction.HideCharacterDetails();
        }
    }
}
