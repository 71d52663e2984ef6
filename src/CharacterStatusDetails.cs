/*
 * Builds a floating panel that lists a character's active status effects, one text line per effect
 * and per turn slot, and removes it again. ShowDetails instantiates an EffectText prefab for each
 * non-zero effect under startTransform and stacks each one 0.5 units below the previous by using
 * the current size of effects as its row index. It then resizes the sr background and shifts
 * startTransform upward so the column fits the panel. HideDetails destroys every entry, empties
 * effects and stops the taunt highlight that ShowDetails started, so each ShowDetails call needs a
 * matching HideDetails before the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterStatusDetails : MonoBehaviour
{
    /// <summary>
    /// Prefabs, one for each kind of effect. Each instance's EffectText builds its own line in
    /// SetText, and nothing is the prefab used when the character has no effect at all.
    /// </summary>
    public EffectText bleeding;
    public EffectText healing;
    public EffectText strength;
    public EffectText weak;
    public EffectText resist;
    public EffectText vulne;
    public EffectText debRes;
    public EffectText stun;
    public EffectText taunt;
    public EffectText nothing;
    /// <summary>
    /// Parent of every instantiated entry. Its local position is reset at the end of ShowDetails so
    /// the stacked column sits inside the background.
    /// </summary>
    public Transform startTransform;
    /// <summary>
    /// Background sprite. Its size is set from the number of entries: width 3, height 1 for a
    /// single line, or 0.55 per line otherwise.
    /// </summary>
    public SpriteRenderer sr;
    /// <summary>
    /// Entries currently shown. Only HideDetails empties it, and its Count doubles as the row index
    /// for the next entry.
    /// </summary>
    public List<EffectText> effects;
    /// <summary>
    /// Remembered so that HideDetails can reach the same taunted reference and switch off its taunt
    /// display.
    /// </summary>
    public Character character;
    /// <summary>
    /// The order of the checks below fixes the order of the rows: stun, taunt, bleed, heal,
    /// strength, weak, resist, vulnerable, debuff resistance.
    /// </summary>
    public void ShowDetails(Character chara)
    {
        character = chara;
        // Covers a character with no effect of any kind. A single "nothing" line is shown with the
        // same layout as the one-entry case, and the method returns early.
        if (!chara.stunned && chara.taunted == null && chara.poison.Sum() == 0 && chara.heal.Sum() == 0 && chara.attackBuff.Sum() == 0 && chara.attackDebuff.Sum() == 0 && chara.resistanceBuff.Sum() == 0 && chara.resistanceDebuff.Sum() == 0 && chara.debuffResist == 0)
        {
            EffectText effectText = Instantiate(nothing, startTransform).GetComponent<EffectText>();
            // No character is passed here, so this prefab's text must come from a branch of
            // SetText that never reads the character.
            effectText.SetText(0, null);
            effects.Add(effectText);
            startTransform.localPosition = new Vector3(-1.1f, 0f, 0f);
            sr.size = new Vector2(3f, 1f);
            return;
        }
        // Stun can only be the first entry, so it gets no explicit offset and keeps the prefab's
        // own local position under startTransform.
        if (chara.stunned)
        {
            EffectText effectText = Instantiate(stun, startTransform).GetComponent<EffectText>();
            effectText.SetText(0, chara);
            effects.Add(effectText);
        }
        if (chara.taunted != null)
        {
            EffectText effectText = Instantiate(taunt, startTransform).GetComponent<EffectText>();
            effectText.SetText(0, chara);
            // Places the row at y = -Count × 0.5. For example, when a stun line already exists,
            // Count is 1 and the taunt line lands at y = -0.5.
            effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
            effects.Add(effectText);
            // Turns on the taunt display on the taunted reference's interaction component.
            // HideDetails calls StopTauntShow on the same reference.
            chara.taunted.charInteraction.TauntShow();
        }
        // Each of the three slots is a separate turn. Every non-zero slot gets its own line, and
        // the slot index is passed as the turn so SetText can print that slot's amount. The same
        // pattern repeats for heal and the four stat effects.
        if (chara.poison.Sum() > 0)
        {
            // Example: poison {3, 0, 5} yields two bleed lines, at turns 0 and 2.
            if (chara.poison[0] != 0)
            {
                EffectText effectText = Instantiate(bleeding, startTransform).GetComponent<EffectText>();
                effectText.SetText(0, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.poison[1] != 0)
            {
                EffectText effectText = Instantiate(bleeding, startTransform).GetComponent<EffectText>();
                effectText.SetText(1, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.poison[2] != 0)
            {
                EffectText effectText = Instantiate(bleeding, startTransform).GetComponent<EffectText>();
                effectText.SetText(2, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
        }
        if (chara.heal.Sum() > 0)
        {
            if (chara.heal[0] != 0)
            {
                EffectText effectText = Instantiate(healing, startTransform).GetComponent<EffectText>();
                effectText.SetText(0, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.heal[1] != 0)
            {
                EffectText effectText = Instantiate(healing, startTransform).GetComponent<EffectText>();
                effectText.SetText(1, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.heal[2] != 0)
            {
                EffectText effectText = Instantiate(healing, startTransform).GetComponent<EffectText>();
                effectText.SetText(2, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
        }
        if (chara.attackBuff.Sum() > 0)
        {
            if (chara.attackBuff[0] != 0)
            {
                EffectText effectText = Instantiate(strength, startTransform).GetComponent<EffectText>();
                effectText.SetText(0, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.attackBuff[1] != 0)
            {
                EffectText effectText = Instantiate(strength, startTransform).GetComponent<EffectText>();
                effectText.SetText(1, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.attackBuff[2] != 0)
            {
                EffectText effectText = Instantiate(strength, startTransform).GetComponent<EffectText>();
                effectText.SetText(2, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
        }
        if (chara.attackDebuff.Sum() > 0)
        {
            if (chara.attackDebuff[0] != 0)
            {
                EffectText effectText = Instantiate(weak, startTransform).GetComponent<EffectText>();
                effectText.SetText(0, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.attackDebuff[1] != 0)
            {
                EffectText effectText = Instantiate(weak, startTransform).GetComponent<EffectText>();
                effectText.SetText(1, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.attackDebuff[2] != 0)
            {
                EffectText effectText = Instantiate(weak, startTransform).GetComponent<EffectText>();
                effectText.SetText(2, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
        }
        if (chara.resistanceBuff.Sum() > 0)
        {
            if (chara.resistanceBuff[0] != 0)
            {
                EffectText effectText = Instantiate(resist, startTransform).GetComponent<EffectText>();
                effectText.SetText(0, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.resistanceBuff[1] != 0)
            {
                EffectText effectText = Instantiate(resist, startTransform).GetComponent<EffectText>();
                effectText.SetText(1, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.resistanceBuff[2] != 0)
            {
                EffectText effectText = Instantiate(resist, startTransform).GetComponent<EffectText>();
                effectText.SetText(2, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
        }
        if (chara.resistanceDebuff.Sum() > 0)
        {
            if (chara.resistanceDebuff[0] != 0)
            {
                EffectText effectText = Instantiate(vulne, startTransform).GetComponent<EffectText>();
                effectText.SetText(0, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.resistanceDebuff[1] != 0)
            {
                EffectText effectText = Instantiate(vulne, startTransform).GetComponent<EffectText>();
                effectText.SetText(1, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
            if (chara.resistanceDebuff[2] != 0)
            {
                EffectText effectText = Instantiate(vulne, startTransform).GetComponent<EffectText>();
                effectText.SetText(2, chara);
                effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
                effects.Add(effectText);
            }
        }
        // Debuff resistance is a single value, not per turn, so it always passes turn 0.
        if (chara.debuffResist > 0)
        {
            EffectText effectText = Instantiate(debRes, startTransform).GetComponent<EffectText>();
            effectText.SetText(0, chara);
            effectText.gameObject.transform.localPosition = new Vector3(0f, -effects.Count() * 0.5f, 0f);
            effects.Add(effectText);
        }
        // A lone entry uses the fixed compact layout: background width 3, height 1, and the column
        // start at x = -1.1, y = 0.
        if (effects.Count() == 1)
        {
            startTransform.localPosition = new Vector3(-1.1f, 0f, 0f);
            sr.size = new Vector2(3f, 1f);
            return;
        }
        // For two or three lines, the background grows by 0.55 per line and the column is lifted
        // by 0.15 per line. With three lines, the height is 1.65 and startTransform.y is 0.45,
        // while the rows sit at 0, -0.5 and -1.0 relative to it.
        if (effects.Count() <= 3)
        {
            sr.size = new Vector2(3f, effects.Count() * 0.55f);
            startTransform.localPosition = new Vector3(-1.1f, effects.Count() * 0.15f, 0f);
            return;
        }
        // For four to six lines, the lift per line rises to 0.2. Five lines give a height of 2.75
        // and y = 1.0.
        if (effects.Count() <= 6)
        {
            sr.size = new Vector2(3f, effects.Count() * 0.55f);
            startTransform.localPosition = new Vector3(-1.1f, effects.Count() * 0.2f, 0f);
            return;
        }
        // For seven or more lines, the lift is 0.23 per line. Eight lines give a height of 4.4 and
        // y = 1.84.
        sr.size = new Vector2(3f, effects.Count() * 0.55f);
        startTransform.localPosition = new Vector3(-1.1f, effects.Count() * 0.23f, 0f);
    }

    /// <summary>
    /// Tears down whatever ShowDetails created. With effects empty again, the next ShowDetails call
    /// starts its rows at index 0.
    /// </summary>
    public void HideDetails()
    {
        foreach (EffectText effect in effects)
        {
            Destroy(effect.gameObject);
        }
        effects.Clear();
        // Both null-conditionals skip the call when no character has been shown yet or when it has
        // no taunted reference.
        character?.taunted?.charInteraction.StopTauntShow();
    }
}
