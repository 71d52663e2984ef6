/*
 * Mirrors a character's state on screen: SetUp subscribes to statusChangeEvent and redraws once,
 * and each later change redraws health, shield, every buff and debuff icon, and the card counter.
 */
using System.Linq;
using TMPro;
using UnityEngine;
public class CharacterStatus : MonoBehaviour
{
    public Character character;
    public Transform healthBar;
    public TextMeshPro healthText;
    public GameObject shieldIcon;
    public TextMeshPro shieldText;
    public SpriteRenderer attackCounter;
    public GameObject attackUp;
    public GameObject resistanceUp;
    public GameObject healOverTime;
    public GameObject debuffResistance;
    public GameObject attackDown;
    public GameObject resistanceDown;
    public GameObject poison;
    public GameObject taunt;
    public GameObject stun;
    public virtual void SetUp(Character chara, int i)
    {
        character = chara;
        character.statusChangeEvent.AddListener(() =>
        {
            StatusUpdate();
        });
        StatusUpdate();
    }
    protected virtual void StatusUpdate()
    {
        HealthUpdate();
        ShieldUpdate();
        BuffsUpdate();
        DebuffsUpdate();
        AttackCounterUpdate();
    }
    protected void HealthUpdate()
    {
        // The bar scales by the health fraction on x, so 30 of 40 gives 0.75.
        healthBar.localScale = new Vector3(
            (float)character.health / (float)character.healthMax,
            1f,
            1f
        );
        healthText.SetText(
            character.health.ToString() + "/" + character.healthMax.ToString()
        );
    }
    protected void ShieldUpdate()
    {
        // The shield number is updated only while shield is positive; otherwise the icon is hidden
        // and its text left as it was.
        shieldIcon.SetActive(character.shield > 0);
        if (character.shield > 0)
        {
            shieldText.SetText(character.shield.ToString());
        }
    }
    protected void BuffsUpdate()
    {
        // Each icon tracks its own list sum, so a character with both a buff and a debuff of the
        // same stat shows both icons.
        attackUp.SetActive(character.attackBuff.Sum() > 0);
        resistanceUp.SetActive(character.resistanceBuff.Sum() > 0);
        healOverTime.SetActive(character.heal.Sum() > 0);
        debuffResistance.SetActive(character.debuffResist > 0);
    }
    protected void DebuffsUpdate()
    {
        attackDown.SetActive(character.attackDebuff.Sum() > 0);
        resistanceDown.SetActive(character.resistanceDebuff.Sum() > 0);
        poison.SetActive(character.poison.Sum() > 0);
        taunt.SetActive(character.taunted != null);
        stun.SetActive(character.stunned);
    }
    protected void AttackCounterUpdate()
    {
        // cardCounter picks the sprite, so characterAttackCounter needs an entry for each counter
        // value from 0 to 2.
        attackCounter.sprite = character.characterAttackCounter[character.cardCounter];
    }
}
