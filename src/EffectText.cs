using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

/// <summary>
/// One effect row. Fills its description template, chosen by the current language, with values read
/// from the character.
/// </summary>
public class EffectText : MonoBehaviour
{
    private static string patternA = "#a#";
    private static string patternT = "#t#";
    public TextMeshPro text;
    /// <summary>
    /// Needs an entry for every selectable language. FirstOrDefault has no other language to fall
    /// back on.
    /// </summary>
    public List<LanguageEntry> description;
    public Effect e;
    /// <summary>
    /// turn is the slot index into the character's per-slot arrays, 0 to 2. c may be null only when
    /// e is Stun, Taunt or a value with no case of its own.
    /// </summary>
    public void SetText(int turn, Character c)
    {
        Regex regex = new Regex(patternA);
        Regex regexT = new Regex(patternT);
        string description1 = "";
        switch (e)
        {
            case Effect.Bleed:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                // Regex.Replace rewrites every occurrence in one pass, so later iterations find
                // nothing left. #a# becomes the slot's value and #t# the slot index plus one. For
                // slot 1 holding 3, "#a#" and "#t#" become "3" and "2".
                foreach (var item in regex.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternA, c.poison[turn].ToString());
                }
                foreach (var item in regexT.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Heal:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternA, c.heal[turn].ToString());
                }
                foreach (var item in regexT.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Strength:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternA, c.attackBuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Weak:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternA, c.attackDebuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Resist:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternA, c.resistanceBuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.Vulnerable:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                foreach (var item in regex.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternA, c.resistanceDebuff[turn].ToString());
                }
                foreach (var item in regexT.Matches(description1))
                {
                    var d = (Match)item;
                    description1 = Regex.Replace(description1, patternT, (turn + 1).ToString());
                }
                break;
            case Effect.DebuffResist:
                // This text has no placeholder; the value is appended directly after it.
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + c.debuffResist.ToString();
                break;
            case Effect.Stun:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                break;
            case Effect.Taunt:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                break;
            default:
                description1 = description.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text;
                break;
        }
        text.SetText(description1);

    }
}
