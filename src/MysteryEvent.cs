/// <summary>
/// Events a mystery stop can turn into.
/// </summary>
public enum MysteryEvent
{
    Battle,
    Chest,
    Shop,
    UpgradeShop,
    Camp
}
