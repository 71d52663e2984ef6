/// <summary>
/// Kinds of stops on the map.
/// </summary>
public enum NodeID
{
    BattleNode,
    ShopNode,
    CampNode,
    ChestNode,
    MysteryNode,
    BossNode
}
