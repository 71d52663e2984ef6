/*
 * Base for card effects: subclasses override CardEffect for a play and DiscardEffect for a
 * discard, both empty here, and read card state through interaction.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardBehaviour : MonoBehaviour
{
    public CardInteraction interaction;
    public virtual void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget){}
    public virtual void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies){}
}
