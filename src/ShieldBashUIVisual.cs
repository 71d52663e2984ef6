/*
 * Draws the Shield Bash card in the reward view, filling the description's placeholders from the
 * owner's current shield.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
public class ShieldBashUIVisual : CardUIVisual
{
    public override void UpdateVisualInReward()
    {
        image.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        backgroundImage.sprite = upgrad
            ? card.upgradedBackgroundImage
            : card.backgroundImage;
        string description = card.GetCardEntry(upgrad).description;
        // The attack placeholder shows the full shield, or half of it rounded away from zero when
        // upgraded: shield 5 shows 3.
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
        description = regexAttack.Replace(description, evaluatorAttack);
        description = regexResistance.Replace(description, evaluatorResistance);
        nameText.SetText(card.GetCardEntry(upgrad).name);
        descriptionText.SetText(description);
        // The cost number is shown only if the card is usable in its current upgrade state;
        // otherwise the badge takes the unusable colour and the number is hidden.
        if ((card.usableCard && !upgrad) || (card.usableCardUpgraded && upgrad))
        {
            costImage.color = CardVisual.usableCost;
            costText.SetText(
                upgrad ? card.costUpgraded.ToString() : card.cost.ToString()
            );
            costText.gameObject.SetActive(true);
        }
        else
        {
            costImage.color = CardVisual.unusableCost;
            costText.gameObject.SetActive(false);
        }
    }
}
