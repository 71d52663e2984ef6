using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// UnityEvent with the parameters List of SerializableCard
/// </summary>
public class DrawCardEvent : UnityEvent<List<SerializableCard>>
{

}

/// <summary>
/// Player controller that handle the deck and hand
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The instance of the playerController
    /// </summary>
    public static PlayerController instance;
    /// <summary>
    /// The list of the three pley characters
    /// </summary>
    public List<Character> characters;
    /// <summary>
    /// How many card in hand at maximum
    /// </summary>
    public static int maxNumberInHand = 8;
    /// <summary>
    /// The actual node
    /// </summary>
    public Node actualNode;
    /// <summary>
    /// List of card in deck
    /// </summary>
    public List<SerializableCard> deck;
    /// <summary>
    /// List of card in hand
    /// </summary>
    public List<SerializableCard> hand;
    /// <summary>
    /// List o fused card
    /// </summary>
    public List<SerializableCard> used;
    /// <summary>
    /// The amount of action remaining
    /// </summary>
    public int actionPoints;
    /// <summary>
    /// Event triggered when player draw cards
    /// </summary>
    public DrawCardEvent drawEvent;
    /// <summary>
    /// The tranform parent of character on the map
    /// </summary>
    public Transform playerTransform;
    /// <summary>
    /// Event triggered when player dischard cards
    /// </summary>
    public UnityEvent discardEvent;
    /// <summary>
    /// Is the player actually in battle
    /// </summary>
    public bool inBattle;

    /// <summary>
    /// All collections and drawEvent are created here, so other scripts must not use them before
    /// this Awake runs.
    /// </summary>
    private void Awake()
    {
        instance = this;
        characters = new List<Character>();
        deck = new List<SerializableCard>();
        hand = new List<SerializableCard>();
        used = new List<SerializableCard>();
        drawEvent = new DrawCardEvent();
    }
    /// <summary>
    /// Add experience to the player, true if 10 so can level up
    /// </summary>
    /// <param name="nb"> The experience to add</param>
    public bool AddExperience(int nb)
    {
        GameController.instance.gameState.experience += nb;
        if (GameController.instance.gameState.experience >= 10)
        {
            GameController.instance.gameState.experience -= 10;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Set up the character in the player of th game
    /// </summary>
    public IEnumerator SetUp()
    {
        // Characters are loaded one after another so the characters list keeps the same order as
        // the saved state, which MenuController relies on for indexes 0 to 2.
        foreach (SerializableCharacter pc in GameController.instance.gameState.characters)
        {
            yield return StartCoroutine(CharacterGenerator.instance.LoadCharacter(pc.ID, (tmp) =>
            {
                // Instatiate the character and his sprite
                Character newChar = GameObject.Instantiate(tmp, playerTransform).GetComponent<Character>();
                newChar.SetUp(pc);
                characters.Add(newChar);
            }));
        }
        // Cards are added only after every character exists, because AddCards reads each
        // character's skillCardID.
        yield return StartCoroutine(AddCards());
    }
    /// <summary>
    /// Add a card to the deck
    /// </summary>
    /// <param name="character"> The character to upgrade the card</param>
    /// <param name="card"> The card to add</param>
    public void AddCard(PlayerCharacter character, SerializableCard card)
    {
        card.characterID = character.ID;
        // A card the character already owns only raises its count, and the new copy takes the
        // existing upgrade state so all copies match.
        if (character.skillCardID.Exists(x => x.cardID == card.cardID))
        {
            character.skillCardID.First(x => x.cardID == card.cardID).nb++;
            card.upgraded = character.skillCardID.First(x => x.cardID == card.cardID).upgraded;
        }
        else
        {
            character.skillCardID.Add(card);
        }
        character.cardChanged = true;
        deck.Add(card);
        // Both events fire so the deck and used counters refresh; the null list means no card was
        // actually drawn.
        drawEvent.Invoke(null);
        discardEvent.Invoke();
    }
    /// <summary>
    /// Returns the character with the given id
    /// </summary>
    /// <param name="characterID"> The character id asked</param>
    public Character GetCharacter(string characterID)
    {
        // Throws if no character has this ID, so every card's characterID must match a loaded
        // character.
        return characters.First(x => x.ID == characterID);
    }
    /// <summary>
    /// Add the cards to the deck at set up
    /// </summary>
    public IEnumerator AddCards()
    {
        foreach (Character c in characters)
        {
            foreach (SerializableCard card in ((PlayerCharacter)c).skillCardID)
            {
                for (int i = 0; i < card.nb; i++)
                {
                    // Each copy is a new object, so changing one copy in the deck does not touch
                    // the skillCardID entry it came from.
                    deck.Add(new SerializableCard(card));
                }
            }
        }
        yield return null;
        
        foreach (SerializableCard usedCard in GameController.instance.gameState.usedCards)
        {
            // Each saved used card moves one matching copy from the deck to the used pile, so
            // duplicates are matched one for one. If no copy matches, null is added to used.
            SerializableCard cardToMove = deck.Where(x => x.cardID == usedCard.cardID && x.characterID == usedCard.characterID).FirstOrDefault();
            deck.Remove(cardToMove);
            used.Add(cardToMove);
            yield return null;
        }
    }
    /// <summary>
    /// Returns true if all card in deck are already upgraded
    /// </summary>
    public bool AllCardsUpgraded()
    {
        return !deck.Any(c => !c.upgraded);
    }
    /// <summary>
    /// Returns a random card that's not upgraded, with its character
    /// </summary>
    public (string, Character) GetRandomCardForUpgrade()
    {
        // This loops forever when no character has an unupgraded card; callers should check
        // AllCardsUpgraded first.
        PlayerCharacter charac = (PlayerCharacter)characters[UnityEngine.Random.Range(0, characters.Count())];
        List<SerializableCard> cards = charac.skillCardID.Where(c => !c.upgraded).ToList();

        while (cards.Count == 0)
        {
            charac = (PlayerCharacter)characters[UnityEngine.Random.Range(0, characters.Count())];
            cards = charac.skillCardID.Where(c => !c.upgraded).ToList();
        }
        return (cards[Random.Range(0, cards.Count())].cardID, charac);
    }
    public (string, Character) GetRandomCardForUpgrade(int charact)
    {
        PlayerCharacter charac = (PlayerCharacter)characters[charact];
        List<SerializableCard> cards = charac.skillCardID.Where(c => !c.upgraded).ToList();
        // An empty cardID signals that this character has nothing left to upgrade.
        if (cards.Count() == 0)
        {
            return new("", charac);
        }
        return new(cards[Random.Range(0, cards.Count())].cardID, charac);
    }
    /// <summary>
    /// Upgrade the card
    /// </summary>
    /// <param name="cardID"> The card id to upgrade</param>
    /// <param name="characterID"> The character id to upgrade</param>
    public void UpgradeCard(string cardID, string characterID)
    {
        // Every copy of the card in the deck and in the used pile is upgraded. Copies held in the
        // hand are not changed here.
        foreach (SerializableCard c in deck)
        {
            if (c.cardID == cardID && c.characterID == characterID)
            {
                c.upgraded = true;
            }
        }
        foreach (SerializableCard c in used)
        {
            if (c.cardID == cardID && c.characterID == characterID)
            {
                c.upgraded = true;
            }
        }
        ((PlayerCharacter)GetCharacter(characterID)).UpgradeCard(cardID);
    }
    /// <summary>
    /// Draw the given amount of card
    /// </summary>
    /// <param name="amount"> The amount of card to draw</param>
    public void Draw(int amount)
    {
        // The amount is capped to the free space in the hand, e.g. 6 in hand with 8 max lets at
        // most 2 cards be drawn.
        if (hand.Count() + amount >= maxNumberInHand)
        {
            amount = maxNumberInHand - hand.Count();
        }
        if (hand.Count() >= maxNumberInHand || !inBattle || amount == 0)
        {
            return;
        }
        // Nothing is drawn when every character is dead or stunned, since none of their cards
        // could be played.
        if (characters.Any(x => x.health > 0 && !x.stunned))
        {
            List<SerializableCard> drawn = new List<SerializableCard>();
            for (int i = 0; i < amount; i++)
            {
                if (deck.Count == 0)
                {
                    break;
                }
                //Only get card of characters that can play
                List<SerializableCard> playableCards = deck.Where(x => GetCharacter(x.characterID).health > 0 && !GetCharacter(x.characterID).stunned).ToList();
                // The used pile is shuffled back in when two or fewer drawable cards are marked
                // playable, so the hand does not fill with unusable cards.
                if (playableCards.Count == 0 || playableCards.Count(x => x.playable) <= 2)
                {
                    //If not enough card are playable, put the used cards back in the deck
                    deck.AddRange(used.ToList());
                    used.Clear();
                    drawEvent.Invoke(null);
                    discardEvent.Invoke();
                    playableCards = deck.Where(x => GetCharacter(x.characterID).health > 0 && !GetCharacter(x.characterID).stunned).ToList();
                }

                if (playableCards.Count == 0)
                {
                    break;
                }
                int index = Random.Range(0, playableCards.Count);
                SerializableCard drawnCard = playableCards[index];
                hand.Add(drawnCard);
                deck.Remove(drawnCard);
                drawn.Add(drawnCard);

                //Add back the used card in the deck
                if (deck.Count == 0)
                {
                    deck = used.ToList();
                    used.Clear();
                }
            }
            // The event fires even when nothing was drawn, with an empty list.
            drawEvent.Invoke(drawn);
            discardEvent.Invoke();
        }
    }
    /// <summary>
    /// Use the given card with the cost given
    /// </summary>
    /// <param name="card"> The card to add in the used pile</param>
    /// <param name="cost"> The cost of the card, in action point</param>
    public void UseCard(SerializableCard card, int cost)
    {
        // A free action is spent only on cards that cost something, so zero-cost cards never
        // consume it.
        if (GameController.instance.gameState.freeAction > 0 && cost != 0)
        {
            GameController.instance.gameState.freeAction--;
        }
        else
        {
            actionPoints -= cost;
        }
        HandController.instance.SetUpActionPoints(actionPoints);

        used.Add(card);
        hand.Remove(card);
        discardEvent.Invoke();
    }
    /// <summary>
    /// The next card played will not require action point
    /// </summary>
    public void GetFreeAction()
    {
        GameController.instance.gameState.freeAction++;
    }
    /// <summary>
    /// The next card played twice than normal skill
    /// </summary>
    public void GetDoubleAction()
    {
        GameController.instance.gameState.doubleAction++;
    }
    /// <summary>
    /// Will draw the given number of card at the start of next turn
    /// </summary>
    /// <param name="amount"> The amount to draw during next turn</param>
    public void AddDrawToNextTurn(int amount)
    {
        GameController.instance.gameState.cardToDrawNextTurn += amount;
    }
    /// <summary>
    /// Will add the given amount at each turn
    /// </summary>
    /// <param name="amount"></param>
    public void DrawToEachTurn(int amount)
    {
        GameController.instance.gameState.cardToDrawEachTurn = amount;
    }
    /// <summary>
    /// Discard the given cards
    /// </summary>
    /// <param name="discards"> The List of cards to be discarded</param>
    public void DiscardCard(List<SerializableCard> discards)
    {
        foreach (SerializableCard card2discard in discards)
        {
            used.Add(card2discard);
            hand.Remove(card2discard);
            // The discard count lives on the card object itself, so it follows that exact copy
            // between the piles.
            card2discard.nbDiscard++;
            ((PlayerCharacter)GetCharacter(card2discard.characterID)).DiscardCard(card2discard);
        }
        discardEvent.Invoke();
    }
    /// <summary>
    /// Start the player phase => draw card
    /// </summary>
    public void StartTurn()
    {
        if (characters.Any(x => x.health > 0 && !x.stunned))
        {
            actionPoints = GameController.instance.gameState.maxActionPoints;
            HandController.instance.SetUpActionPoints(actionPoints);
            // The one-shot bonus draw is reset after use, while the per-turn draw stays until it
            // is set again.
            Draw(GameController.instance.gameState.cardToDrawNextTurn + GameController.instance.gameState.cardToDrawEachTurn);
            GameController.instance.gameState.cardToDrawNextTurn = 0;
        }
        else
        {
            // With nobody able to act, the player phase is skipped at once.
            GameController.instance.battleController.EndPlayerPhase();
        }
    }
    /// <summary>
    /// End the player turn
    /// </summary>
    public void EndTurn()
    {
        // Cards left in hand go back to the deck rather than the used pile, so they can be drawn
        // again next turn.
        deck.AddRange(hand);
        hand.Clear();

        drawEvent.Invoke(null);
        discardEvent.Invoke();
    }
    /// <summary>
    /// Start the player battle
    /// </summary>
    public void StartBattle()
    {
        inBattle = true;
        foreach (Character c in characters)
        {
            c.StartBattle();
        }
    }
    /// <summary>
    /// End the player battle
    /// </summary>
    public void EndBattle()
    {
        inBattle = false;
        ClearHand();
        foreach (Character c in characters)
        {
            c.EndBattle();
        }
    }
    /// <summary>
    /// Clear the hand and put it in the deck
    /// </summary>
    public void ClearHand()
    {
        deck.AddRange(hand);
        hand.Clear();
        HandController.instance.RemoveCards();
    }
    public void RerollHand()
    {
        int amount = hand.Count();
        // The same number of cards is drawn again, though Draw may return fewer if the deck is
        // short.
        ClearHand();
        Draw(amount);
    }
    /// <summary>
    /// Move the player to the node
    /// </summary>
    /// <param name="node"> The node where it should go</param>
    public IEnumerator MoveToNode(Node node)
    {
        // The game stays occupied while moving; the node's event is then responsible for clearing
        // it.
        GameController.instance.SetOccupied(true);

        PlayerStats.instance.Hide();
        yield return StartCoroutine(SetActualNode(node));
        actualNode.StartEvent();


        yield return null;
    }
    /// <summary>
    /// Change the actual node to the given node and trigger the event for the new actual node
    /// </summary>
    /// <param name="node"> The new actual node</param>
    public IEnumerator SetActualNode(Node node)
    {
        if (actualNode != null)
        {
            // The old choices are disabled before leaving, so a node cannot be clicked twice
            // during the move.
            foreach (Node n in actualNode.next)
            {
                n.NotClickable();
                yield return null;
            }
            actualNode.LeaveNode();
        }
        actualNode = node;
        actualNode.MoveToNode();
        // The position is written to the game state so that a save can restore the current node.
        GameController.instance.gameState.levelDepth = actualNode.nodeDepth;
        GameController.instance.gameState.nodeHeight = actualNode.nodeHeight;
        PlayerStats.instance.UpdateNode();

        foreach (Node n in actualNode.next)
        {
            n.Clickable();
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Revive all dead character with 1hp
    /// </summary>
    public void ReviveDeadCharacters()
    {
        foreach (Character c in characters)
        {
            if (c.health <= 0)
            {
                c.health = 1;
            }
        }
    }
    /// <summary>
    /// Return true if all character are dead
    /// </summary>
    public bool GameOver()
    {
        // Stunned characters still count as alive here; only health decides game over.
        return !characters.Any(x => x.health > 0);
    }
    /// <summary>
    /// Return IEnumerable of character still alive
    /// </summary>
    public IEnumerable<Character> GetCharacters()
    {
        return characters.Where(x => x.health > 0);
    }
}
