/*
 * Picks a type for each map node, attaches the matching node component, and hands out the sprites
 * each node type displays. CreateNode calls GenerateNodeType, which draws a type by weight. It
 * keeps the draw only if the depth, the remaining shop, camp and boss budgets, and the row at
 * index depth - 1 of LevelGenerator.instance.level.nodes allow it; otherwise it draws again. Those
 * budgets are shared state: GenerateNodeType lowers them, and ResetGenerator, run from Awake,
 * restores them. GetNodeSprite maps a short type name and a state index to one of the serialized
 * sprites.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NodeGenerator : MonoBehaviour
{
    public static NodeGenerator instance;

    /// <summary>
    /// Remaining budgets for shops, camps and bosses. GenerateNodeType lowers one each time it
    /// accepts that type, and a drawn type whose budget is zero is redrawn.
    /// </summary>
    public int shopNodes;
    public int campNodes;
    public int bossNodes;

    /// <summary>
    /// Relative draw weights summing to 240, so one draw gives a battle with chance 100/240 and a
    /// boss with 10/240. The keys must match the strings CreateNode switches on.
    /// </summary>
    private static Dictionary<string, int> weightedNodes = new Dictionary<string,int>
    {
        {"ShopNode", 20},
        {"CampNode", 30},
        {"BattleNode", 100},
        {"MysteryNode", 40},
        {"ChestNode", 40},
        {"BossNode", 10}
    };

    // Mystery Sprite
    public Sprite mysterySprite;
    /// <summary>
    /// With the line above, these are the mystery sprites GetNodeSprite returns for spriteType 0 to
    /// 3, in that order; every group below follows the same order.
    /// </summary>
    public Sprite mysterySpriteSelectable;
    public Sprite mysterySpriteHover;
    public Sprite mysterySpritePresence;

    // Battle Sprite
    public Sprite battleSprite;
    public Sprite battleSpriteSelectable;
    public Sprite battleSpriteHover;
    public Sprite battleSpritePresence;

    // Boss Sprite
    public Sprite bossSprite;
    public Sprite bossSpriteSelectable;
    public Sprite bossSpriteHover;
    public Sprite bossSpritePresence;

    // End Sprite
    public Sprite endSprite;
    public Sprite endSpriteSelectable;
    public Sprite endSpriteHover;
    public Sprite endSpritePresence;
    
    // Shop Sprite
    public Sprite shopSprite;
    public Sprite shopSpriteSelectable;
    public Sprite shopSpriteHover;
    public Sprite shopSpritePresence;
    
    // Camp Sprite
    public Sprite campSprite;
    public Sprite campSpriteSelectable;
    public Sprite campSpriteHover;
    public Sprite campSpritePresence;

    // Chest Sprite
    public Sprite chestSprite;
    public Sprite chestSpriteSelectable;
    public Sprite chestSpriteHover;
    public Sprite chestSpritePresence;
    
    // Start Sprite
    public Sprite startSprite;
    /// <summary>
    /// Start has no selectable or hover sprite, so GetNodeSprite returns startSprite for those
    /// states.
    /// </summary>
    public Sprite startSpritePresence;
    
    void Awake() {
        instance = this;
        ResetGenerator();
    }

    /// <summary>
    /// Rebuilds the static weightedNodes with its entries in a random order. Only the order in
    /// which GenerateNodeType walks the weights changes; each type keeps weight/240 as its chance.
    /// </summary>
    public void RandomizeWeight()
    {
        NodeGenerator.weightedNodes = weightedNodes.OrderBy(x => Random.Range(0, 2000000000)).ToDictionary(item => item.Key, item => item.Value);
    }

    /// <summary>
    /// Returns a weightedNodes key or UpgradeShopNode. Depth 1 is always a battle. Other depths
    /// keep a weighted draw only if its rules hold; otherwise the method calls itself for a fresh
    /// draw, and BattleNode is accepted whenever it comes up.
    /// </summary>
    public string GenerateNodeType(int depth) {
        if(depth == 1)
        {
            return "BattleNode";
        }
        string nodeType = "";
        var _weightedNodeArray = weightedNodes.Values.ToArray();
        // Random.Range on ints excludes the upper bound, so _rand is 0 to 239. In the listed
        // order, a draw of 45 leaves 25 after the shop weight and -5 after the camp weight, so
        // CampNode is picked; Values and ElementAt walk the same dictionary, so index i names that
        // entry.
        var _rand = Random.Range(0,_weightedNodeArray.Sum());
        for (int i=0; i < _weightedNodeArray.Length; i++) {
            _rand -= _weightedNodeArray[i];
            if (_rand < 0) {
                nodeType = weightedNodes.ElementAt(i).Key;
                break;
            }
        }
        // Battles are always kept. Chests and mysteries are kept only if the row at index depth -
        // 1 holds no node with that ID yet.
        if(nodeType == "BattleNode" || (nodeType == "ChestNode" && !LevelGenerator.instance.level.nodes[depth - 1].Any(x => x.nodeID == NodeID.ChestNode)) || (nodeType == "MysteryNode" && !LevelGenerator.instance.level.nodes[depth - 1].Any(x => x.nodeID == NodeID.MysteryNode)))
        {
            nodeType = nodeType;
        }
        else if(nodeType == "CampNode" && depth > LevelGenerator.instance.depth/4 && campNodes > 0 && !LevelGenerator.instance.level.nodes[depth - 1].Any(x => x.nodeID == NodeID.CampNode))
        {
            // A camp needs depth past a quarter of the level depth (integer division: a level
            // depth of 12 allows camps from depth 4), budget left, and no camp in that row.
            campNodes--;
        }
        else if(nodeType == "ShopNode" && shopNodes > 0 && depth > LevelGenerator.instance.depth/3 && !LevelGenerator.instance.level.nodes[depth - 1].Any(x => x.nodeID == NodeID.ShopNode))
        {
            // Shops need depth past a third of the level depth, budget left, and no shop in the
            // row. Ten of the hundred values 0 to 99 turn the shop into an upgrade shop, and both
            // kinds use the shop budget.
            if(Random.Range(0,100) >= 90)
            {
                nodeType = "UpgradeShopNode";
            }
            else
            {
                nodeType = "ShopNode";
            }
            shopNodes--;
        }
        else if(nodeType == "BossNode" && depth > (2*LevelGenerator.instance.depth)/3 && bossNodes > 0)
        {
            // A boss needs depth past two thirds of the level depth (past 8 when it is 12) and
            // budget left; the row is not checked.
            bossNodes--;
        }
        else
        {
            nodeType = GenerateNodeType(depth);
        }

        return nodeType;
    }

    /// <summary>
    /// Adds the component for a generated type and returns it with nodeID set. UpgradeShopNode is
    /// tagged ShopNode and BossNode is tagged BattleNode, so the row checks in GenerateNodeType
    /// count them under those IDs. An unknown string becomes a battle.
    /// </summary>
    public Node CreateNode(GameObject nodeObject, int depth) 
    {
        string nodeType = GenerateNodeType(depth);

        switch (nodeType)
        {
            case "ShopNode":
                nodeObject.AddComponent<ShopNode>().nodeID = NodeID.ShopNode;
                return nodeObject.GetComponent<ShopNode>();
            case "UpgradeShopNode":
                nodeObject.AddComponent<UpgradeShopNode>().nodeID = NodeID.ShopNode;
                return nodeObject.GetComponent<UpgradeShopNode>();
            case "CampNode":
                nodeObject.AddComponent<CampNode>().nodeID = NodeID.CampNode;
                return nodeObject.GetComponent<CampNode>();
            case "ChestNode":
                nodeObject.AddComponent<ChestNode>().nodeID = NodeID.ChestNode;
                return nodeObject.GetComponent<ChestNode>();
            case "BattleNode":
                nodeObject.AddComponent<BattleNode>().nodeID = NodeID.BattleNode;
                return nodeObject.GetComponent<BattleNode>();
            case "MysteryNode":
                nodeObject.AddComponent<MysteryNode>().nodeID = NodeID.MysteryNode;
                return nodeObject.GetComponent<MysteryNode>();
            case "BossNode":
                nodeObject.AddComponent<BossNode>().nodeID = NodeID.BattleNode;
                return nodeObject.GetComponent<BossNode>();
            default:
                nodeObject.AddComponent<BattleNode>().nodeID = NodeID.BattleNode;
                return nodeObject.GetComponent<BattleNode>();
        }
    }

    /// <summary>
    /// Refills the budgets. GenerateNodeType only lowers them, so a new level gets fresh counts
    /// only after this runs again.
    /// </summary>
    public void ResetGenerator() {
        shopNodes = 2;
        campNodes = 3;
        bossNodes = 1;
    }


    /// <summary>
    /// nodeType is a short name such as "Shop", not a weightedNodes key. spriteType 0 is the base
    /// sprite, 1 selectable, 2 hover and 3 presence; any other index gives the base sprite, and an
    /// unknown name gives mysterySprite.
    /// </summary>
    public Sprite GetNodeSprite(string nodeType, int spriteType = 0) {
        switch (nodeType) 
        {
            case "Mystery":
                switch (spriteType) 
                {
                    case 0:
                        return mysterySprite;
                    case 1:
                        return mysterySpriteSelectable;
                    case 2:
                        return mysterySpriteHover;
                    case 3:
                        return mysterySpritePresence;
                    default:
                        return mysterySprite;
                }
            case "Shop":
                switch (spriteType) 
                {
                    case 0:
                        return shopSprite;
                    case 1:
                        return shopSpriteSelectable;
                    case 2:
                        return shopSpriteHover;
                    case 3:
                        return shopSpritePresence;
                    default:
                        return shopSprite;
                }
            case "Camp":
                switch (spriteType) 
                {
                    case 0:
                        return campSprite;
                    case 1:
                        return campSpriteSelectable;
                    case 2:
                        return campSpriteHover;
                    case 3:
                        return campSpritePresence;
                    default:
                        return campSprite;
                }
            case "Battle":
                switch (spriteType) 
                {
                    case 0:
                        return battleSprite;
                    case 1:
                        return battleSpriteSelectable;
                    case 2:
                        return battleSpriteHover;
                    case 3:
                        return battleSpritePresence;
                    default:
                        return battleSprite;
                }
            case "Boss":
                switch (spriteType) 
                {
                    case 0:
                        return bossSprite;
                    case 1:
                        return bossSpriteSelectable;
                    case 2:
                        return bossSpriteHover;
                    case 3:
                        return bossSpritePresence;
                    default:
                        return bossSprite;
                }
            case "End":
                switch (spriteType) 
                {
                    case 0:
                        return endSprite;
                    case 1:
                        return endSpriteSelectable;
                    case 2:
                        return endSpriteHover;
                    case 3:
                        return endSpritePresence;
                    default:
                        return endSprite;
                }
            case "Chest":
                switch (spriteType) 
                {
                    case 0:
                        return chestSprite;
                    case 1:
                        return chestSpriteSelectable;
                    case 2:
                        return chestSpriteHover;
                    case 3:
                        return chestSpritePresence;
                    default:
                        return chestSprite;
                }
            case "Start":
                switch (spriteType) 
                {
                    case 0:
                        return startSprite;
                    case 3:
                        return startSpritePresence;
                    default:
                        return startSprite;
                }
            default:
                return mysterySprite;
        }
    }
}
