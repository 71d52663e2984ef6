/*
 * Draws a card in the world: sprites, name, a description whose tokens are replaced with the
 * caster's numbers, a cost badge and sorting orders. SetUp and SetUpReward record the upgrade
 * state and caster, then refresh through UpdateVisual or UpdateVisualReward. Both of these call
 * the overridable MainUpdateVisual before setting the cost. The card's hand slot, cardNum,
 * together with baseLayer, decides the sorting orders that ScaleUp and ScaleDown apply, and
 * Selected and CancelSelected pair those with the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;
using System.Globalization;

/// <summary>
/// Manages the card's visual in the world
/// </summary>
public class CardVisual : MonoBehaviour
{
    public Card card;
    public TextMeshPro namet;
    public TextMeshPro description;
    public TextMeshPro cost;
    public Character chara;
    public bool upgrad;
    public SpriteRenderer selected;
    public SpriteRenderer discarding;
    public SpriteRenderer cardSr;
    public SpriteRenderer costSr;
    public SpriteRenderer imageSr;
    public SpriteRenderer cardBackground;

    /// <summary>
    /// baseLayer plus twice cardNum is the card's sorting slot.
    /// </summary>
    public int baseLayer;
    public int cardNum;

    /// <summary>
    /// Tokens hold a number with an optional decimal part between '#' signs, prefixed with 'a' for
    /// attack or 'r' for resistance.
    /// </summary>
    protected static string pattern = @"#([0-9]*(?:\.[0-9]*)?)#";
    protected static string patternAttack = @"#a([0-9]*(?:\.[0-9]*)?)#";
    protected static string patternResistance = @"#r([0-9]*(?:\.[0-9]*)?)#";
    /// <summary>
    /// Shared cost badge colours, also used by the UI card visuals.
    /// </summary>
    public static Color usableCost = new Color(0f, .75f, 1f, 1f);
    public static Color unusableCost = new Color(1f, .1f, 0f, 1f);

    public virtual void SetUp(bool upgraded, Character caster)
    {
        upgrad = upgraded;
        chara = caster;
        UpdateVisual(0);
    }

    public void SetUpReward(bool upgraded, Character caster)
    {
        upgrad = upgraded;
        chara = caster;
        UpdateVisualReward();
    }

    /// <summary>
    /// cardNum is set before ScaleDown so the sorting orders match the new slot.
    /// </summary>
    public void UpdateVisual(int cardNumero)
    {
        UpdateVisual();
        cardNum = cardNumero;
        ScaleDown();
    }

    protected virtual void MainUpdateVisual()
    {
        // Set up values of the card
        imageSr.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        cardBackground.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;

        Regex myRegex = new Regex(patternAttack);
        Regex myRegex2 = new Regex(patternResistance);

        string descrip = card.GetCardEntry(upgrad).description;
        // Both evaluators trim the '#' and the 'r'/'a' prefix, parse the rest with the invariant
        // culture and round it: "#a4#" becomes GetDamage(4), rounded to an integer string, while
        // "#r3#" goes through GetResistance.
        MatchEvaluator a = delegate (Match m)
        {
            return ((int)Mathf.Round(chara.GetDamage((int)Mathf.Round(float.Parse(m.Value.Trim('#').Trim('r', 'a'), CultureInfo.InvariantCulture))))).ToString();
        };
        MatchEvaluator b = delegate(Match m)
        {
            return ((int)Mathf.Round(chara.GetResistance((int)Mathf.Round(float.Parse(m.Value.Trim('#').Trim('r', 'a'), CultureInfo.InvariantCulture))))).ToString();
        };
        // Attack tokens are replaced first, then resistance tokens; other text is left as written.
        descrip = myRegex.Replace(descrip, a);
        descrip = myRegex2.Replace(descrip, b);

        // Changes its values to those of the card
        namet.SetText(card.GetCardEntry(upgrad).name);
        description.SetText(descrip);
    }

    public virtual void UpdateVisual()
    {
        MainUpdateVisual();

        if (card.usableCard && !upgrad || card.usableCardUpgraded && upgrad)
        {
            costSr.color = usableCost;
            cost.gameObject.SetActive(true);
            // Shows 0 while a free action is pending, else the cost for the upgrade state.
            cost.SetText(GameController.instance.gameState.freeAction > 0? "0" : upgrad ? card.costUpgraded.ToString() : card.cost.ToString());
        }
        else
        {
            costSr.color = unusableCost;
            cost.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Like UpdateVisual, but the cost text always shows the card's own cost, ignoring free
    /// actions.
    /// </summary>
    protected virtual void UpdateVisualReward()
    {
        MainUpdateVisual();

        if (card.usableCard && !upgrad || card.usableCardUpgraded && upgrad)
        {
            costSr.color = usableCost;
            cost.gameObject.SetActive(true);
            cost.SetText(upgrad ? card.costUpgraded.ToString() : card.cost.ToString());
        }
        else
        {
            costSr.color = unusableCost;
            cost.gameObject.SetActive(false);
        }
    }

    public void ScaleUp()
    {
        // Raised orders are the lowered ones plus 10, except the image, which moves from -1 to +9;
        // with baseLayer 0 and cardNum 3, the lowered orders span 4 to 7 and the raised ones 14 to
        // 17.
        selected.sortingOrder = baseLayer + 2 * cardNum - 2 + 10;
        discarding.sortingOrder = baseLayer + 2 * cardNum - 2 + 10;
        cardSr.sortingOrder = baseLayer + 2 * cardNum - 1 + 10;
        costSr.sortingOrder = baseLayer + 2 * cardNum + 10;
        imageSr.sortingOrder = baseLayer + 2 * cardNum + 9;
        namet.sortingOrder = baseLayer + 2 * cardNum + 10;
        description.sortingOrder = baseLayer + 2 * cardNum + 10;
        cost.sortingOrder = baseLayer + 2 * cardNum + 1 + 10;
    }

    public void ScaleDown()
    {
        // The highlight and discard marks sit behind the card sprite and image, which sit behind
        // the cost badge and texts, with the cost text on top.
        selected.sortingOrder = baseLayer + 2 * cardNum - 2;
        discarding.sortingOrder = baseLayer + 2 * cardNum - 2;
        cardSr.sortingOrder = baseLayer + 2 * cardNum - 1;
        costSr.sortingOrder = baseLayer + 2 * cardNum;
        imageSr.sortingOrder = baseLayer + 2 * cardNum - 1;
        namet.sortingOrder = baseLayer + 2 * cardNum;
        description.sortingOrder = baseLayer + 2 * cardNum;
        cost.sortingOrder = baseLayer + 2 * cardNum + 1;
    }

    public void Selected()
    {
        ScaleUp();
        selected.gameObject.SetActive(true);
    }

    public void CancelSelected()
    {
        ScaleDown();
        selected.gameObject.SetActive(false);
    }

    public void Discard(bool discard)
    {
        discarding.gameObject.SetActive(discard);
    }
}
