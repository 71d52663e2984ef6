/// <summary>
/// Status effects shown on a character.
/// </summary>
public enum Effect
{
    Bleed,
    Heal,
    Strength,
    Weak,
    Resist,
    Vulnerable,
    DebuffResist,
    Stun,
    Taunt
}
