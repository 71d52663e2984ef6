/*
 * Fills a card's UI (art, background, name, description, cost and a counter line) from a Card in
 * several display modes. Descriptions carry numeric tokens: #aN# for attack, #rN# for resistance,
 * and plain #N#, which only VisualGameCreation handles. Each mode treats the tokens differently:
 * the reward and in-game views pass them through the caster's GetDamage and GetResistance, the
 * main menu prints the written numbers, game creation rounds them, and help leaves them as
 * written. Every mode first picks sprites and texts from upgrad, then shows the cost only when the
 * displayed form is usable. SetUpInGame, SetUpInReward and ReloadInGame store the caster and
 * counters before redrawing, and the card must be set before any redraw runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardUIVisual : MonoBehaviour
{
    public Card card;
    public Character chara;

    /// <summary>
    /// Chooses between the base and upgraded sprites, texts, cost and usability flag in every
    /// display mode. The toggle listeners in VisualMainMenu and VisualGameCreation rewrite it.
    /// </summary>
    public bool upgrad;
    /// <summary>
    /// nbCard, nbCardPlay and nbCardDiscard are the counters UpdateVisualInGame prints after "x" on
    /// the bonus line.
    /// </summary>
    public int nbCard;
    public int nbCardPlay;
    public int nbCardDiscard;

    public Image image;
    public Image backgroundImage;
    public Image costImage;

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI costText;
    public TextMeshProUGUI bonusText;

    public Toggle upgradedToggle;
    public GameObject allVisual;

    // Pattern and regex for damage and resistance evaluation
    protected static string pattern = @"#([0-9]*(?:\.[0-9]*)?)#";
    /// <summary>
    /// Matches #a, an optional decimal number and a closing #, so "#a12.5#" captures "12.5". The
    /// digits are optional in the pattern, but the evaluators hand the number to float.Parse, so a
    /// token with none, such as #a#, throws a FormatException.
    /// </summary>
    protected static string patternAttack = @"#a([0-9]*(?:\.[0-9]*)?)#";
    protected static string patternResistance = @"#r([0-9]*(?:\.[0-9]*)?)#";

    protected Regex regex = new Regex(pattern);
    protected Regex regexAttack = new Regex(patternAttack);
    protected Regex regexResistance = new Regex(patternResistance);

    /// <summary>
    /// Strips the token down to its number and reprints it unrounded. For "#a12.5#", Trim('#')
    /// gives "a12.5", Trim('a') gives "12.5", and it is parsed with the invariant culture.
    /// ToString() uses the current culture, so the output may read "12,5".
    /// </summary>
    protected MatchEvaluator evaluatorRawAttack = new MatchEvaluator(m =>
        float.Parse(
            m.Value.Trim('#').Trim('r').Trim('a'),
            CultureInfo.InvariantCulture
        ).ToString()
    );

    /// <summary>
    /// Same body as evaluatorRawAttack; it is applied to resistance matches in VisualMainMenu.
    /// </summary>
    protected MatchEvaluator evaluatorRawResistance = new MatchEvaluator(m =>
        float.Parse(
            m.Value.Trim('#').Trim('r').Trim('a'),
            CultureInfo.InvariantCulture
        ).ToString()
    );

    protected static List<LanguageEntry> classe = new List<LanguageEntry>
    {
        new LanguageEntry { language = Language.Français, text = "Nom de Personnage" },
        new LanguageEntry { language = Language.English, text = "Character Name" }
    };

    /// <summary>
    /// Copies only the UI references, not card, chara, upgrad, the counters or upgradedToggle.
    /// CharacterRewardPanel calls it when it replaces this component with a subclass on the same
    /// object.
    /// </summary>
    public void Copy(CardUIVisual cardToCopy)
    {
        this.image = cardToCopy.image;
        this.backgroundImage = cardToCopy.backgroundImage;
        this.costImage = cardToCopy.costImage;
        this.nameText = cardToCopy.nameText;
        this.descriptionText = cardToCopy.descriptionText;
        this.costText = cardToCopy.costText;
        this.bonusText = cardToCopy.bonusText;
        this.allVisual = cardToCopy.allVisual;
    }

    /// <summary>
    /// Stores everything a redraw needs, then draws the reward layout plus the bonus counter line.
    /// </summary>
    public void SetUpInGame(bool upgraded, Character caster, Card card, int nbCard, int nbCardPlay, int nbCardDiscard)
    {
        this.card = card;
        this.upgrad = upgraded;
        this.chara = caster;
        this.nbCard = nbCard;
        this.nbCardPlay = nbCardPlay;
        this.nbCardDiscard = nbCardDiscard;

        UpdateVisualInGame();
    }

    /// <summary>
    /// Stores the same values as SetUpInGame but draws only the reward layout, so bonusText is left
    /// as it was.
    /// </summary>
    public void SetUpInReward(bool upgraded, Character caster, Card card, int nbCard, int nbCardPlay, int nbCardDiscard)
    {
        this.card = card;
        this.upgrad = upgraded;
        this.chara = caster;
        this.nbCard = nbCard;
        this.nbCardPlay = nbCardPlay;
        this.nbCardDiscard = nbCardDiscard;

        UpdateVisualInReward();
    }

    /// <summary>
    /// Redraws with a new caster and new counters but keeps the card already assigned, so a card
    /// must have been set earlier.
    /// </summary>
    public void ReloadInGame(bool upgraded, Character caster, int nbCard, int nbCardPlay, int nbCardDiscard)
    {
        this.upgrad = upgraded;
        this.chara = caster;
        this.nbCard = nbCard;
        this.nbCardPlay = nbCardPlay;
        this.nbCardDiscard = nbCardDiscard;

        UpdateVisualInGame();
    }

    /// <summary>
    /// Builds three lines joined by TextMeshPro &lt;br&gt; tags: the upgraded or not-upgraded label
    /// with nbCard, the played label with nbCardPlay, and the discarded label with nbCardDiscard.
    /// With counts 2, 1 and 0 the lines end in " x2", " x1" and " x0". Each label is the first
    /// translation entry whose language matches the current settings language.
    /// </summary>
    public virtual void UpdateVisualInGame()
    {
        UpdateVisualInReward();

        if (upgrad)
        {
            bonusText.SetText(SettingsController.instance.upgradedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCard + "<br>"
                + SettingsController.instance.playedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCardPlay + "<br>"
                + SettingsController.instance.discardedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCardDiscard, true);
        }
        else
        {
            bonusText.SetText(SettingsController.instance.notUpgradedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCard + "<br>"
                 + SettingsController.instance.playedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCardPlay + "<br>"
                 + SettingsController.instance.discardedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCardDiscard, true);
        }
        // Activated here because the reward layout alone never touches bonusText.
        this.bonusText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Redraws the art, name, description and cost for the current upgrad state, resolving attack
    /// and resistance tokens through chara.
    /// </summary>
    public virtual void UpdateVisualInReward()
    {
        image.sprite = upgrad ? card.upgradedSprite : card.baseSprite;

        backgroundImage.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;

        string desc = card.GetCardEntry(upgrad).description;

        // Built on each call, so it uses whatever chara is set at that moment, and any description
        // with tokens needs chara set. The number is rounded both before and after the caster's
        // adjustment: "#a7.6#" parses to 7.6, rounds to 8, and the result of GetDamage(8) is
        // rounded again to an int.
        MatchEvaluator evaluatorAttack = new MatchEvaluator(m =>
            ((int)Mathf.Round(chara.GetDamage(Convert.ToInt32(Mathf.Round(float.Parse(
                m.Value.Trim('#').Trim('r').Trim('a'),
                CultureInfo.InvariantCulture)))))
            ).ToString()
        );

        MatchEvaluator evaluatorResistance = new MatchEvaluator(m =>
            ((int)Mathf.Round(chara.GetResistance(Convert.ToInt32(Mathf.Round(float.Parse(
                m.Value.Trim('#').Trim('r').Trim('a'),
                CultureInfo.InvariantCulture)))))
            ).ToString()
        );

        // The two patterns never match each other's tokens, and the inserted numbers contain no
        // '#', so swapping these two passes gives the same text.
        desc = regexAttack.Replace(desc, evaluatorAttack);
        desc = regexResistance.Replace(desc, evaluatorResistance);

        nameText.SetText(card.GetCardEntry(upgrad).name, true);
        descriptionText.SetText(desc, true);

        // Usability follows the displayed form: the base flag when not upgraded, the upgraded flag
        // otherwise. An unusable card gets the unusable tint and shows no cost number.
        if ((card.usableCard && !upgrad) || (card.usableCardUpgraded && upgrad))
        {
            costImage.color = CardVisual.usableCost;
            costText.SetText(upgrad ? card.costUpgraded.ToString() : card.cost.ToString(), true);
            this.costText.gameObject.SetActive(true);
        }
        else
        {
            costImage.color = CardVisual.unusableCost;
            this.costText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Main-menu view: tokens show their written values with no character adjustment, so chara is
    /// not read here.
    /// </summary>
    public virtual void VisualMainMenu()
    {
        image.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        backgroundImage.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;

        string desc = card.GetCardEntry(upgrad).description;
        desc = regexAttack.Replace(desc, evaluatorRawAttack);
        desc = regexResistance.Replace(desc, evaluatorRawResistance);

        nameText.SetText(card.GetCardEntry(upgrad).name, true);
        descriptionText.SetText(desc, true);

        if ((card.usableCard && !upgrad) || (card.usableCardUpgraded && upgrad))
        {
            costImage.color = CardVisual.usableCost;
            costText.SetText(upgrad ? card.costUpgraded.ToString() : card.cost.ToString(), true);
            this.costText.gameObject.SetActive(true);
        }
        else
        {
            costImage.color = CardVisual.unusableCost;
            this.costText.gameObject.SetActive(false);
        }

        // Each toggle change calls this method again, which would stack handlers, so the old ones
        // are removed first to keep a single handler. RemoveAllListeners drops only listeners
        // added in code, not those set in the Inspector.
        upgradedToggle.onValueChanged.RemoveAllListeners();
        upgradedToggle.onValueChanged.AddListener((boolValue) =>
        {
            upgrad = boolValue;
            VisualMainMenu();
        });
    }

    /// <summary>
    /// Help view does no token replacement, so a description shows tokens exactly as written, such
    /// as #a12#.
    /// </summary>
    public virtual void VisualHelp()
    {
        image.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        backgroundImage.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;

        string desc = card.GetCardEntry(upgrad).description;

        nameText.SetText(card.GetCardEntry(upgrad).name, true);
        descriptionText.SetText(desc, true);

        if ((card.usableCard && !upgrad) || (card.usableCardUpgraded && upgrad))
        {
            costImage.color = CardVisual.usableCost;
            costText.SetText(upgrad ? card.costUpgraded.ToString() : card.cost.ToString(), true);
            this.costText.gameObject.SetActive(true);
        }
        else
        {
            costImage.color = CardVisual.unusableCost;
            this.costText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine that fills the card from cardID when it has no ID yet, then draws every token as a
    /// rounded plain number and a single count line for nbCards.
    /// </summary>
    virtual public IEnumerator VisualGameCreation(int nbCards, string cardID, bool loading)
    {
        // While loading, the whole visual stays hidden until the final step, so a half-filled card
        // is never displayed.
        if (loading)
        {
            this.allVisual.SetActive(false);
        }

        // An empty ID marks a card that is not filled yet. The generated card's data is copied
        // field by field into the existing card, so that card must not be null.
        if (card.ID == string.Empty)
        {
            yield return StartCoroutine(CardGenerator.instance.CreateCardGameObject(cardID, (cardGameObject) =>
            {
                Card x = cardGameObject.GetComponent<Card>();

                this.card.ID = x.ID;

                this.card.cardEntries = x.cardEntries;
                this.card.cardEntriesUpgrade = x.cardEntriesUpgrade;
                this.card.cost = x.cost;
                this.card.costUpgraded = x.costUpgraded;
                this.card.usableCard = x.usableCard;
                this.card.usableCardUpgraded = x.usableCardUpgraded;
                this.card.baseSprite = x.baseSprite;
                this.card.upgradedSprite = x.upgradedSprite;
                this.card.backgroundImage = x.backgroundImage;
                this.card.upgradedBackgroundImage = x.upgradedBackgroundImage;
            }));
        }

        image.sprite = upgrad ? card.upgradedSprite : card.baseSprite;
        backgroundImage.sprite = upgrad ? card.upgradedBackgroundImage : card.backgroundImage;

        Regex r = new Regex(pattern);
        Regex rAttack = new Regex(patternAttack);
        Regex rResistance = new Regex(patternResistance);

        string desc = card.GetCardEntry(upgrad).description;
        // Rounds the written value with no character adjustment, so "#a7.6#" and "#7.6#" both
        // become "8".
        MatchEvaluator evaluator = new MatchEvaluator(m =>
            ((int)Mathf.Round(float.Parse(
                m.Value.Trim('#').Trim('r').Trim('a'),
                CultureInfo.InvariantCulture))).ToString()
        );

        // The plain pattern needs digits, a dot or the closing '#' right after the opening one, so
        // it leaves #a and #r tokens for the next two passes.
        desc = r.Replace(desc, evaluator);
        desc = rAttack.Replace(desc, evaluator);
        desc = rResistance.Replace(desc, evaluator);

        nameText.SetText(card.GetCardEntry(upgrad).name, true);
        this.nameText.gameObject.SetActive(true);
        descriptionText.SetText(desc, true);
        this.descriptionText.gameObject.SetActive(true);

        if ((card.usableCard && !upgrad) || (card.usableCardUpgraded && upgrad))
        {
            costImage.color = CardVisual.usableCost;
            costText.SetText(upgrad ? card.costUpgraded.ToString() : card.cost.ToString(), true);
            this.costText.gameObject.SetActive(true);
        }
        else
        {
            costImage.color = CardVisual.unusableCost;
            this.costText.gameObject.SetActive(false);
        }

        // Shows only the not-upgraded label with nbCards, in black, 48 units below the toggle in
        // local space.
        bonusText.SetText(SettingsController.instance.notUpgradedTranslation.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().text + " x" + nbCards, true);
        bonusText.color = Color.black;
        bonusText.gameObject.transform.localPosition = upgradedToggle.gameObject.transform.localPosition + new Vector3(0, -48, 0);
        this.bonusText.gameObject.SetActive(true);

        // Toggle changes restart this coroutine with loading false, so later redraws do not hide
        // the visual. Once the card holds a non-empty ID, generation is skipped on those runs.
        upgradedToggle.onValueChanged.RemoveAllListeners();
        upgradedToggle.onValueChanged.AddListener((boolValue) =>
        {
            upgrad = boolValue;
            StartCoroutine(VisualGameCreation(nbCards, cardID, false));
        });

        // Removes the CardAdaptation component from this object; Unity applies Destroy at the end
        // of the frame.
        Destroy(this.GetComponent<CardAdaptation>());

        if (loading)
        {
            this.allVisual.SetActive(true);
        }
        yield return null;
    }
}
