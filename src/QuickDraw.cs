using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Draw a card. If upgraded, also gain a free action.
/// Works the same when sacrificed.
/// NOTES
/// X = 1
/// </summary>
public class QuickDraw : CardBehaviour
{
    /// <summary>
    /// The doubleEffect flag marks a repeat of an already played card, so CardPlayed is skipped to
    /// avoid counting the play twice.
    /// </summary>
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        PlayerController.instance.Draw(1);
        if (interaction.serializableCard.upgraded)
        {
            PlayerController.instance.GetFreeAction();
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
    public override void DiscardEffect(Character caster, List<Character> allies, IEnumerable<Character> enemies)
    {
        // The sacrifice repeats the played effect, but it reports through CardSacrified instead of
        // CardPlayed.
        PlayerController.instance.Draw(1);
        if (interaction.serializableCard.upgraded)
        {
            PlayerController.instance.GetFreeAction();
        }
        caster.CardSacrified(interaction.serializableCard);
    }
}
