/*
 * Renders the Arrow Rain card in two places, a reward-screen UI element and an in-world card. Each
 * replaces attack tokens such as "#a5#" in the description with the caster's damage for that base
 * value. Before GetDamage, both classes add a bonus to the base: the number of times the player
 * character has played this card, divided by 3 when upgraded and by 4 otherwise. The UI variant
 * also fills in the cost badge, while the world variant leaves cost to the base
 * CardVisual.UpdateVisual.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;

public class ArrowRainUIVisual : CardUIVisual
{
    /// <summary>
    /// Update the visual for a new card in the reward selection.
    /// </summary>
    public override void UpdateVisualInReward()
    {
        // Set up values of the card
        image.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        backgroundImage.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;
        string descrip = card.GetCardEntry(upgrad).description;

        // Token "#a5#" is trimmed to "5", parsed with the invariant culture and rounded; with
        // nbPlay 12 the bonus is 4 upgraded or 3 otherwise, so GetDamage receives 9 or 8, and its
        // result is rounded to the printed integer.
        MatchEvaluator a = delegate (Match m)
        {
            // Looks up the play record for this card ID in the caster's skillCardID list; chara
            // must be a PlayerCharacter for the cast to succeed.
            SerializableCard skillCard = ((PlayerCharacter)chara).skillCardID.Where(x => x.cardID == card.ID).FirstOrDefault();
            if (skillCard != null)
            {
                return ((int)Mathf.Round(chara.GetDamage((int)Mathf.Round(float.Parse(m.Value.Trim('#').Trim('r', 'a'), CultureInfo.InvariantCulture)) + skillCard.nbPlay / (upgrad ? 3 : 4)))).ToString();
            }
            // Without a play record, the base value alone goes to GetDamage.
            return ((int)Mathf.Round(chara.GetDamage((int)Mathf.Round(float.Parse(m.Value.Trim('#').Trim('r', 'a'), CultureInfo.InvariantCulture))))).ToString();
        };
        descrip = regexAttack.Replace(descrip, a);

        // Changes its values to those of the card
        nameText.SetText(card.GetCardEntry(upgrad).name);
        descriptionText.SetText(descrip);
        // && binds tighter than ||, so the usable flag for the current upgrade state decides;
        // unusable cards get the red badge and no cost text.
        if (card.usableCard && !upgrad || card.usableCardUpgraded && upgrad)
        {
            costImage.color = CardVisual.usableCost;
            costText.SetText(upgrad ? card.costUpgraded.ToString() : card.cost.ToString());
            costText.gameObject.SetActive(true);
        }
        else
        {
            costImage.color = CardVisual.unusableCost;
            costText.gameObject.SetActive(false);
        }
    }
}

public class ArrowRainVisual : CardVisual
{
    protected override void MainUpdateVisual()
    {
        // Set up values of the card
        imageSr.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        cardBackground.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;

        Regex myRegex = new Regex(patternAttack);

        string descrip = card.GetCardEntry(upgrad).description;
        MatchEvaluator a = delegate (Match m)
        {
            // Same bonus as the reward version, but the play record is read directly, and this
            // class rewrites only attack tokens, not "#r" resistance ones.
            return ((int)Mathf.Round(chara.GetDamage((int)Mathf.Round(float.Parse(m.Value.Trim('#').Trim('r', 'a'), CultureInfo.InvariantCulture)) + ((PlayerCharacter)chara).skillCardID.Where(x => x.cardID == card.ID).FirstOrDefault().nbPlay / (upgrad ? 3 : 4)))).ToString();
        };
        descrip = myRegex.Replace(descrip, a);

        // Changes its values to those of the card
        namet.SetText(card.GetCardEntry(upgrad).name);
        description.SetText(descrip);
    }
}
