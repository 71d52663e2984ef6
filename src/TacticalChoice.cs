/*
 * Grants a free action, then stuns soloTarget, or every character in multiTarget when upgraded;
 * the play is recorded unless doubleEffect is true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stun the target (all targets if upgraded). Free action
/// </summary>
public class TacticalChoice : CardBehaviour
{
    public override void CardEffect(Character caster, bool doubleEffect, Character soloTarget, IEnumerable<Character> multiTarget)
    {
        // The free action is granted before any stun, whatever the upgrade state.
        PlayerController.instance.GetFreeAction();
        if (interaction.serializableCard.upgraded)
        {
            foreach (Character character in multiTarget)
            {
                character.Stun();
            }
        }
        else
        {
            soloTarget.Stun();
        }
        if (!doubleEffect)
        {
            caster.CardPlayed(interaction.serializableCard);
        }
    }
}
