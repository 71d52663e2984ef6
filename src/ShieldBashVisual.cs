/*
 * Draws the Shield Bash card in play, replacing the attack placeholder with the shield or, when
 * upgraded, half of it rounded away from zero, and the resistance placeholder with the full
 * shield.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class ShieldBashVisual : CardVisual
{
    protected override void MainUpdateVisual()
    {
        imageSr.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        cardBackground.sprite = upgrad
            ? card.upgradedBackgroundImage
            : card.backgroundImage;
        // Both patterns are compiled anew on each redraw, and the evaluators read chara.shield
        // when Replace runs, so the text follows the current shield.
        Regex attackRegex = new Regex(patternAttack);
        Regex resistanceRegex = new Regex(patternResistance);
        string description = card.GetCardEntry(upgrad).description;
        MatchEvaluator evaluatorAttack = (Match m) =>
        {
            return upgrad
                ? ((int)System.Math.Round(chara.shield / 2f, System.MidpointRounding.AwayFromZero)).ToString()
                : chara.shield.ToString();
        };
        MatchEvaluator evaluatorResistance = (Match m) =>
        {
            return chara.shield.ToString();
        };
        description = attackRegex.Replace(description, evaluatorAttack);
        description = resistanceRegex.Replace(description, evaluatorResistance);
        namet.SetText(card.GetCardEntry(upgrad).name);
        this.description.SetText(description);
    }
}
