/*
 * Fills a status-effect description in the current language and shows it on a TextMeshPro label.
 * The entry in description whose language matches SettingsController's setting supplies the
 * template, and e decides which of the character's per-turn arrays provides the amount.
 * CharacterStatusDetails calls SetText once for each line it creates, passing the turn slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class EffectText : MonoBehaviour
{
    /// <summary>
    /// Placeholder in a template that is replaced with the effect's amount for the given turn.
    /// </summary>
    private static string patternA = "#a#";
    /// <summary>
    /// Placeholder that is replaced with the turn shown as a 1-based number.
    /// </summary>
    private static string patternT = "#t#";
    public TextMeshPro text;
    public List<LanguageEntry> description;
    public Effect e;
    /// <summary>
    /// turn indexes the character's three-slot arrays, 0 to 2. For example, with poison {3, 0, 5}
    /// and turn 2, "#a#" becomes "5" and "#t#" becomes "3".
    /// </summary>
    public void SetText(int turn, Character c)
    {
        Regex regex = new Regex(patternA);
        Regex regexT = new Regex(patternT);
        string filledText = "";
        switch (e)
        {
            case Effect.Bleed:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                // Regex.Replace swaps every occurrence on the first pass, so later iterations find
                // nothing left to change. A template without the placeholder is left as it is.
                foreach (var item in regex.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternA, c.poison[turn].ToString());
                }
                foreach (var item in regexT.Matches(filledText))
                {
                    // The turn is shown 1-based, so slot 0 appears as 1.
                    filledText = Regex.Replace(filledText, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Heal:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternA, c.heal[turn].ToString());
                }
                foreach (var item in regexT.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Strength:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternA, c.attackBuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Weak:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternA, c.attackDebuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Resist:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternA, c.resistanceBuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Vulnerable:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternA, c.resistanceDebuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(filledText))
                {
                    filledText = Regex.Replace(filledText, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.DebuffResist:
                // Here the value is appended after the template instead of filling a placeholder.
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + c.debuffResist.ToString();
                break;
            // Stun, Taunt and the default branch never read c, which is why a null character works
            // only for effects handled in these branches.
            case Effect.Stun:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                break;
            case Effect.Taunt:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                break;
            default:
                filledText = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                break;
        }
        text.SetText(filledText);

    }
}
