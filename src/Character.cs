/*
 * Holds a combatant's stats and timed status effects, and applies damage, healing and buffs to
 * them. Each timed effect is a three-slot list where slot k holds amounts that still apply for k+1
 * more effect ticks, and the sum over a list gives the current modifier. Every state change raises
 * statusChangeEvent so listeners such as the status display can redraw, and lethal damage also
 * raises deathEvent. UpdateEffects, run from EndTurn, applies heal and poison and shifts every
 * list one slot down, while debuffResist charges each block one incoming negative effect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
[System.Serializable]
public class Character : MonoBehaviour
{
    public string ID;
    public List<LanguageEntry> characterName;
    public List<LanguageEntry> characterDescription;
    public Sprite characterSprite;
    public Sprite characterSilhouetteSprite;
    public List<Sprite> characterAttackCounter;
    public int health;
    public int healthMax;
    public float attackDamage;
    public int shield;
    public List<int> attackBuff;
    public List<int> attackDebuff;
    public List<int> resistanceBuff;
    public List<int> resistanceDebuff;
    public int debuffResist;
    public List<int> poison;
    public List<int> heal;
    public Character taunted;
    public bool stunned;
    public UnityEvent deathEvent;
    public UnityEvent statusChangeEvent;
    public int cardCounter;
    public CharacterInteraction charInteraction;
    /// <summary>
    /// Each effect list gets exactly three zero slots; the Add methods index slot duration-1 and
    /// the tick code reads indices 0 to 2, so durations must be 1 to 3.
    /// </summary>
    private void Awake()
    {
        poison = new List<int>();
        poison.Add(0);
        poison.Add(0);
        poison.Add(0);
        heal = new List<int>();
        heal.Add(0);
        heal.Add(0);
        heal.Add(0);
        attackBuff = new List<int>();
        attackBuff.Add(0);
        attackBuff.Add(0);
        attackBuff.Add(0);
        resistanceBuff = new List<int>();
        resistanceBuff.Add(0);
        resistanceBuff.Add(0);
        resistanceBuff.Add(0);
        attackDebuff = new List<int>();
        attackDebuff.Add(0);
        attackDebuff.Add(0);
        attackDebuff.Add(0);
        resistanceDebuff = new List<int>();
        resistanceDebuff.Add(0);
        resistanceDebuff.Add(0);
        resistanceDebuff.Add(0);
        taunted = null;
        stunned = false;
        deathEvent = new UnityEvent();
        statusChangeEvent = new UnityEvent();
    }
    public virtual void SetUp(SerializableCharacter sc)
    {
        ID = sc.ID;
        health = sc.health;
        healthMax = sc.healthMax;
        attackDamage = sc.attackDamage;
        shield = sc.shield;
        cardCounter = sc.cardCounter;
    }
    public virtual void Scale() { }
    /// <summary>
    /// Adds the net attack modifier (buff sum minus debuff sum) to the base damage but never lets
    /// the result drop below half: damage 10 with debuff 7 gives 5, with debuff 3 gives 7.
    /// </summary>
    public virtual float GetDamage(float damage)
    {
        if (attackBuff.Sum() - attackDebuff.Sum() < -damage / 2f)
        {
            return damage / 2f;
        }
        else
        {
            return damage + attackBuff.Sum() - attackDebuff.Sum();
        }
    }
    /// <summary>
    /// Same rule as GetDamage applied to the resistance lists: the net resistance modifier is added
    /// to amount, floored at half of amount.
    /// </summary>
    public virtual float GetResistance(float amount)
    {
        if (resistanceBuff.Sum() - resistanceDebuff.Sum() < -amount / 2f)
        {
            return amount / 2f;
        }
        else
        {
            return amount + resistanceBuff.Sum() - resistanceDebuff.Sum();
        }
    }
    public void AddShield(int amount)
    {
        shield += amount;
        statusChangeEvent.Invoke();
    }
    public void DamageShield(int amount)
    {
        shield -= amount;
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// Returns true only on the hit that drops health to zero; a zero hit or an already dead target
    /// returns false without raising any event.
    /// </summary>
    public bool GetHit(float damage)
    {
        if (damage == 0 || health <= 0)
        {
            return false;
        }
        // Net resistance lowers damage, but at most by half: damage 10 against resistance buff 8
        // clamps to -5, so 5 is taken; a net debuff raises damage without limit.
        float resistance = -resistanceBuff.Sum() + resistanceDebuff.Sum();
        if (resistance < -damage / 2f)
        {
            resistance = -damage / 2f;
        }
        // Damage is rounded away from zero (4.5 becomes 5) and taken from the shield first; a
        // negative shield spills into health, so shield 3 and 5 damage leave shield 0 and health 2
        // lower.
        shield -= (int)System.Math.Round(damage + resistance, System.MidpointRounding.AwayFromZero);
        if (shield < 0)
        {
            health += shield;
            shield = 0;
        }
        // Health is clamped at zero, and the status event fires before the death event so
        // listeners see the final values.
        if (health <= 0)
        {
            health = 0;
            statusChangeEvent.Invoke();
            deathEvent.Invoke();
            return true;
        }
        statusChangeEvent.Invoke();
        return false;
    }
    /// <summary>
    /// Health is capped at healthMax, so healing beyond the cap is lost.
    /// </summary>
    public void GetHealed(int amount)
    {
        health += amount;
        if (health > healthMax)
        {
            health = healthMax;
        }
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// Percent is a fraction of healthMax, rounded down: 0.25 of 30 heals 7.
    /// </summary>
    public void GetHealedPercent(float percent)
    {
        GetHealed((int)System.Math.Floor(healthMax * percent));
    }
    /// <summary>
    /// While debuff resist charges remain, one charge is spent and the taunt is ignored; the same
    /// rule guards Stun, AddPoison and both debuff methods.
    /// </summary>
    public void Taunt(Character character)
    {
        if (debuffResist > 0)
        {
            debuffResist--;
            statusChangeEvent.Invoke();
            return;
        }
        taunted = character;
        statusChangeEvent.Invoke();
    }
    public void Stun()
    {
        if (debuffResist > 0)
        {
            debuffResist--;
            statusChangeEvent.Invoke();
            return;
        }
        stunned = true;
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// Turn is 1 to 3 and picks the slot: AddPoison(2, 3) deals 2 on each of the next three
    /// UpdateEffects ticks; turn 0 returns before any resist charge is spent.
    /// </summary>
    public void AddPoison(int amount, int turn)
    {
        if (turn == 0)
        {
            return;
        }
        if (debuffResist > 0)
        {
            debuffResist--;
            statusChangeEvent.Invoke();
            return;
        }
        poison[turn - 1] += amount;
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// Returns the total poison before the change; reduce shifts the slots down one tick without
    /// dealing that damage, otherwise all poison is cleared.
    /// </summary>
    public int RemovePoison(bool reduce)
    {
        int poisonTotal = poison.Sum();
        if (reduce)
        {
            poison[0] = poison[1];
            poison[1] = poison[2];
            poison[2] = 0;
        }
        else
        {
            poison[0] = 0;
            poison[1] = 0;
            poison[2] = 0;
        }
        statusChangeEvent.Invoke();
        return poisonTotal;
    }
    /// <summary>
    /// Heal over time uses the same slot rule as poison and is never blocked by debuff resist.
    /// </summary>
    public void AddHeal(int amount, int turn)
    {
        if (turn == 0)
        {
            return;
        }
        heal[turn - 1] += amount;
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// A buff counts in the sums at once and stays for duration ticks; an amount of 0 is ignored,
    /// while duration is not checked and must be 1 to 3.
    /// </summary>
    public void AddResistanceBuff(int amount, int duration)
    {
        if (amount == 0)
        {
            return;
        }
        resistanceBuff[duration - 1] += amount;
        statusChangeEvent.Invoke();
    }
    public void AddResistanceDebuff(int amount, int duration)
    {
        if (amount == 0)
        {
            return;
        }
        if (debuffResist > 0)
        {
            debuffResist--;
            statusChangeEvent.Invoke();
            return;
        }
        resistanceDebuff[duration - 1] += amount;
        statusChangeEvent.Invoke();
    }
    public void AddAttackBuff(int amount, int duration)
    {
        if (amount == 0)
        {
            return;
        }
        attackBuff[duration - 1] += amount;
        statusChangeEvent.Invoke();
    }
    public void AddAttackDebuff(int amount, int duration)
    {
        if (amount == 0)
        {
            return;
        }
        if (debuffResist > 0)
        {
            debuffResist--;
            statusChangeEvent.Invoke();
            return;
        }
        attackDebuff[duration - 1] += amount;
        statusChangeEvent.Invoke();
    }
    public void AddDebuffResist(int amount)
    {
        if (amount == 0)
        {
            return;
        }
        debuffResist += amount;
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// Clears only negative effects, leaving heal, buffs and debuff resist in place.
    /// </summary>
    public void RemoveBadEffects()
    {
        poison[0] = 0;
        poison[1] = 0;
        poison[2] = 0;
        attackDebuff[0] = 0;
        attackDebuff[1] = 0;
        attackDebuff[2] = 0;
        resistanceDebuff[0] = 0;
        resistanceDebuff[1] = 0;
        resistanceDebuff[2] = 0;
        taunted = null;
        stunned = false;
        statusChangeEvent.Invoke();
    }
    public void RemoveEffects()
    {
        poison[0] = 0;
        poison[1] = 0;
        poison[2] = 0;
        heal[0] = 0;
        heal[1] = 0;
        heal[2] = 0;
        attackBuff[0] = 0;
        attackBuff[1] = 0;
        attackBuff[2] = 0;
        resistanceBuff[0] = 0;
        resistanceBuff[1] = 0;
        resistanceBuff[2] = 0;
        attackDebuff[0] = 0;
        attackDebuff[1] = 0;
        attackDebuff[2] = 0;
        resistanceDebuff[0] = 0;
        resistanceDebuff[1] = 0;
        resistanceDebuff[2] = 0;
        debuffResist = 0;
        taunted = null;
        stunned = false;
        statusChangeEvent.Invoke();
    }
    /// <summary>
    /// Heal is applied before poison, so health 5 of 10 with heal 3 and poison 6 ends at 2 instead
    /// of dying first. Each list then shifts down one slot, and taunt and stun are cleared, so they
    /// last only until this tick.
    /// </summary>
    public IEnumerator UpdateEffects()
    {
        GetHealed(heal.Sum());
        heal[0] = heal[1];
        heal[1] = heal[2];
        heal[2] = 0;
        GetHit(poison.Sum());
        poison[0] = poison[1];
        poison[1] = poison[2];
        poison[2] = 0;
        attackBuff[0] = attackBuff[1];
        attackBuff[1] = attackBuff[2];
        attackBuff[2] = 0;
        attackDebuff[0] = attackDebuff[1];
        attackDebuff[1] = attackDebuff[2];
        attackDebuff[2] = 0;
        resistanceBuff[0] = resistanceBuff[1];
        resistanceBuff[1] = resistanceBuff[2];
        resistanceBuff[2] = 0;
        resistanceDebuff[0] = resistanceDebuff[1];
        resistanceDebuff[1] = resistanceDebuff[2];
        resistanceDebuff[2] = 0;
        taunted = null;
        stunned = false;
        statusChangeEvent.Invoke();
        yield return null;
    }
    public void UpdateVisual()
    {
        statusChangeEvent.Invoke();
    }
    public virtual IEnumerator StartTurn()
    {
        yield return null;
    }
    public virtual IEnumerator EndTurn()
    {
        yield return StartCoroutine(UpdateEffects());
    }
    public virtual IEnumerator PlayTurn()
    {
        if (stunned)
        {
            yield break;
        }
        if (taunted != null)
        {
            taunted.GetHit(GetDamage(attackDamage));
        }
        else
        {
            // Without a taunt, attacks a player character picked uniformly at random.
            PlayerController.instance
                .GetCharacters()
                .ElementAt(
                    Random.Range(0, PlayerController.instance.GetCharacters().Count())
                )
                .GetHit(GetDamage(attackDamage));
        }
        yield return null;
    }
    public virtual void EndBattle()
    {
        taunted = null;
        stunned = false;
    }
    public virtual void StartBattle() { }
    public virtual void CardPlayed(SerializableCard card)
    {
        Counter();
    }
    public virtual void CardSacrified(SerializableCard card) { }
    /// <summary>
    /// Every third played card resets the counter and fires Effect, keeping cardCounter in 0 to 2,
    /// which CharacterStatus uses as a sprite index.
    /// </summary>
    protected virtual void Counter()
    {
        cardCounter++;
        if (cardCounter >= 3)
        {
            cardCounter = 0;
            Effect();
        }
        UpdateVisual();
    }
    protected virtual void Effect() { }
    public virtual void SetCharacter(SpriteRenderer interactableSr, SpriteRenderer sr)
    {
        interactableSr.sprite = characterSilhouetteSprite;
        sr.sprite = characterSprite;
    }
    /// <summary>
    /// Returns the text of the first name entry whose language matches the current settings.
    /// </summary>
    public virtual string GetName()
    {
        return characterName
            .Where(x => x.language == SettingsController.instance.settings.language)
            .FirstOrDefault()
            .text;
    }
}
